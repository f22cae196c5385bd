using System;

namespace AlveRio.Utilities
{
    /// <summary>
    /// Tells whether a typed text is one digit of a number base.
    /// </summary>
    public static class Helper
    {
        public static bool IsDecimalChar(string text)
        {
            return text.Length == 1 && text[0] >= '0' && text[0] <= '9';
        }

        /// <summary>
        /// Takes a-f as well as A-F.
        /// </summary>
        public static bool IsHexChar(string text)
        {
            return text.Length == 1 && Uri.IsHexDigit(text[0]);
        }

        public static bool IsBinChar(string text)
        {
            return text == "0" || text == "1";
        }

        public static bool IsOctChar(string text)
        {
            return text.Length == 1 && text[0] >= '0' && text[0] <= '7';
        }
    }
}
