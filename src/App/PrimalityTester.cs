/*
 * Runs a Miller–Rabin probable-prime test on a LargeNumber, with the round count set by the
 * number's bit length and scaled by a PortMode value. GetRoundCount picks a base count from a
 * bit-length table, then shrinks or grows it for the mode. Both tests call it first and split d−1
 * into 2^zeroBits·remain. They then run that many rounds through one ModPowContext built for d.
 * IsProbablePrime draws random witnesses below d, while IsPrimeWithFixedBases takes its bases from
 * LargeNumber.SmallPrimes in order.
 */
using App;
using System;
using System.Security.Cryptography;

namespace App
{
    [CLSCompliant(false)]
    sealed class PrimalityTester
    {
        /// <summary>
        /// The base count falls as the bit length rises: a 256-bit d lands in the ≤300 band and
        /// gets 9 rounds. The mode then scales it: Open gives 9&gt;&gt;2=2, OpenAlt 9&gt;&gt;1=4,
        /// Closed 9, ClosedAlt 18 and Pending 36. The two shifting-down cases lift a result of 0 to
        /// 1, so above 1250 bits Open gives 2&gt;&gt;2=0→1 and at least one round always runs.
        /// PendingAlt and any unlisted mode throw instead of returning.
        /// </summary>
        static int GetRoundCount(LargeNumber d, PortMode mode)
        {
            int bitlen = d.BitCount(), rounds;
            if (bitlen <= 100)
            {
                rounds = 27;
            }
            else if (bitlen <= 150)
            {
                rounds = 18;
            }
            else if (bitlen <= 200)
            {
                rounds = 15;
            }
            else if (bitlen <= 250)
            {
                rounds = 12;
            }
            else if (bitlen <= 300)
            {
                rounds = 9;
            }
            else if (bitlen <= 350)
            {
                rounds = 8;
            }
            else if (bitlen <= 400)
            {
                rounds = 7;
            }
            else if (bitlen <= 500)
            {
                rounds = 6;
            }
            else if (bitlen <= 600)
            {
                rounds = 5;
            }
            else if (bitlen <= 800)
            {
                rounds = 4;
            }
            else if (bitlen <= 1250)
            {
                rounds = 3;
            }
            else
            {
                rounds = 2;
            }
            switch (mode)
            {
                case PortMode.Open:
                    /* low error */
                    rounds >>= 2;
                    if (rounds == 0) return 1;
                    return rounds;
                case PortMode.OpenAlt:
                    /* medium error */
                    rounds >>= 1;
                    if (rounds == 0) return 1;
                    return rounds;
                case PortMode.Closed:
                    /* expected error */
                    return rounds;
                case PortMode.ClosedAlt:
                    /* high error */
                    return rounds << 1;
                case PortMode.Pending:
                    /* very high error */
                    return rounds << 2;
                case PortMode.PendingAlt:
                    throw new Exception(/* prime is not accurate */Resources2.Strings.W());
                default:
                    throw new ArgumentOutOfRangeException(/* mode is invalid */Resources2.Strings.w());
            }
        }


        /// <summary>
        /// Returns false as soon as one witness shares a factor with d or fails its squaring chain.
        /// It returns true only after every round passes, so true means probably prime rather than
        /// proven.
        /// </summary>
        public static bool IsProbablePrime(LargeNumber d, PortMode mode)
        {
            /* returns true if prime number, else false */
            int rounds = GetRoundCount(d, mode);
            // Writes d−1 as 2^zeroBits·remain with remain odd; for d=13, d1=12=2^2·3, so
            // zeroBits=2 and remain=3.
            LargeNumber d1 = d - 1;
            int zeroBits = d1.LowestSetBit();
            LargeNumber remain = d1 >> zeroBits;
            int bitlen = d.BitCount();

            using RandomNumberGenerator rand = RandomNumberGenerator.Create();
            LargeNumber.ModPowContext context = new LargeNumber.ModPowContext(d);
            LargeNumber witness = null;
            for (int i = 0; i < rounds; i++)
            {
                // Redraws until 1 < witness < d, since 0, 1 and values at or above d are not
                // usable bases.
                do
                    witness = LargeNumber.GenerateRandom(bitlen, rand);
                while (witness <= 1 || witness >= d);
                // A common factor above 1 proves d composite without any exponentiation.
                if (witness.Gcd(d) != 1) return false;
                LargeNumber power = context.Pow(witness, remain);
                // If witness^remain is already 1, the round passes at once. Otherwise the value
                // must equal d−1 at some point among witness^remain, its square, and so on, up to
                // zeroBits values in all.
                if (power != 1)
                {
                    bool passed = false;
                    // The check runs before each squaring, so the last value squared is never
                    // compared; for d=13 the loop tests a^3 and a^6 only.
                    for (int j = 0; j < zeroBits; j++)
                    {
                        if (power == d1) { passed = true; break; }
                        power = (power * power) % d;
                    }
                    if (!passed) return false;
                }
            }
            return true;
        }


        /// <summary>
        /// Uses the same squaring chain as IsProbablePrime, but round i takes SmallPrimes[i] as its
        /// base. The same d therefore always gets the same answer, and rounds indexes straight into
        /// that table. No gcd step or base range check is made here.
        /// </summary>
        public static bool IsPrimeWithFixedBases(LargeNumber d, PortMode mode)
        {
            /* returns true if prime number, else false */
            int rounds = GetRoundCount(d, mode);
            LargeNumber d1 = d - 1;
            int zeroBits = d1.LowestSetBit();
            LargeNumber remain = d1 >> zeroBits;
            LargeNumber.ModPowContext context = new LargeNumber.ModPowContext(d);
            for (int i = 0; i < rounds; i++)
            {
                LargeNumber power = context.Pow(LargeNumber.SmallPrimes[i], remain);
                if (power != 1)
                {
                    bool passed = false;
                    for (int j = 0; j < zeroBits; j++)
                    {
                        if (power == d1) { passed = true; break; }
                        power = (power * power) % d;
                    }
                    if (!passed) return false;
                }
            }
            return true;
        }
    }
}
