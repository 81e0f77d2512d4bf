using System;
using System.Security.Cryptography;

namespace App
{
    [CLSCompliant(false)]
    class SeededPrimeSearch : SievePrimeSearch
    {
        protected override LargeNumber CreateCandidate(int bits, object thread_number)
        {
            if (thread_number == null) throw new ArgumentNullException(Resources2.Strings.CA());
            LargeNumber r = new LargeNumber((LargeNumber)thread_number);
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

        protected bool IsAcceptable(LargeNumber candidate) { return GetTestFunction()(candidate, GetSizeClass()); }
    }

    [CLSCompliant(false)]
    class SievePrimeSearch : PrimeSearchBase
    {
        protected virtual LargeNumber CreateCandidate(int bits, object thread_number)
        {
            LargeNumber r = LargeNumber.GenerateOfBitLength(bits);
            r.SetBit(0);
            return r;
        }

        public override LargeNumber FindPrime(int bits) { return this.FindPrimeFrom(bits, null); /* internal generation function */ }

        public virtual LargeNumber FindPrimeFrom(int bits, object thread_number)
        {
            LargeNumber m = CreateCandidate(bits, thread_number);
            uint bas = (uint)(m % 3234846615u);
            long pl = GetSieveLimit();
            uint[] mods = LargeNumber.SmallPrimes;
            int lp = mods.Length;
            do
            {
                bool passed = bas % 3 != 0 && bas % 5 != 0 && bas % 7 != 0 && bas % 11 != 0 && bas % 13 != 0
                    && bas % 17 != 0 && bas % 19 != 0 && bas % 23 != 0 && bas % 29 != 0;
                /* product of the primes we've checked is 3234846615, continue small primes from here */
                for (int i = 9; passed && i < lp && mods[i] <= pl; i++) if (m % mods[i] == 0) passed = false;
                /* larger primes or composites with large or no factors after here */
                if (passed && IsCandidate(m, thread_number) && IsAcceptable(m)) return m;
                bas += 2;
                if (bas >= 3234846615u) bas -= 3234846615u;
                m.AddTwo();
            } while (true);
        }

        protected virtual bool IsCandidate(LargeNumber candidate, object thread_number) { return true; /* additional guard condition (e.g. safe prime) */ }
    }
}
