/*
 * Wraps System.Numerics.BigInteger in a class whose operators and methods each build a new
 * instance, so no member changes a value once it exists. Values come from digit strings in a given
 * radix, from int or long, or from a copy. They go out as upper-case hex, as a decimal string or
 * as the low 32 bits.
 */
using System;
using System.Globalization;

namespace CribbageLibrary
{
    /// <summary>
    /// The number type of the login's ElGamal encryption. The arithmetic is handed on to
    /// System.Numerics.BigInteger.
    /// </summary>
    public class BigInteger
    {
        private System.Numerics.BigInteger value;

        private BigInteger(System.Numerics.BigInteger value)
        {
            this.value = value;
        }

        /// <summary>
        /// Reads digits in the given radix; a hex string is always non-negative.
        /// </summary>
        public BigInteger(string digits, int radix)
        {
            value = System.Numerics.BigInteger.Zero;
            // Trimmed first, so surrounding whitespace is ignored, and an empty string gives zero.
            // Digits map to 0–9 and letters of either case to 10 and up: "1F" in radix 16 gives
            // 0*16+1 = 1, then 1*16+15 = 31. A character that maps below zero, such as '-', or to
            // the radix or above throws FormatException.
            foreach (char c in digits.Trim())
            {
                int digit = char.IsDigit(c) ? c - '0' : char.ToUpperInvariant(c) - 'A' + 10;
                if ((digit < 0) || (digit >= radix))
                {
                    throw new FormatException("Digit '" + c + "' is not valid in radix " + radix);
                }
                value = value * radix + digit;
            }
        }

        public BigInteger(long value)
        {
            this.value = value;
        }

        public BigInteger(BigInteger other)
        {
            value = other.value;
        }

        public static implicit operator BigInteger(int value) { return new BigInteger((long)value); }
        public static implicit operator BigInteger(long value) { return new BigInteger(value); }

        /// <summary>
        /// / truncates toward zero, % takes the dividend's sign, and a zero divisor throws. No ==
        /// is declared, so == on two instances compares references.
        /// </summary>
        public static BigInteger operator +(BigInteger a, BigInteger b) { return new BigInteger(a.value + b.value); }
        public static BigInteger operator -(BigInteger a, BigInteger b) { return new BigInteger(a.value - b.value); }
        public static BigInteger operator *(BigInteger a, BigInteger b) { return new BigInteger(a.value * b.value); }
        public static BigInteger operator /(BigInteger a, BigInteger b) { return new BigInteger(a.value / b.value); }
        public static BigInteger operator %(BigInteger a, BigInteger b) { return new BigInteger(a.value % b.value); }
        public static bool operator >(BigInteger a, BigInteger b) { return a.value > b.value; }
        public static bool operator <(BigInteger a, BigInteger b) { return a.value < b.value; }

        public BigInteger modPow(BigInteger exponent, BigInteger modulus)
        {
            return new BigInteger(System.Numerics.BigInteger.ModPow(value, exponent.value, modulus.value));
        }

        /// <summary>
        /// The inverse by the extended Euclidean algorithm; throws ArithmeticException when there
        /// is none.
        /// </summary>
        public BigInteger modInverse(BigInteger modulus)
        {
            // The value is reduced into 0..modulus-1 first, so negatives work: -3 mod 7 becomes 4.
            // For 3 mod 7, (r0, r1) runs (7,3), (3,1), (1,0), and t0 ends at -2, which normalises
            // to 5; 3*5 = 15 = 1 mod 7.
            System.Numerics.BigInteger r0 = modulus.value, r1 = ((value % modulus.value) + modulus.value) % modulus.value;
            System.Numerics.BigInteger t0 = 0, t1 = 1;
            while (!r1.IsZero)
            {
                System.Numerics.BigInteger q = r0 / r1;
                System.Numerics.BigInteger r = r0 - q * r1; r0 = r1; r1 = r;
                System.Numerics.BigInteger t = t0 - q * t1; t0 = t1; t1 = t;
            }
            // r0 now holds the gcd, and anything but 1 means no inverse, as for 4 mod 8.
            if (!r0.IsOne)
            {
                throw new ArithmeticException("No inverse");
            }
            return new BigInteger(((t0 % modulus.value) + modulus.value) % modulus.value);
        }

        public BigInteger gcd(BigInteger other)
        {
            return new BigInteger(System.Numerics.BigInteger.GreatestCommonDivisor(value, other.value));
        }

        /// <summary>
        /// Upper-case hex digits with no leading zeros.
        /// </summary>
        public string ToHexString()
        {
            // The "X" format can put a 0 before a high leading digit, so 255 gives "0FF". Trimming
            // drops that 0, and zero, trimmed to empty, is restored as "0".
            string hex = System.Numerics.BigInteger.Abs(value).ToString("X").TrimStart('0');
            if (hex.Length == 0)
            {
                hex = "0";
            }
            return value.Sign < 0 ? "-" + hex : hex;
        }

        public int IntValue()
        {
            // Keeps the low 32 bits as a two's-complement int: 2^32+5 gives 5 and 0xFFFFFFFF gives
            // -1. The mask makes the uint conversion fit.
            return (int)(uint)(value & uint.MaxValue);
        }

        public override string ToString()
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }
    }
}
