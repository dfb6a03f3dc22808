namespace WorldBuilder.UI
{
    /// <summary>
    /// The kind of a popup button, which gives it its look.
    /// </summary>
    public enum PopupButtonType
    {
        OK,
        Accept,
        Confirm,
        Cancel,
        Danger
    }
}
