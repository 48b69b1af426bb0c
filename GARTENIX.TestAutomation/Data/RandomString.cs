/*
 * Generates strings whose characters come from ranges of character codes selected by StringType
 * flags. The static constructor stores one leaf range per single-bit flag. GetRangeTreeFromType
 * gathers the leaves for the bits set in a requested type under a new parent node. Next then draws
 * each character from that node with the instance's seeded Random, so the same seed and call order
 * repeat the same strings. Optional trimming redraws the first and last characters until neither
 * is whitespace, and NextEmail joins three such strings with '@' and '.'.
 */
using System;
using System.Text;

namespace GARTENIX.TestAutomation.Data
{
    public class RandomString : RandomAbstractBase
    {
        private const string _globalSqlInjection = "'+@@Version";
        private const string _globalUnicode = "";
        private const char _zeroChar = (char) 0;
        private static readonly System.Collections.Hashtable _Ranges = new System.Collections.Hashtable();
        private static readonly int _globalSqlInjectionLength = _globalSqlInjection.Length;
        private static readonly int _globalUnicodeLength = _globalUnicode.Length;
        /// <summary>
        /// Static, so it is shared by every instance; while it holds anything other than char 0,
        /// Next writes it in every position instead of drawing from the range.
        /// </summary>
        private static char _overrideChar= _zeroChar;

        protected RandomString(int seed) : base(seed) { }

        public static RandomString GetInstance()
        {
            return new RandomString(RandomSeed());
        }

        public static RandomString GetInstance(int seed)
        {
            return new RandomString(seed);
        }


        public static char OverrideChar
        {
            get { return _overrideChar; }
            set { _overrideChar = value; }
        }

        /// <summary>
        /// Only single-bit StringType values are stored here; combined values such as Alpha or
        /// Printable are assembled from these entries by GetRangeTreeFromType.
        /// </summary>
        static RandomString()
        {
            _Ranges.Add(StringType.LowerCase, RangeTreeNode.GetInstance("LowerCase", 'a', 'z'));
            _Ranges.Add(StringType.UpperCase, RangeTreeNode.GetInstance("UpperCase", 'A', 'Z'));
            _Ranges.Add(StringType.Numeric, RangeTreeNode.GetInstance("Numeric", '0', '9'));

            _Ranges.Add(StringType.LowerPrintable, RangeTreeNode.GetInstance("LowerPrintable", ' ', '~'));
            _Ranges.Add(StringType.UpperPrintable, RangeTreeNode.GetInstance("UpperPrintable", (char)128, (char)255));
            _Ranges.Add(StringType.NonPrintable, RangeTreeNode.GetInstance("AlphaNumeric", (char)0, (char)31));
            _Ranges.Add(StringType.AllAscii, RangeTreeNode.GetInstance("AllAscii", (char)0, (char)255));

            _Ranges.Add(StringType.Unicode, RangeTreeNode.GetInstance("Unicode", (char)256, (char)55215));

            _Ranges.Add(StringType.Greek, RangeTreeNode.GetInstance("Greek", (char)880, (char)1023));
            _Ranges.Add(StringType.Cyrillic, RangeTreeNode.GetInstance("Cyrillic", (char)1024, (char)1327));
            _Ranges.Add(StringType.Hebrew, RangeTreeNode.GetInstance("Hebrew", (char)1424, (char)1535));
            _Ranges.Add(StringType.Arabic, RangeTreeNode.GetInstance("Arabic", (char) 1536, (char)1919));
            _Ranges.Add(StringType.ZeroLength, RangeTreeNode.GetInstance("ZeroLength", (char)0, (char)0));
        }

        public string Next()
        {
            RangeTreeNode range = GetRangeTreeFromType(StringType.Printable);
            // By default the result is 256 characters drawn from codes 32..126 and 128..255, with
            // leading and trailing whitespace redrawn.
            return Next(range, 256, true);
        }

        public string Next(StringType type)
        {
            RangeTreeNode range = GetRangeTreeFromType(type);
            return Next(range, 256, true);
        }

        public string Next(StringType type, int length)
        {
            RangeTreeNode range = GetRangeTreeFromType(type);
            return Next(range, length, true);
        }

        public string Next(StringType type, int length, bool trimmed)
        {
            RangeTreeNode range = GetRangeTreeFromType(type);
            return Next(range, length, trimmed);
        }

