using System;

namespace GARTENIX.TestAutomation.Data
{
    /// <summary>
    /// Character sets that RandomString can draw from; values can be combined
    /// </summary>
    [Flags]
    public enum StringType
    {
        LowerCase = 1,
        UpperCase = 2,
        Alpha = 3,
        Numeric = 4,
        AlphaNumeric = 7,
        LowerPrintable = 8,
        UpperPrintable = 16,
        Printable = 24,
        NonPrintable = 32,
        AllAscii = 64,
        Unicode = 128,
        Greek = 256,
        Cyrillic = 512,
        Hebrew = 1024,
        Arabic = 2048,
        ZeroLength = 4096,
    }
}
