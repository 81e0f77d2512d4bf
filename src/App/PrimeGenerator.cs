/*
 * Finds a prime by walking upward from an odd candidate in steps of 2. Each value is sieved
 * against small primes before the configured primality test is called. SievePrimeSearch starts
 * from a fresh number of the requested bit length, while SeededPrimeSearch starts from a value
 * passed as context. PrimeSearchBase supplies the test function, the PortMode and the sieve limit,
 * all of which subclasses may override, and IsCandidate is a further filter hook.
 */
using System;
using System.Security.Cryptography;

namespace App
{
    [CLSCompliant(false)]
    class SeededPrimeSearch : SievePrimeSearch
    {
        /// <summary>
        /// Starts from the context value instead of a generated one, so bits is ignored here.
        /// Setting bit 0 makes the start odd, so each later +2 keeps the candidate odd.
        /// </summary>
        protected override LargeNumber CreateCandidate(int bits, object context)
        {
            if (context == null) throw new ArgumentNullException(Resources2.Strings.CA());
            LargeNumber r = new LargeNumber((LargeNumber)context);
            r.SetBit(0);
            return r;
        }
    }

    [CLSCompliant(false)]
    abstract class PrimeSearchBase
    {
        public abstract LargeNumber FindPrime(int bits);
        public virtual PortMode GetSizeClass() { return PortMode.Closed; }
        public virtual RecordFilter GetTestFunction() { return (n, m) => PrimalityTester.IsPrimeWithFixedBases(n, m); } // prime checking function
        public virtual int GetSieveLimit() { return 4000; } // product limit for small primes

        /// <summary>
        /// Calls whatever GetTestFunction returns, with GetSizeClass as the mode; by default that
        /// is IsPrimeWithFixedBases with PortMode.Closed.
        /// </summary>
        protected bool IsAcceptable(LargeNumber candidate) { return GetTestFunction()(candidate, GetSizeClass()); }
    }

    [CLSCompliant(false)]
    class SievePrimeSearch : PrimeSearchBase
    {
        protected virtual LargeNumber CreateCandidate(int bits, object context)
        {
            LargeNumber r = LargeNumber.GenerateOfBitLength(bits);
            r.SetBit(0);
            return r;
        }

        public override LargeNumber FindPrime(int bits) { return this.FindPrimeFrom(bits, null); /* internal generation function */ }

        public virtual LargeNumber FindPrimeFrom(int bits, object context)
        {
            LargeNumber m = CreateCandidate(bits, context);
            // residue follows m modulo 3234846615 so the first nine divisibility checks run on a
            // uint instead of dividing the LargeNumber each time.
            uint residue = (uint)(m % 3234846615u);
            long limit = GetSieveLimit();
            uint[] primes = LargeNumber.SmallPrimes;
            int count = primes.Length;
            do
            {
                bool passed = residue % 3 != 0 && residue % 5 != 0 && residue % 7 != 0 && residue % 11 != 0 && residue % 13 != 0
                    && residue % 17 != 0 && residue % 19 != 0 && residue % 23 != 0 && residue % 29 != 0;
                /* product of the primes we've checked is 3234846615, continue small primes from here */
                for (int i = 9; passed && i < count && primes[i] <= limit; i++) if (m % primes[i] == 0) passed = false;
                /* larger primes or composites with large or no factors after here */
                if (passed && IsCandidate(m, context) && IsAcceptable(m)) return m;
                // residue moves in step with m and wraps back into range: 3234846614 becomes
                // 3234846616 and then 1. The modulus is far below uint.MaxValue, so adding 2
                // cannot overflow.
                residue += 2;
                if (residue >= 3234846615u) residue -= 3234846615u;
                m.AddTwo();
            } while (true);
        }

        /// <summary>
        /// Returns true by default; subclasses can reject a candidate that passed the sieve before
        /// the costlier primality test runs.
        /// </summary>
        protected virtual bool IsCandidate(LargeNumber candidate, object context) { return true; /* additional guard condition (e.g. safe prime) */ }
    }
}