        public string Next(RangeTreeNode range, int length, bool trimmed)
        {
            // A null range, or a parent node with no children, is rejected before any character is
            // drawn.
            if(range == null || range.Size == 0)
                throw new ArgumentException("Must be initialized and have non-zero size", "range");
            StringBuilder sb = new StringBuilder(length);
            for(int i = 0; i < length; i++)
            {
                char rndChar = (_overrideChar == _zeroChar) ? (char)range.PickRandom(_rnd) : _overrideChar;
                    sb.Append(rndChar);
            }
            // Only the first and last positions can be redrawn, so the length and the inner
            // characters stay as generated.
            if (trimmed)
                EnsureNonWhiteSpace(range, sb);
            return sb.ToString();
        }

        public string NextEmail(StringType type, int length)
        {
            //Total string must be at least 5 characters long
            if(length < 5)
                throw new ArgumentException("length must be >= 5");
            int total = length - 2; //Used to prevent double printing @ and .
            // total leaves room for '@' and '.'. firstPart falls in 1..total-3 and domain in
            // 1..total-2-firstPart, so every part is at least 1 long and the result is always
            // exactly length characters. Example with length 10: total 8, firstPart 3, domain
            // picked from 1..3, say 2, lastPart 3, giving 3+1+2+1+3 = 10. At length 5 both calls
            // get equal bounds and return 1, so the parts are 1, 1 and 1.
            int firstPart = _rnd.Next(1, (total - 2));
            int domain = _rnd.Next(1, (total - 1) - firstPart);
            int lastPart = total - firstPart - domain;
            // Each part is generated with trimming, so no part begins or ends with whitespace.
            string result = Next(type, firstPart) +'@'+ Next(type, domain)+ '.'+ Next(type, lastPart);
            return result;
        }

        public string NextEmail(int length)
        {
            return NextEmail(StringType.AlphaNumeric, length);
        }

        private void EnsureNonWhiteSpace(RangeTreeNode range, StringBuilder sb)
        {
            string copy = sb.ToString();
            int counter = 0;
            // Leading whitespace always starts at index 0, so only that slot is redrawn. After 51
            // redraws the loop throws, because a range made only of whitespace could never satisfy
            // it.
            while (sb.ToString().TrimStart() != sb.ToString())
            {
                sb[0] = (char)range.PickRandom(_rnd);
                if(counter++ >= 50)
                    throw new ArgumentException("Could not EnsureNonWhiteSpace on beginning of string");
            }
            counter = 0;
            while (sb.ToString().TrimEnd() != sb.ToString())
            {
                // The index comes from the copy taken before the first loop; redrawing a character
                // does not change the length, so it still points at the last character.
                sb[copy.Length -1] = (char)range.PickRandom(_rnd);
                if (counter++ >= 50)
                    throw new ArgumentException("Could not EnsureNonWhiteSpace on end of string");
            }
        }

        private static RangeTreeNode GetRangeTreeFromType(StringType type)
        {
            RangeTreeNode result = RangeTreeNode.GetInstance("Auto-generated:" + type, null);
            // Walks the single bits 1, 2, 4, and so on, and stops at the first power of two that
            // StringType does not define, which is 8192. Every flag bit up to ZeroLength is
            // therefore checked.
            for (int i = 1; i <= Int32.MaxValue; i <<= 1)
            {
                if (Enum.IsDefined(typeof(StringType), i))
                {
                    int itype = (int) type;
                    // Example: Alpha (3) matches bits 1 and 2. It adds the LowerCase and UpperCase
                    // leaves, giving a parent of size 26 + 26 = 52.
                    if ((itype & i) == i)
                    {
                        StringType unionMask = (StringType)(itype & i);
                        RangeTreeNode child = (RangeTreeNode)_Ranges[unionMask];
                        if (child == null)
                            throw new ArgumentException("GetRangeTreeFromType doesn't know how to handle type " +
                                                        unionMask);
                        result.AddChild(child);
                    }
                }
                else
                {
                    break;
                }
            }
            // Reached for 0 and for values whose set bits all lie above ZeroLength.
            if(result.Children.Count == 0)
                throw new ArgumentException("GetRangeTreeFromType: Results in empty range");
            return result;
        }
    }
}
