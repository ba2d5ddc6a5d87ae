/*
 * Checks and builds 26-digit hex license keys that pack a license number, a scrambled organisation
 * number, an expiry date and a checksum. The key constructor removes dashes, checks the length and
 * the XOR checksum, and decodes the expiry date and license number. Those two values give the seed
 * that the Scrambler uses to recover the organisation number, which must then match the caller's
 * organisation number. CreateKey runs the same pieces in reverse. It works only on instances made
 * with the parameterless constructor.
 */
using System;
using System.Collections.Generic;

namespace FenviFen.LicenseHandler
{
    public class ISULicense
    {
        /// <summary>
        /// Backing flag for ExpiredLicense. It starts true, so an instance counts as expired until
        /// the key constructor clears the flag.
        /// </summary>
        private bool _expiredlicense = true;

        /// <summary>
        /// The only constructor that leaves CanCreateLicense true, so only instances built here can
        /// call CreateKey or CreateDemoLicense.
        /// </summary>
        public ISULicense()
        {
            OrgNum = "";
            LicenseNum = 0;
            ValidTo = DateTime.MinValue;
            ValidLicense = false;
            _expiredlicense = true;
            LicenseKey = "";
            CanCreateLicense = true;
        }

        /// <summary>
        /// Each failure returns early with ErrorMessage set and ValidLicense false. Reaching the
        /// end sets ValidLicense true, even for demo or expired keys.
        /// </summary>
        public ISULicense(string licenseKey, string organisationNumber)
        {
            OrgNum = "";
            LicenseNum = 0;
            ValidTo = DateTime.MinValue;
            ValidLicense = false;
            _expiredlicense = true;
            LicenseKey = "";
            CanCreateLicense = false;
            IsDemoLicense = true;
            ErrorMessage = "";
            SerialNumber = "";
            LicenseNumberString = "";

            // Without dashes the key is 3 digits of license number, 10 of scrambled organisation
            // number, 5 of expiry date and 8 of checksum.
            string key = licenseKey.Replace("-", "");

            if (key.Length != 26)
            {
                ErrorMessage = "Felaktigt format på licensnyckel";
                return;
            }

            string data = key.Substring(0, 18);
            string chksum = key.Substring(18, 8);

            // GetCheckSum emits lowercase hex, so a checksum written with uppercase digits never
            // matches. Non-hex data also fails here, because CalcChunk then returns a short
            // string.
            if (GetCheckSum(data) != chksum)
            {
                ErrorMessage = "Ogiltlig licensnyckel";
                return;
            }

            LicenseKey = licenseKey;

            // Expiry and license number must be decoded before SetSeed, because the seed is
            // computed from both.
            GetValidTo(key);

            GetLicenseNum(key);

            SetSeed();

            Scrambler SC = new Scrambler();

            SC.Unscramble(Seed, key.Substring(3, 10));

            OrgNum = SC.OrgNum;

            // Dashes are ignored on both sides, so a dashed and an undashed form of the same
            // organisation number compare equal.
            if (organisationNumber.Replace("-", "") != OrgNum.Replace("-", ""))
            {
                // licensen gäller inte denna organisation
                OrgNum = "";
                LicenseNum = 0;
                ValidTo = DateTime.MinValue;
                ValidLicense = false;
                _expiredlicense = true;
                CanCreateLicense = false;

                ErrorMessage = "Ogiltlig licensnyckel";
                return;
            }
            
            // License number 0 marks a demo key. For a full key, LicenseNumberString is the
            // dashless organisation number followed by a four-digit license number; for example,
            // license 7 appends "0007".
            if (LicenseNum > 0)
            {
                IsDemoLicense = false;
                SerialNumber = String.Format("ISU3-{0}-{1}", OrgNum, LicenseNum);
                LicenseNumberString = $"{OrgNum.Replace("-", "")}{LicenseNum:0000}";
            }
            else
            {
                // Demolicens
                if (ErrorMessage == "")
                {
                    ErrorMessage = "Demo licens";
                    SerialNumber = "ISU3-DEMO";
                }
            }

            // ValidTo is midnight of the expiry day, so the added day keeps the key unexpired
            // through that whole day.
            if (ValidTo.AddDays(1) <= DateTime.Now)
            {
                // licensen har gått ut
                ExpiredLicense = true;
                ErrorMessage = "Licensen har gått ut.";
            }
            else
            {
                _expiredlicense = false;
            }

            ValidLicense = true;
        }

