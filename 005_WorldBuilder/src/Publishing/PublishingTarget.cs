namespace WorldBuilder.Publishing
{
    /// <summary>
    /// Where exports get published; publishing plugins derive their own targets from it.
    /// </summary>
    public class PublishingTarget
    {
        public string Name { get; set; }
    }
}
