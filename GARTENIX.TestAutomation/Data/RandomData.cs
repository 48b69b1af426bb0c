using System;

namespace GARTENIX.TestAutomation.Data
{
    public class RandomData : RandomAbstractBase
    {
        #region Member Variables

        private RandomString rs;

        #endregion

        #region Constructors / Destructors

        /// <summary>
        /// Hidden constructor for a new instance of RandomData.  This
        /// function is called by the static GetInstance() function
        /// </summary>
        /// <param name="seed">The seed to be used for the
        /// random number generator</param>
        protected RandomData(int seed) : base(seed)
        {
            rs = RandomString.GetInstance(seed);
        }

        /// <summary>
        /// Creates a new instance of RandomData, where the
        /// seed used for the random number generator is acquired
        /// through traditional methods (current time in milliseconds)
        /// </summary>
        /// <returns>The new instance of RandomData</returns>
        public static RandomData GetInstance()
        {
            return new RandomData(RandomSeed());
        }

        /// <summary>
        /// Creates a new instance of RandomData, where the seed
        /// used for the random number generator is replicable
        /// </summary>
        /// <param name="seed">The seed setting the retention of the
        /// random data</param>
        /// <returns>The new instance of RandomData</returns>
        public static RandomData GetInstance(int seed)
        {
            return new RandomData(seed);
        }
        #endregion

        #region Functions "Officially" supported

        /// <summary>
        /// Provides a random integer, either positive or negative
        /// </summary>
        /// <returns>A random integer, positive or negative</returns>
        public int Int()
        {
            return _rnd.Next(int.MinValue, int.MaxValue);
        }

        /// <summary>
        /// Provides a random integer, always positive
        /// </summary>
        /// <returns>A random integer, always positive</returns>
        public int PositiveInt()
        {
            return _rnd.Next();
        }

        /// <summary>
        /// Provides a random integer, always positive and less than
        /// the number specified
        /// </summary>
        /// <param name="exclusiveMaximum">The value that the 
        /// random integer provided must be less than</param>
        /// <returns>A positive random integer</returns>
        public int PositiveInt(int exclusiveMaximum)
        {
            return _rnd.Next(exclusiveMaximum);
        }

        /// <summary>
        /// Provides a random positive or negative integer, given a 
        /// positive bounded range
        /// </summary>
        /// <param name="inclusiveMinimum">The lowest the random number can
        /// go, inclusive in the result</param>
        /// <param name="exclusiveMaximum">The exclusive maximum level of the
        /// result.  The count will not go up to this number</param>
        /// <returns>A random, possibly negative, integer in the
        /// provided range of numbers</returns>
        /// <exception cref="ArgumentException">Thrown when the maximum value
        /// provided is less than the minimum value</exception>
        public int Int(int inclusiveMinimum, int exclusiveMaximum)
        {
            return _rnd.Next(inclusiveMinimum, exclusiveMaximum);
        }

        /// <summary>
        /// Provides a random date value, bounded by DateTime.MinValue and 
        /// DateTime.MaxValue
        /// </summary>
        /// <returns>A random date-time value</returns>
        public DateTime Date()
        {
            TimeSpan tsFullRange = DateTime.MaxValue - DateTime.MinValue;
            DateTime dt = DateTime.MinValue + TimeSpan.FromMilliseconds(tsFullRange.TotalMilliseconds * _rnd.NextDouble());
            return dt;
        }

        /// <summary>
        /// Provides a random date value within the time range
        /// provided, before or after the current date and time
        /// </summary>
        /// <param name="range">The time range for the random date
        /// that should be provided, around the current
        /// date and time</param>
        /// <returns>A random date-time value</returns>
        public DateTime Date(TimeSpan range)
        {
            DateTime dt = DateTime.Now;
            double timeRange = range.TotalMilliseconds * _rnd.NextDouble();
            if (Bool())
            {
                timeRange = -timeRange;
            }
            dt += TimeSpan.FromMilliseconds(timeRange);
            return dt;
        }

        /// <summary>
        /// Provides a bounded random date-value, between the given start and
        /// end date-time values
        /// </summary>
        /// <param name="startDate">The start for the random date-time value
        /// to be provided</param>
        /// <param name="endDate">The end for the random date-time value
        /// to be provided</param>
        /// <returns>A random date-time value between the bounds provided</returns>
        public DateTime Date(DateTime startDate, DateTime endDate)
        {
            if(startDate >= endDate)
            {
                throw new ArgumentException("Start Date must be less than end date");
            }
            TimeSpan tsFullRange  = endDate - startDate;
            double fullRange = tsFullRange.TotalMilliseconds;
            double rndResult = _rnd.NextDouble() * fullRange;
            return startDate + TimeSpan.FromMilliseconds(rndResult);
        }

        /// <summary>
        /// Provides a random date bounded by the starting and ending dates given as strings
        /// </summary>
        /// <param name="startDate">Start date</param>
        /// <param name="endDate">End Date</param>
        /// <returns>Random date</returns>
        public DateTime Date(string startDate, string endDate)
        {
            return Date(DateTime.Parse(startDate), DateTime.Parse(endDate));
        }


        /// <summary>
        /// Converts a date time to a string format
        /// Format: MM/dd/yyyy HH:mm:ss.ffff
        /// </summary>
        /// <param name="dt">Date to convert to the string format</param>
        /// <returns>String format of the date provided</returns>
        public string FullDateString(DateTime dt)
        {
            return dt.ToString("MM/dd/yyyy HH:mm:ss.ffff");
        }

        /// <summary>
        /// A read-only instance of RandomString created with this instance
        /// of RandomData which provides advanced string generation functionality.
        /// It uses the seed of this RandomData to provide the same results
        /// next time - real random strings are impossible
        /// </summary>
        public RandomString String
        {
            get { return rs; }
        }

        /// <summary>
        /// Provides a true or false random value
        /// </summary>
        public bool Bool()
        {
            return  (1==_rnd.Next(2)) ? true : false;
        }

        /// <summary>
        /// Finds a random item within the array provided, using the internal random number generator
        /// to find the array item
        /// </summary>
        /// <param name="array">The array to find the random item within</param>
        /// <returns>A random item within the array provided</returns>
        public object ArrayItem(Array array)
        {
            int length = array.Length;
            int index = _rnd.Next(length);
            return array.GetValue(index);
        }

        /// <summary>
        /// Provides a random 64 bit integer, positive or negative, within the range of a long
        /// </summary>
        /// <returns>A random long</returns>
        public long Long()
        {
            long result = (long)(_rnd.NextDouble()*long.MaxValue);
            if(Bool())
            {
                result = -result;
            }
            return result;
        }

        /// <summary>
        /// Finds a random item within the Enum provided, using the internal random number generator
        /// to find the array item
        /// </summary>
        /// <returns>A random item within the array provided</returns>
        public object EnumItem(Type enumType)
        {
            Array items = Enum.GetValues(enumType);
            int length = items.Length;
            int index = Rnd.Next(length);
            return items.GetValue(index);
        }
        #endregion
    }
}
