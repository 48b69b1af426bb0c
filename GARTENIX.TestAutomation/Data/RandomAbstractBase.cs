/*
 * Base for seeded random generators: the constructor logs the seed and builds one Random from it,
 * so passing a Seed value back in replays the same sequence of draws.
 */
using System;

namespace GARTENIX.TestAutomation.Data
{
    public abstract class RandomAbstractBase
    {
        protected Random _rnd;

        protected int _seed;

        protected RandomAbstractBase(int seed)
        {
            Log.Info("Initializing RandomData with seed:" + seed, "RandomData.GetInstance", LogLevel.L5RunContext);
            _seed = seed;
            _rnd = new Random(seed);
        }

        public Random Rnd
        {
            get { return _rnd; }
        }

        public int Seed
        {
            get { return _seed; }
        }

        /// <summary>
        /// Used when the caller supplies no seed; Seed exposes the chosen value so a run can be
        /// repeated.
        /// </summary>
        protected static int RandomSeed()
        {
            Random rnd = new Random();
            return rnd.Next();
        }
    }
}
