/*
 * Wraps a non-negative BigInteger with the operators, parsing, formatting and random generation
 * that key exchange and prime searching use. Most operators return new instances. SetBit and
 * AddTwo instead change the value in place, so every holder of a shared reference sees the change,
 * and the copy constructor gives a separate instance when that must not happen. Text is parsed and
 * printed as digits in a given radix, and GetBytes gives a big-endian magnitude. SmallPrimes is
 * built once when the class is first used, and ModPowContext fixes one modulus for repeated
 * modular powers.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using System.Security.Cryptography;
using System.Text;

namespace App
{
    /// <summary>
    /// A non-negative big integer for the key exchange and the prime code; System.Numerics.BigInteger does the arithmetic.
    /// </summary>
    [CLSCompliant(false)]
    class LargeNumber
    {
        /// <summary>The primes below 4000, in ascending order from 2.</summary>
        internal static readonly uint[] SmallPrimes = PrimesBelow(4000);

        /// <summary>
        /// This starts at zero, and the string constructor accumulates digits into it from there.
        /// </summary>
        private BigInteger value;

        private LargeNumber(BigInteger value)
        {
            this.value = value;
        }

        public LargeNumber(LargeNumber other)
        {
            value = other.value;
        }

        public LargeNumber(string value, int radix)
        {
            // Each character is folded in as value * radix + digit, so "80FE" in radix 16 gives
            // ((8*16+0)*16+15)*16+14 = 33022. An empty string leaves the value at zero.
            foreach (char c in value)
            {
                // Letters in either case count from 10, and any other character maps to radix
                // itself so the check below rejects it. For example, 'G' becomes 16, which is too
                // large for radix 16.
                int digit = c >= '0' && c <= '9' ? c - '0'
                    : c >= 'a' && c <= 'z' ? c - 'a' + 10
                    : c >= 'A' && c <= 'Z' ? c - 'A' + 10
                    : radix;
                if (digit >= radix)
                {
                    throw new FormatException();
                }
                this.value = this.value * radix + digit;
            }
        }

        public static implicit operator LargeNumber(long value) { return new LargeNumber((BigInteger)value); }
        /// <summary>
        /// Converting a BigInteger to uint throws OverflowException when the value needs more than
        /// 32 bits.
        /// </summary>
        public static explicit operator uint(LargeNumber n) { return (uint)n.value; }

        public static LargeNumber operator -(LargeNumber a, LargeNumber b) { return new LargeNumber(a.value - b.value); }
        public static LargeNumber operator *(LargeNumber a, LargeNumber b) { return new LargeNumber(a.value * b.value); }
        public static LargeNumber operator %(LargeNumber a, LargeNumber b) { return new LargeNumber(a.value % b.value); }
        public static LargeNumber operator >>(LargeNumber a, int shift) { return new LargeNumber(a.value >> shift); }

        /// <summary>
        /// The static object.Equals returns true for two nulls and false for one null, so == and !=
        /// accept null operands. The ordering operators below read .value and need both operands
        /// non-null.
        /// </summary>
        public static bool operator ==(LargeNumber a, LargeNumber b) { return Equals(a, b); }
        public static bool operator !=(LargeNumber a, LargeNumber b) { return !Equals(a, b); }
        public static bool operator <(LargeNumber a, LargeNumber b) { return a.value < b.value; }
        public static bool operator >(LargeNumber a, LargeNumber b) { return a.value > b.value; }
        public static bool operator <=(LargeNumber a, LargeNumber b) { return a.value <= b.value; }
        public static bool operator >=(LargeNumber a, LargeNumber b) { return a.value >= b.value; }

        public override bool Equals(object obj)
        {
            LargeNumber other = obj as LargeNumber;
            // The 'as' cast makes null or any other type compare unequal, and equality is by
            // numeric value, not by reference.
            return other != null && other.value == value;
        }

        public override int GetHashCode() { return value.GetHashCode(); }

        /// <summary>The bit length.</summary>
        public int BitCount()
        {
            int bits = 0;
            // The loop shifts right until the value is zero, so the count is the highest set bit's
            // position plus one. For example, 5 (binary 101) gives 3 and zero gives 0.
            for (BigInteger v = value; v > 0; v >>= 1)
            {
                bits++;
            }
            return bits;
        }

        /// <summary>The count of trailing zero bits.</summary>
        public int LowestSetBit()
        {
            int zeros = 0;
            // Zero has no set bit, so it returns 0 here instead of looping forever below.
            if (value.IsZero)
            {
                return zeros;
            }
            // For example, 12 (binary 1100) has bits 0 and 1 clear, so the loop stops at 2.
            while (((value >> zeros) & 1).IsZero)
            {
                zeros++;
            }
            return zeros;
        }

        /// <summary>The digits in the given radix, upper case.</summary>
        public string ToString(uint radix)
        {
            StringBuilder digits = new StringBuilder();
            BigInteger v = value;
            // The do-while always emits at least one digit, so zero prints as "0". Remainders come
            // out least significant first, so each is inserted at the front, and digits above 9
            // use upper-case letters.
            do
            {
                int digit = (int)(v % radix);
                digits.Insert(0, (char)(digit < 10 ? '0' + digit : 'A' + digit - 10));
                v /= radix;
            } while (v > 0);
            return digits.ToString();
        }

        /// <summary>The magnitude's bytes, most significant first, without a leading zero byte.</summary>
        public byte[] GetBytes()
        {
            // ToByteArray is little-endian two's complement and appends a zero sign byte when the
            // top byte's high bit is set, so 0x80FE gives FE 80 00.
            byte[] bytes = value.ToByteArray();
            int length = bytes.Length;
            // Dropping trailing zero bytes removes that sign byte. Zero, which ToByteArray gives
            // as a single zero byte, becomes an empty array.
            while (length > 0 && bytes[length - 1] == 0)
            {
                length--;
            }
            byte[] result = new byte[length];
            // This reverses the bytes to most significant first, so FE 80 becomes 80 FE.
            for (int i = 0; i < length; i++)
            {
                result[i] = bytes[length - 1 - i];
            }
            return result;
        }

        /// <summary>This number to the power exp, modulo mod.</summary>
        public LargeNumber ModPow(LargeNumber exp, LargeNumber mod)
        {
            return new LargeNumber(BigInteger.ModPow(value, exp.value, mod.value));
        }

        /// <summary>The greatest common divisor.</summary>
        public LargeNumber Gcd(LargeNumber other)
        {
            return new LargeNumber(BigInteger.GreatestCommonDivisor(value, other.value));
        }

        /// <summary>Sets the given bit in place.</summary>
        public void SetBit(uint bit)
        {
            value |= BigInteger.One << (int)bit;
        }

        /// <summary>Adds 2 in place.</summary>
        public void AddTwo()
        {
            value += 2;
        }

        /// <summary>A uniform random value below 2^bits.</summary>
        public static LargeNumber GenerateRandom(int bits, RandomNumberGenerator rand)
        {
            // The array is one byte longer than the bits need: 96 bits take 12 bytes plus 1.
            byte[] bytes = new byte[(bits + 7) / 8 + 1];
            rand.GetBytes(bytes);
            // The last byte is the most significant in BigInteger's little-endian order, so
            // clearing it keeps the sign bit off and the parsed value non-negative.
            bytes[bytes.Length - 1] = 0;
            // The mask keeps only the low bits, giving a value from 0 up to but not including
            // 2^bits.
            return new LargeNumber(new BigInteger(bytes) & ((BigInteger.One << bits) - 1));
        }

        /// <summary>A random value of exactly the given bit length.</summary>
        public static LargeNumber GenerateOfBitLength(int bits)
        {
            LargeNumber r = GenerateRandom(bits, RandomNumberGenerator.Create());
            // Forcing the top bit after the random draw makes BitCount equal bits exactly, while
            // the lower bits stay random.
            r.SetBit((uint)bits - 1);
            return r;
        }

        /// <summary>A random secret below 2^bits.</summary>
        public static LargeNumber GenerateSecret(int bits)
        {
            return GenerateRandom(bits, RandomNumberGenerator.Create());
        }

        private static uint[] PrimesBelow(uint limit)
        {
            List<uint> primes = new List<uint>();
            // This is trial division by every prime found so far: n is added when none of them
            // divides it. Because the list starts empty, 2 becomes the first entry.
            for (uint n = 2; n < limit; n++)
            {
                if (primes.TrueForAll(p => n % p != 0))
                {
                    primes.Add(n);
                }
            }
            return primes.ToArray();
        }

        /// <summary>Modular powers over one modulus.</summary>
        [CLSCompliant(false)]
        internal class ModPowContext
        {
            private readonly LargeNumber modulus;

            /// <summary>
            /// Holds one modulus so that callers pass only the base and exponent to each Pow.
            /// </summary>
            public ModPowContext(LargeNumber modulus)
            {
                this.modulus = modulus;
            }

            public LargeNumber Pow(uint x, LargeNumber exp)
            {
                // The uint base goes through the implicit conversion from long.
                return ((LargeNumber)x).ModPow(exp, modulus);
            }

            public LargeNumber Pow(LargeNumber x, LargeNumber exp)
            {
                return x.ModPow(exp, modulus);
            }
        }
    }
}
