using System.Linq;
using System.Text.RegularExpressions;

namespace WorldBuilder.Misc
{
    /// <summary>
    /// Checks of typed text.
    /// </summary>
    public static class Validator
    {
        private const int MIN_PASSWORD_LENGTH = 8;
        private static readonly Regex m_EmailRegex = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$");

        public static bool IsNotNullAndEmpty(string text)
        {
            return !string.IsNullOrEmpty(text);
        }

        /// <summary>
        /// A name, an @, and a domain with a dot.
        /// </summary>
        public static bool IsValidEmail(string text)
        {
            return text != null && m_EmailRegex.IsMatch(text);
        }

        /// <summary>
        /// At least eight characters with a letter and a digit among them.
        /// </summary>
        public static bool IsPassword(string text)
        {
            return text != null && text.Length >= MIN_PASSWORD_LENGTH && text.Any(char.IsLetter) && text.Any(char.IsDigit);
        }
    }
}
