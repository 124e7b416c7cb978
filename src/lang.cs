/*
 * Names the single-bit language values that the converter reads from, and writes to, the two
 * big-endian bytes at offset 23 of a language file.
 */
namespace langConvert
{
    class lang
    {
        /// <summary>
        /// Values ascend in declaration order, giving menu indices 0 to 14; a stored value matching
        /// no single member, such as 3, leaves the current language name null.
        /// </summary>
        public enum languageFlags : ushort
        {
            ENGLISH = (1 << 0),
            FRENCH = (1 << 1),
            GERMAN = (1 << 2),
            ITALIAN = (1 << 3),
            SPANISH = (1 << 4),
            BRITISH = (1 << 5),
            RUSSIAN = (1 << 6),
            POLISH = (1 << 7),
            KOREAN = (1 << 8),
            TAIWANESE = (1 << 9),
            JAPANESE = (1 << 10),
            CHINESE = (1 << 11),
            THAI = (1 << 12),
            LEET = (1 << 13),
            CZECH = (1 << 14)
        }
    }
}
