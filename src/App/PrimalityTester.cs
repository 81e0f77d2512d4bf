using App;
using System;
using System.Security.Cryptography;

namespace App
{
    [CLSCompliant(false)]
    sealed class PrimalityTester
    {
        static int GetRoundCount(LargeNumber d, PortMode mm)
        {
            int bitlen = (int)d.BitCount(), prods;
            if (bitlen <= 100)
            {
                prods = 27;
            }
            else if (bitlen <= 150)
            {
                prods = 18;
            }
            else if (bitlen <= 200)
            {
                prods = 15;
            }
            else if (bitlen <= 250)
            {
                prods = 12;
            }
            else if (bitlen <= 300)
            {
                prods = 9;
            }
            else if (bitlen <= 350)
            {
                prods = 8;
            }
            else if (bitlen <= 400)
            {
                prods = 7;
            }
            else if (bitlen <= 500)
            {
                prods = 6;
            }
            else if (bitlen <= 600)
            {
                prods = 5;
            }
            else if (bitlen <= 800)
            {
                prods = 4;
            }
            else if (bitlen <= 1250)
            {
                prods = 3;
            }
            else
            {
                prods = 2;
            }
            switch (mm)
            {
                case PortMode.Open:
                    /* low error */
                    prods >>= 2;
                    if (prods == 0) return 1;
                    return prods;
                case PortMode.OpenAlt:
                    /* medium error */
                    prods >>= 1;
                    if (prods == 0) return 1;
                    return prods;
                case PortMode.Closed:
                    /* expected error */
                    return prods;
                case PortMode.ClosedAlt:
                    /* high error */
                    return prods = prods << 1;
                case PortMode.Pending:
                    /* very high error */
                    return prods = prods << 2;
                case PortMode.PendingAlt:
                    throw new Exception(/* prime is not accurate */Resources2.Strings.W());
                default:
                    throw new ArgumentOutOfRangeException(/* mode is invalid */Resources2.Strings.w());
            }
        }


        public static bool IsProbablePrime(LargeNumber d, PortMode mm)
        {
            /* returns true if prime number, else false */
            int pm = GetRoundCount(d, mm);
            LargeNumber d1 = (LargeNumber)d - (LargeNumber)1;
            int bitlen2 = d1.LowestSetBit();
            LargeNumber remain = d1 >> bitlen2;
            int bitlen1 = (int)d.BitCount();

            using RandomNumberGenerator rand = RandomNumberGenerator.Create();
            LargeNumber.ModPowContext red = new LargeNumber.ModPowContext(d);
            LargeNumber aa = null;
            for (int i = 0; i < pm; i++)
            {
                do
                    aa = LargeNumber.GenerateRandom(bitlen1, rand);
                while (aa <= (LargeNumber)1 || aa >= d);
                if (aa.Gcd(d) != 1) return false;
                LargeNumber b1 = red.Pow(aa, remain);
                if (b1 != 1)
                {
                    bool b = false;
                    for (int j = 0; j < bitlen2; j++)
                    {
                        if (b1 == d1) { b = true; break; }
                        b1 = (b1 * b1) % d;
                    }
                    if (!b) return false;
                }
            }
            return true;
        }


        public static bool IsPrimeWithFixedBases(LargeNumber d, PortMode mm)
        {
            /* returns true if prime number, else false */
            int pm = GetRoundCount(d, mm);
            LargeNumber d1 = (LargeNumber)d - (LargeNumber)1;
            int bitlen2 = d1.LowestSetBit();
            LargeNumber remain = d1 >> bitlen2;
            LargeNumber.ModPowContext red = new LargeNumber.ModPowContext(d);
            for (int i = 0; i < pm; i++)
            {
                LargeNumber b = red.Pow(LargeNumber.SmallPrimes[i], remain);
                if (b != 1)
                {
                    bool bol = false;
                    for (int j = 0; j < bitlen2; j++)
                    {
                        if (b == d1) { bol = true; break; }
                        b = (b * b) % d;
                    }
                    if (!bol) return false;
                }
            }
            return true;
        }
    }
}
