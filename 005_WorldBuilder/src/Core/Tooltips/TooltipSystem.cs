namespace WorldBuilder.Core.Tooltips
{
    /// <summary>
    /// Shows tooltips.
    /// </summary>
    public class TooltipSystem
    {
        /// <summary>
        /// A tooltip to show; for a video tooltip its value is the video's URL.
        /// </summary>
        public class Tooltip
        {
            public string Value;
        }
    }
}
