using System;
using System.Collections.Generic;

namespace FenviFen.LicenseHandler
{
    /// <summary>
    /// Hides the organisation number in a licence key and reads it back. The ten digits are placed
    /// in the order of a ScramblePattern chosen by the seed, and each digit is shifted by an offset
    /// drawn from the seed into one hex character, so the same number reads differently per key.
    /// </summary>
    public class Scrambler
    {
        private readonly List<ScramblePattern> _patterns = new List<ScramblePattern>();

        public Scrambler()
        {
            AddPattern(3, 7, 0, 9, 5, 1, 8, 2, 6, 4);
            AddPattern(6, 2, 9, 4, 0, 7, 3, 8, 1, 5);
            AddPattern(8, 5, 1, 3, 9, 6, 0, 4, 7, 2);
            AddPattern(1, 9, 4, 6, 2, 8, 5, 0, 3, 7);
            AddPattern(5, 0, 7, 2, 8, 3, 9, 6, 4, 1);
        }

        public string OrgNum { get; set; }
        public string ScrambledOrgNum { get; set; }

        /// <summary>
        /// Turns the ten digits of orgNum ('-' is left out) into ten hex characters.
        /// </summary>
        public void Scramble(int seed, string orgNum)
        {
            string digits = orgNum.Replace("-", "");
            if (digits.Length != 10)
            {
                throw new ArgumentException("Organisationsnumret ska ha tio siffror.", nameof(orgNum));
            }

            List<int> pattern = PatternFor(seed);
            int[] offsets = OffsetsFor(seed);
            char[] scrambled = new char[10];

            for (int i = 0; i < 10; i++)
            {
                int d = (int)Char.GetNumericValue(digits[i]);
                if (d < 0 || d > 9)
                {
                    throw new ArgumentException("Organisationsnumret ska ha tio siffror.", nameof(orgNum));
                }

                scrambled[pattern[i]] = ToHex((d + offsets[i]) % 16);
            }

            ScrambledOrgNum = new string(scrambled);
        }

        /// <summary>
        /// Reads the organisation number back from ten hex characters, as "NNNNNN-NNNN". A place that
        /// gives no digit keeps its hex character, so a foreign key never reads as a valid number.
        /// </summary>
        public void Unscramble(int seed, string scrambledOrgNum)
        {
            List<int> pattern = PatternFor(seed);
            int[] offsets = OffsetsFor(seed);
            char[] digits = new char[10];

            for (int i = 0; i < 10; i++)
            {
                int v = FromHex(scrambledOrgNum[pattern[i]]);
                int d = (v - offsets[i] + 16) % 16;
                digits[i] = v < 0 ? 'x' : ToHex(d);
            }

            string s = new string(digits);
            OrgNum = s.Substring(0, 6) + "-" + s.Substring(6, 4);
        }

        private void AddPattern(int n0, int n1, int n2, int n3, int n4, int n5, int n6, int n7, int n8, int n9)
        {
            ScramblePattern p = new ScramblePattern();
            p.AddPattern(n0, n1, n2, n3, n4, n5, n6, n7, n8, n9);
            _patterns.Add(p);
        }

        private List<int> PatternFor(int seed)
        {
            int index = (int)(((long)seed % _patterns.Count + _patterns.Count) % _patterns.Count);
            return _patterns[index].Pattern;
        }

        private static int[] OffsetsFor(int seed)
        {
            int[] offsets = new int[10];
            long x = seed & 0x7fffffff;
            for (int i = 0; i < 10; i++)
            {
                x = (x * 1103515245 + 12345) & 0x7fffffff;
                offsets[i] = (int)((x >> 16) % 16);
            }

            return offsets;
        }

        private static char ToHex(int value)
        {
            return "0123456789abcdef"[value];
        }

        private static int FromHex(char c)
        {
            return "0123456789abcdef".IndexOf(Char.ToLowerInvariant(c));
        }
    }
}
