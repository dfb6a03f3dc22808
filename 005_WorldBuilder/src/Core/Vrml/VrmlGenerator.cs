namespace WorldBuilder.Core.Vrml
{
    public static class VrmlGenerator
    {
        /// <summary>
        /// The text with every occurrence of the placeholder replaced by the value.
        /// </summary>
        public static string InsertData(string text, string placeholder, string value)
        {
            return text.Replace(placeholder, value);
        }
    }
}