        public string OrgNum { get; set; }
        public int LicenseNum { get; set; }
        public DateTime ValidTo { get; set; }
        public bool ExpiredLicense
        {
            get
            {
                // Once the current time passes ValidTo, the getter reports expired whatever the
                // stored flag says; before that, it returns the flag.
                if (DateTime.Now > this.ValidTo)
                {
                    return true;
                }
                else
                {
                    return _expiredlicense;
                }
            }

            set
            {
                _expiredlicense = value;
            }
        }

        public bool ValidLicense { get; set; }
        public string LicenseKey { get; set; }
        public string ErrorMessage { get; set; }
        public bool IsDemoLicense { get; set; }
        public string SerialNumber { get; set; }
        public string LicenseNumberString { get; set; }

        /// <summary>
        /// Scrambler seed, derived by SetSeed from ValidTo and LicenseNum. It must be set before
        /// any Scramble or Unscramble call.
        /// </summary>
        private int Seed { get; set; }

        private bool CanCreateLicense { get; set; }

        #region Private & Public Methods

        /// <summary>
        /// Issues a demo key with license number 0 for a fixed organisation number, valid for three
        /// months from now. It throws on instances built from a key.
        /// </summary>
        public void CreateDemoLicense()
        {

            CreateKey("123456-7890", 0, DateTime.Now.AddMonths(3));
        }

        private void GetLicenseNum(string licenseKey)
        {
            // The first three hex digits give a license number from 0 to 4095.
            LicenseNum = int.Parse(licenseKey.Substring(0, 3), System.Globalization.NumberStyles.HexNumber);
        }

        /// <summary>
        /// Positions 13–14 hold the year offset from 1973, position 15 the month and positions
        /// 16–17 the day. An impossible date such as month 0 or day 32 makes DateTime throw, and
        /// the fallback year 1970 leaves the key expired.
        /// </summary>
        private void GetValidTo(string licenseKey)
        {
            try
            {
                string s1 = licenseKey.Substring(13, 2);
                string s2 = licenseKey.Substring(15, 1);
                string s3 = licenseKey.Substring(16, 2);
                int y = int.Parse(s1, System.Globalization.NumberStyles.HexNumber);
                int m = int.Parse(s2, System.Globalization.NumberStyles.HexNumber);
                int d = int.Parse(s3, System.Globalization.NumberStyles.HexNumber);
                ValidTo = new DateTime(y + 1973, m, d);
            }
            catch
            {
                ValidTo = new DateTime(1970, 1, 1);
            }
        }

        /// <summary>
        /// The key is license number, scrambled organisation number and date (18 digits when the
        /// scrambled part is 10 characters), followed by their 8-digit checksum.
        /// </summary>
        private void CreateKey(string orgNum, int licenseNum, DateTime validTo)
        {
            if (!CanCreateLicense)
            {
                throw new Exception("Kan inte skapa licens i denna instans.");
            }

            OrgNum = orgNum;
            LicenseNum = licenseNum;
            ValidTo = validTo;

            SetSeed();

            Scrambler SC = new Scrambler();
            SC.Scramble(Seed, OrgNum);

            LicenseKey = FormatLicenseKey(FormatNum() + SC.ScrambledOrgNum + FormatDate() + GetCheckSum(FormatNum() + SC.ScrambledOrgNum + FormatDate()));
        }

