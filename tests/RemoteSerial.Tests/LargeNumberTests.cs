/*
 * Checks LargeNumber and the prime code with xUnit. It covers a key exchange computed from both
 * sides, the digit and byte formats, primality tests against a prime and a strong pseudoprime,
 * rejection of some PortMode values, and two prime searches: one random by size and one from a
 * seed.
 */
using System;
using App;
using Xunit;

namespace RemoteSerial.Tests
{
    public class LargeNumberTests
    {
        /// <summary>
        /// These are the decimal digits of 2^127 - 1, a Mersenne prime, used here as the known
        /// prime.
        /// </summary>
        private static readonly LargeNumber Mersenne127 = new LargeNumber("170141183460469231731687303715884105727", 10);

        // A strong pseudoprime to the bases 2, 3, 5 and 7.
        private static readonly LargeNumber Pseudoprime = 3215031751;

        [Fact]
        public void KeyExchangeGivesBothPartiesTheSameKey()
        {
            // 2^128 - 159, a prime of 128 bits, in lower case as a server may send it.
            var modulus = new LargeNumber("ffffffffffffffffffffffffffffff61", 16);
            var generator = new LargeNumber("5", 16);
            // Each side raises the generator to its own secret, then raises the other side's
            // public value to that secret. Both therefore reach
            // generator^(serverSecret*clientSecret) mod modulus. Public values travel as
            // upper-case hex and are parsed back.
            LargeNumber serverSecret = LargeNumber.GenerateSecret(128);
            string serverPublic = generator.ModPow(serverSecret, modulus).ToString(16);

            // The client's side, as SelectDeviceWindow.RunDiscovery makes it.
            LargeNumber clientSecret = LargeNumber.GenerateSecret(128);
            string clientPublic = generator.ModPow(clientSecret, modulus).ToString(16);
            byte[] clientKey = new LargeNumber(serverPublic, 16).ModPow(clientSecret, modulus).GetBytes();

            byte[] serverKey = new LargeNumber(clientPublic, 16).ModPow(serverSecret, modulus).GetBytes();
            Assert.Equal(serverKey, clientKey);
            Assert.NotEqual(serverPublic, clientPublic);
        }

        [Fact]
        public void DigitsAndBytesFollowTheWireFormat()
        {
            var n = new LargeNumber("80fE", 16);
            Assert.Equal("80FE", n.ToString(16u));
            Assert.Equal(new byte[] { 0x80, 0xFE }, n.GetBytes());
            // 'G' parses as 16 and '9' as 9, and neither is below its radix, so both throw.
            Assert.Throws<FormatException>(() => new LargeNumber("12G4", 16));
            Assert.Throws<FormatException>(() => new LargeNumber("19", 8));
        }

        [Fact]
        public void PrimalityTestsTellPrimesFromStrongPseudoprimes()
        {
            Assert.True(PrimalityTester.IsProbablePrime(Mersenne127, PortMode.Closed));
            Assert.True(PrimalityTester.IsPrimeWithFixedBases(Mersenne127, PortMode.Closed));
            Assert.False(PrimalityTester.IsProbablePrime(Pseudoprime, PortMode.Closed));
            Assert.False(PrimalityTester.IsPrimeWithFixedBases(Pseudoprime, PortMode.Closed));
        }

        [Fact]
        public void PrimalityTestsRejectInaccurateAndUndefinedModes()
        {
            // Assert.Throws<Exception> passes only when the thrown type is exactly Exception, not
            // a subclass of it.
            Assert.Throws<Exception>(() => PrimalityTester.IsProbablePrime(Mersenne127, PortMode.PendingAlt));
            Assert.Throws<ArgumentOutOfRangeException>(() => PrimalityTester.IsPrimeWithFixedBases(Mersenne127, (PortMode)99));
        }

        [Fact]
        public void SieveSearchFindsAPrimeOfTheAskedSize()
        {
            LargeNumber prime = new SievePrimeSearch().FindPrime(96);

            // A BitCount of exactly 96 checks that the top bit is set, not only that the prime is
            // below 2^96.
            Assert.Equal(96, prime.BitCount());
            Assert.True(PrimalityTester.IsProbablePrime(prime, PortMode.Closed));
        }

        [Fact]
        public void SeededSearchFindsTheNextPrimeAndLeavesTheSeed()
        {
            // 10^20 lies between 2^66 and 2^67, so it has the 67 bits passed to the search.
            var seed = new LargeNumber("100000000000000000000", 10);

            LargeNumber prime = new SeededPrimeSearch().FindPrimeFrom(67, seed);

            Assert.Equal(new LargeNumber("100000000000000000039", 10), prime);
            // Since SetBit and AddTwo change a LargeNumber in place, this checks that the search
            // leaves the caller's instance as it was.
            Assert.Equal(new LargeNumber("100000000000000000000", 10), seed);
            Assert.Throws<ArgumentNullException>(() => new SeededPrimeSearch().FindPrime(67));
        }
    }
}
