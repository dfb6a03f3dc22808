namespace WorldBuilder.UI
{
    /// <summary>
    /// Three sliders for the X, Y and Z of a vector.
    /// </summary>
    public interface IUIVector3Slider
    {
    }
}