        private string FormatDate()
        {
            int y = 0;
            int m = 0;
            int d = 0;

            // Example: year 2030 gives offset 57, written "39"; month 12 gives "c"; day 31 gives
            // "1f". The result is "39c1f". Years outside 1973–2228 do not fit two digits.
            y = ValidTo.Year - 1973;
            m = ValidTo.Month;
            d = ValidTo.Day;
            return string.Format("{0:x2}{1:x}{2:x2}", y, m, d);
        }

        private string FormatNum()
        {
            try
            {
                // Pads to at least three hex digits; license numbers above 4095 produce a longer
                // key.
                return string.Format("{0:x3}", LicenseNum);
            }
            catch
            {
            }

            return "";
        }

        private void SetSeed()
        {
            int y = ValidTo.Year - 1973;
            // Example: license 5 valid until 2030 gives 2012 × (5 + 57) = 124744.
            int n = (2012 * (LicenseNum + y));

            Seed = n;
        }

        /// <summary>
        /// Splits the 18 data digits into three 6-digit chunks, XORs each chunk to 2 digits, then
        /// XORs those 6 digits into 2 more, giving 8 in total.
        /// </summary>
        private string GetCheckSum(string data)
        {
            string s1 = CalcChunk(data.Substring(0, 6));
            string s2 = CalcChunk(data.Substring(6, 6));
            string s3 = CalcChunk(data.Substring(12, 6));
            
            string s4 = CalcChunk(s1 + s2 + s3);

            return s1 + s2 + s3 + s4;
        }
        
        private string CalcChunk(string chunk)
        {
            try
            {
                var c1 = int.Parse(chunk.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
                var c2 = int.Parse(chunk.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
                var c3 = int.Parse(chunk.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
                // Example: chunk "0a0b0c" gives 0x0a ^ 0x0b ^ 0x0c = 0x0d, written "0d".
                var value = c1 ^ c2 ^ c3;
                return string.Format("{0:x2}", value);
            }
            catch
            {
            }

            return "";
        }
        /// <summary>
        /// Groups 26 characters as 6-6-6-6-2 with dashes. A shorter input makes Substring throw,
        /// and the method then returns an empty key.
        /// </summary>
        private string FormatLicenseKey(string s)
        {
            try
            {
                string p1 = s.Substring(0, 6);
                string p2 = s.Substring(6, 6);
                string p3 = s.Substring(12, 6);
                string p4 = s.Substring(18, 6);
                string p5 = s.Substring(24, 2);
                return string.Format("{0}-{1}-{2}-{3}-{4}", p1, p2, p3, p4, p5);
            }
            catch
            {
            }

            return "";
        }
        #endregion

    }

    /// <summary>
    /// Holds number patterns added ten at a time.
    /// </summary>
    public class ScramblePattern
    {
        public ScramblePattern()
        {
            Pattern = new System.Collections.Generic.List<int>();
        }

        public System.Collections.Generic.List<int> Pattern { get; set; }

        public void AddPattern(int n0, int n1, int n2, int n3, int n4, int n5, int n6, int n7, int n8, int n9)
        {
            Pattern.Add(n0);
            Pattern.Add(n1);
            Pattern.Add(n2);
            Pattern.Add(n3);
            Pattern.Add(n4);
            Pattern.Add(n5);
            Pattern.Add(n6);
            Pattern.Add(n7);
            Pattern.Add(n8);
            Pattern.Add(n9);
        }

        /// <summary>
        /// Declared without override, so calls made through an object reference still use
        /// Object.ToString. It throws if fewer than ten values were added.
        /// </summary>
        public string ToString()
        {
            return string.Format("{0}-{1}-{2}-{3}-{4}-{5}-{6}-{7}-{8}-{9}\n", Pattern[0], Pattern[1], Pattern[2], Pattern[3], Pattern[4], Pattern[5], Pattern[6], Pattern[7], Pattern[8], Pattern[9]);
        }
    }

    public class ScrambleListScramblePattern
    {
        public ScrambleListScramblePattern()
        {
            Pattern = new System.Collections.Generic.List<int>();
        }

        public System.Collections.Generic.List<int> Pattern { get; set; }
    }


}
