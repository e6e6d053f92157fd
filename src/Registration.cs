/*
 * Manages the program's licence state. It keeps a fixed-layout binary key file in the data folder,
 * decodes typed registration codes into key records, and decides at startup whether the user is
 * registered, in trial, expired or on too old a registration version. checkReg reads the key with
 * readRegKey, checks it with validateKey, updates its run counter and writes it back with
 * putRegKey. processRegCode turns a registration code into a key through decodeCSRegCode and the
 * small string-shuffling helpers, which undo the code's scrambling in a set order, then validates
 * and stores it. The issue date is stored XOR-masked by XOrIt on both read and write.
 */
using System;
using System.Windows.Forms;
using System.IO;          // to add ability to read and write files

namespace Bill_Record_v2
{

    /// <summary>
    /// One instance is both the key record, through its public fields, and the service that reads,
    /// writes and checks such records.
    /// </summary>
    public class Registration
    {
        #region Instance Variables
        public string appCode;
        /// <summary>
        /// Counts trial runs up to 5 before the date-based trial check starts; validateKey rejects
        /// values above 5.
        /// </summary>
        public short firstFlag = (short)0;
        public string keyName;
        public string issueDate;
        public int regNo = 0;
        /// <summary>
        /// Checksum of the trimmed keyName as computed by getCS, so always in the range 0 to 99.
        /// </summary>
        public float CS = 0;
        public string regVer;
        public FileManager fmObj = new FileManager();
        #endregion Instance Variables

        #region Methods
        /// <summary>
        /// Returns "registered", "unregistered_trial", "invalid key", "unregistered_trial_expired"
        /// or "regKey.Version &lt; VersionNumber", and may show message boxes. A key-file read
        /// error or a checksum mismatch propagates as an exception.
        /// </summary>
        public string checkReg()
        {
            Registration theKey = new Registration();
            theKey = readRegKey();
            string regStatus = "unregistered_trial";
            bool isValid = false;
            // A non-zero registration number alone counts as registered here; regStatus can still
            // be overwritten by the validation below.
            if (theKey.regNo != 0)
            {
                regStatus = "registered";
                isValid = true;
            }
            // validateKey fills issueDate with today on a blank key (firstFlag 0, regNo 0). That
            // must happen before the putRegKey below, so the first trial run stores the trial
            // start date.
            bool beYeah = theKey.validateKey(theKey);
            if (beYeah == false)
            {
                regStatus = "invalid key";
            }
            if (!isValid)
            {
                // Runs 1 to 5 only increment and save the counter; from then on each run checks
                // the 60-day trial measured from issueDate.
                if (theKey.firstFlag < (short)5)
                {
                    theKey.firstFlag++;
                    theKey.putRegKey(theKey);
                }
                else
                {
                    // DateDiff returns start minus end, which is negative for a past issue date,
                    // so Math.Abs turns it into elapsed days. Example: issued 45 days ago gives
                    // tSpan 45, so estTrialLeft is 15 and the reminder is shown.
                    this.tSpan = Math.Abs(this.DateDiff("d", DateTime.Parse(theKey.issueDate), DateTime.Now));
                    int estTrialLeft = (int)(60 - this.tSpan);
                    if (estTrialLeft <= 0)
                    {
                        return ("unregistered_trial_expired");
                    }
                    else if (estTrialLeft < 30) // then give them a reminder at the beginning
                    {
                        MessageBox.Show("This software will disengage in " + estTrialLeft + " day(s).\nPlease REGISTER TODAY!!!", "WOWW Free Trial Expires");
                    }
                }
            }
            else // is valid
            {
                // On a registered key only the first run sets the flag to 1 and saves it.
                if (theKey.firstFlag == (short)0)
                {
                    // don't nag
                    theKey.firstFlag = (short)1;
                    theKey.putRegKey(theKey);
                }
                string myVer = theKey.regVer;
				if (Double.Parse(myVer) != 0)
				{
					// regVer is a three-character "major.minor" string, so the first three
					// characters are compared as a number against the running version.
					string takeVerNum = myVer.Substring (0, 3);
					if (Double.Parse (takeVerNum) < Double.Parse (Form1.versionNumber)) {
						
						MessageBox.Show ("Your WOWW registration is not valid for this version. " +
						"Please upgrade your registration on the WOWW website to continue using this version.");
						return ("regKey.Version < VersionNumber");
					}
				}
            }
            return (regStatus);
        }

        /// <summary>
        /// Holds the last day count from DateDiff for checkReg; it is shared instance state rather
        /// than a local.
        /// </summary>
        private double tSpan = 0; // this is a global thing for calc'ing DateDiff

        // to find how long of a trial left
        private double DateDiff(string howtocompare, DateTime startDate, DateTime endDate)
        {
            double diffValue = 0;

            try
            {
                // Subtracting end from start means a start date in the past yields a negative
                // span.
                TimeSpan TS = new TimeSpan(startDate.Ticks - endDate.Ticks);

                // Unknown intervals, including "d", fall through to whole days; any exception
                // yields -1.
                string interval = howtocompare.ToLower();
                switch (interval)
                {
                    case "m":
                        diffValue = System.Convert.ToDouble(TS.TotalMinutes);
                        break;
                    case "s":
                        diffValue = System.Convert.ToDouble(TS.TotalSeconds);
                        break;
                    case "t":
                        diffValue = System.Convert.ToDouble(TS.Ticks);
                        break;
                    case "mm":
                        diffValue = System.Convert.ToDouble(TS.TotalMilliseconds);
                        break;
                    case "yyyy":
                        diffValue = System.Convert.ToDouble(TS.TotalDays / 365);
                        break;
                    case "q":
                        diffValue = System.Convert.ToDouble(TS.TotalDays / 365 / 4);
                        break;
                    default:
                        diffValue = System.Convert.ToDouble(TS.TotalDays);
                        break;
                }
            }
            catch (Exception)
            {
                diffValue = -1;
            }

            return diffValue;

        }// end of DateDiff()

        /// <summary>
        /// Returns true only if err is still "VK" after all checks, so a single failed check is
        /// enough, and only the last failing check's code is kept. A checksum mismatch is not
        /// reported through the return value but thrown as regKeyException.
        /// </summary>
        public bool validateKey(Registration myKey)
        {
            string err;
            bool isBeYeah = false;

            err = "VK"; // VK = valid key

            // is validation in range
            if (myKey.firstFlag != (short)0)
            {
                if (myKey.firstFlag > (short)5)
                {
                    err = "VK-ff"; // firstflag error
                }
            }
            // This mutates the caller's record, which checkReg relies on to stamp the trial start
            // date.
            if (myKey.firstFlag == (short)0 && myKey.regNo == 0)
            {
                // blank registration need to add date
                myKey.issueDate = DateTime.Now.ToString("yyyy-MM-dd");
            }

            // issueDate month
            DateTime T = DateTime.Parse(myKey.issueDate);
            if (T.Month < 1)
            {
                err = "VK-ml";
            }
            if (T.Month > 12)
            {
                err = "VK-mg";
            }
            if (T.Day < 1)
            {
                err = "VK-dl";
            }
            if (T.Day > 31)
            {
                err = "VK-dg";
            }
            // Accepts issue years from 1994 through next year.
            if (T.Year < 1994)
            {
                err = "VK-yl";
            }
            if (T.Year > (DateTime.Now.Year + 1))
            {
                err = "VK-yg";
            }
            if (myKey.regNo > 999999) {
                err = "VK-rg";
            }

            // further check the checksum of key to validate saveguard against plain manual edit
            string tName  = myKey.keyName.Trim();
            float tChecksum = this.getCS(tName); // compute Check Sum

            if ( myKey.CS != tChecksum) {
                throw new regKeyException("Invalid registration key (bad CS).");
            }

            if (err == "VK")
            {
                isBeYeah = true;
            }
            return isBeYeah;
        }
        /// <summary>
        /// Skips the first character, then maps each remaining character through the letter table
        /// to the digit at its index. Characters not in the table are dropped, so the result can be
        /// shorter than the input.
        /// </summary>
        public string decodePassword(string pw)
        {
            string[] WOWnumCode = new string[10];
            WOWnumCode[7] = "A";
            WOWnumCode[4] = "B";
            WOWnumCode[6] = "C";
            WOWnumCode[2] = "D";
            WOWnumCode[1] = "E";
            WOWnumCode[3] = "F";
            WOWnumCode[5] = "G";
            WOWnumCode[9] = "H";
            WOWnumCode[8] = "J";
            WOWnumCode[0] = "K";

            string tPW = pw.Trim();
            string newPassword = "";
            for (int i = 1; i < tPW.Length; i++)
            {
                for (int j = 0; j < 10; j++)
                {
                    if (tPW.ToUpper().Substring(i, 1) == WOWnumCode[j])
                    {
                        newPassword = newPassword + j;
                    }
                }
            }
            return newPassword;
        }
        /// <summary>
        /// Sums the character codes and keeps the remainder mod 100. Example: "AB" gives 65 + 66 =
        /// 131, so the checksum is 31.
        /// </summary>
        public float getCS(string T)
        {
            // compute the checksum
            float tChecksum = (float)0.0;
            char hchar;
            for (int pos = 0; pos < T.Length; pos++)
            {
                hchar = T.Substring(pos, 1)[0];
                tChecksum = tChecksum + hchar; // sum the checksum for validation location
            }
            tChecksum = tChecksum % 100; // keep it bound in size
            return tChecksum;
        }
        /// <summary>
        /// Treats a missing data folder as a first run; the folder's contents are not checked.
        /// </summary>
        public bool isFirstRun()
        {
            FileManager fm = new FileManager();
            string p2dF = fm.pathToDataFolder;
            if (!Directory.Exists(p2dF))
            {
                return true;
            }
            return false;

        }
        /// <summary>
        /// Reads the fields in exactly the order and widths putRegKey writes them: 1-char appCode,
        /// Int16 firstFlag, 35-char keyName, 10-char masked issueDate, Int32 regNo, float CS,
        /// 3-char regVer. A missing file throws.
        /// </summary>
        public Registration readRegKey()
        {
            var theKey = new Registration();
            FileStream myFile = File.OpenRead(fmObj.pathToDataFolder + "UserFile/woww.key");
            BinaryReader rF = new BinaryReader(myFile);

            theKey.appCode = new string(rF.ReadChars(1));
            theKey.firstFlag = rF.ReadInt16();
            theKey.keyName = new string(rF.ReadChars(35));
            theKey.issueDate = new string(rF.ReadChars(10));
            // Applying the same XOR mask again restores the stored date string.
            theKey.issueDate = this.XOrIt(theKey.issueDate);
            theKey.regNo = rF.ReadInt32();
            theKey.CS = rF.ReadSingle();
            theKey.regVer = new string(rF.ReadChars(3));
            myFile.Close();
            rF.Close();
            return theKey;
        }
        /// <summary>
        /// Overwrites the key file. The keyName padding stays on the caller's record, while
        /// issueDate is restored from soSave after being masked for writing.
        /// </summary>
        public void putRegKey(Registration myKey)
        {

            string soSave = myKey.issueDate;
            FileStream myFile = File.Create(fmObj.pathToDataFolder + "UserFile/woww.key");
            BinaryWriter wF = new BinaryWriter(myFile);

            wF.Write(myKey.appCode[0]);
            wF.Write(myKey.firstFlag);

            // keyName is padded to 35 characters because readRegKey reads a fixed 35; only the
            // first 35 characters are written.
            for (int i = myKey.keyName.Length; i < 35; i++)
            { //padding with a few extra blanks
                myKey.keyName = myKey.keyName + " ";
            }
            for (int j = 0; j < 35; j++)
            { // write 35 character keyName
                wF.Write(myKey.keyName[j]);
            }
            myKey.issueDate = this.XOrIt(myKey.issueDate);
            for (int k = 0; k < 10; k++)
            { // write 10 character issueDate
                wF.Write(myKey.issueDate[k]);
            }
            wF.Write(myKey.regNo);
            wF.Write(myKey.CS);
            // readRegKey reads exactly three regVer characters, so the file layout only matches
            // for a three-character version string.
            for (int n = 0; n < myKey.regVer.Length; n++)
            {
                wF.Write(myKey.regVer[n]);
            }
            wF.Close();
            myKey.issueDate = soSave;
        }
        /// <summary>
        /// XORs the first 10 characters with a fixed 10-character mask. Doing it twice gives back
        /// the input, so one method serves both masking and unmasking. The input must have at least
        /// 10 characters.
        /// </summary>
        public string XOrIt(string ID)
        {
            string TH = "HAUSERxy12";
            string Junk = "";
            int idByte;
            int thByte;
            for (int i = 0; i < 10; i++)
            {
                idByte = ID.Substring(i, 1)[0];
                thByte = TH.Substring(i, 1)[0];
                int it = idByte ^ thByte;
                Junk = Junk + (char)it;
            }
            return (Junk);
        }
        /// <summary>
        /// Any keyName other than "unregistered", compared trimmed and case-insensitively, counts
        /// as registered.
        /// </summary>
        public bool isRegistered()
        {
            if (this.keyName.Trim().ToLower() != "unregistered")
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Decodes the code, rejects a non-zero version older than the running one, validates the
        /// result, and only then writes the key file. Every rejection is raised as regKeyException,
        /// and validateKey may also throw on a checksum mismatch.
        /// </summary>
        public Registration processRegCode(string regCode)
        {

            // first try auto name
            var reg = new Registration();
            reg = this.decodeCSRegCode(regCode);

            // but prevent downgrades
             if (Double.Parse(reg.regVer) != 0 && Double.Parse(reg.regVer) < Double.Parse(Form1.versionNumber)) {
                throw new regKeyException("This key does not work for this version of WOWW.");
            } 

            if (reg.keyName != "invalid key")
            {
                bool beYeah = this.validateKey(reg);
                if (beYeah)
                {
                    MessageBox.Show("Thank you for purchasing WOWW!!!", "Registering...");
                    reg.putRegKey(reg);
                    return reg;
                }
                else
                {
                    throw new regKeyException("Not a valid regkey.");
                }
            }
            else
            {
                throw new regKeyException("Not a valid regkey.");
            }
        }


        /// <summary>
        /// Undoes the code's layout step by step. First it pulls out a two-digit checksum and a
        /// two-letter version, then the separator dashes. It then unscrambles what is left in four
        /// rounds and splits it at "@" into app code with registration number, and an encoded name.
        /// </summary>
        public Registration decodeCSRegCode(string regCode)
        {
            // regCode = 123-2255-234-1234-WOWW   for example
            // extract parts of regCode
            Registration regInfo = new Registration();

            string tRegCode = regCode;

            string junk, f1, f2;
            double fCS;
            try
            {
                // Index 3 is removed before index 1 so that index 1 still points at the intended
                // character. The checksum is read as the index-3 digit followed by the index-1
                // digit.
                junk = tRegCode.Substring(3, 1);
                f1 = tRegCode.Substring(1, 1);
                tRegCode = tRegCode.Remove(3, 1);
                tRegCode = tRegCode.Remove(1, 1);
                f2 = junk + f1;
                fCS = double.Parse(f2);
            }
            catch
            {
                throw new regKeyException("Bad registration code.");
            }
            // after removing two bad ones
            float tCS = this.getCS(tRegCode);

            // getCS is mod 100, so only codes whose two extracted digits match that range can
            // pass.
            if (tCS != fCS)
            {
                throw new regKeyException("Not a valid regkey (Bad CS).");
            }

            // The characters now at indexes 3 and 2 encode the major and minor version digits
            // through the letter table below. A letter not in the table stays unchanged in tVer.
            string g1 = tRegCode.Substring(3, 1);
            string g2 = tRegCode.Substring(2, 1);
            tRegCode = tRegCode.Remove(3, 1);
            tRegCode = tRegCode.Remove(2, 1);

            string[] WOWnumCode = new string[10];
            WOWnumCode[5] = "E";
            WOWnumCode[6] = "A";
            WOWnumCode[7] = "N";
            WOWnumCode[8] = "R";
            WOWnumCode[9] = "L";
            WOWnumCode[4] = "I";
            WOWnumCode[3] = "O";
            WOWnumCode[2] = "S";
            WOWnumCode[1] = "T";
            WOWnumCode[0] = "H";
            int i;
            for (i = 0; i < 10; i++)
            {
                if (g2 == WOWnumCode[i])
                {
                    g2 = i.ToString();
                }
                if (g1 == WOWnumCode[i])
                {
                    g1 = i.ToString();
                }
            }

            string tVer = g1 + "." + g2;

            // These first dash checks only show a message and decoding continues; only the check
            // at ws returns, handing back an empty record.
            if (tRegCode.IndexOf("-") == 0)
            {
                MessageBox.Show("Failed Reg Code, missing dash");
            }
            if (tRegCode.Substring(tRegCode.Length - 6, 6).Substring(0, 1) != "-")
            {
                MessageBox.Show("Failed RegCode, missing dash");
            }
            tRegCode = tRegCode.Remove(tRegCode.LastIndexOf("-"), 1);

            int xF = tRegCode.IndexOf("-");
            if (xF < 0)
            {
                MessageBox.Show("Failed RegCode, missing dash");
            }
            int    lastIndex = (tRegCode.Length - 1);
            // The dash position comes from the first two digits of the last index. Example: 24
            // characters gives lastIndex 23, so slider is 2 + 3 = 5 and the dash is expected at
            // index 4. lastIndex needs at least two digits.
            double slider = Math.Round(double.Parse(lastIndex.ToString().Substring(0, 1))) + Math.Round(double.Parse(lastIndex.ToString().Substring(1, 1)));
            int    ms       = int.Parse(slider.ToString());
            string ws       = tRegCode.Substring(ms - 1, 1);
            if (ws != "-")
            {
                MessageBox.Show("Failed RegCode, missing dash");
                return (regInfo);
            }
            tRegCode = tRegCode.Remove(ms - 1, 1);

            string gRegNo, gAppCode, moreCool;

            // Four rounds with money = 4, 3, 2, 1. Each round applies pairswap, distribToLast,
            // endWithFirst, reverse and pairswap in this order, and that order must be kept for
            // the result to parse.
            for (int money = 4; money > 0; money--)
            {
                tRegCode = this.pairswap(tRegCode);
                tRegCode = this.distribToLast(tRegCode, money);
                tRegCode = this.endWithFirst(tRegCode, money);
                tRegCode = this.reverse(tRegCode);
                tRegCode = this.pairswap(tRegCode);
            }

            // The text before "@" is a one-letter app code followed by the registration number
            // digits. The text after it is the name, with digits standing for table letters and
            // "@" for spaces.
            int xM = tRegCode.IndexOf("@");
            gRegNo = tRegCode.Substring(0, xM);
            gAppCode = gRegNo.Substring(0, 1).ToUpper();
            gRegNo = gRegNo.Substring(1, gRegNo.Length - 1);
            moreCool = tRegCode.Substring(xM + 1, tRegCode.Length - (xM + 1));

            for (int j = 0; j < moreCool.Length; j++)
            {
                for (int k = 0; k < 10; k++)
                {
                    if (moreCool.Substring(j, 1) == k.ToString())
                    {
                        moreCool = moreCool.Remove(j, 1);
                        moreCool = moreCool.Insert(j, WOWnumCode[k]);
                    }
                }
            }
            moreCool = moreCool.Replace("@", " "); //' replace with blanks


            moreCool = this.properCase(moreCool);

            regInfo.CS = this.getCS(moreCool);
            regInfo.keyName = moreCool;
            regInfo.regNo = int.Parse(gRegNo);
            regInfo.regVer = tVer;
            regInfo.appCode = gAppCode;
            // A newly decoded key is always dated today.
            regInfo.issueDate = DateTime.Now.ToString("yyyy-MM-dd");
            return (regInfo);
        }


        /// <summary>
        /// Keeps each word's first character as is and lowercases the rest, then rejoins with
        /// single spaces. Each space-separated word must be non-empty for Remove(1, ...) to
        /// succeed.
        /// </summary>
        public string properCase(string T)
        {
            string[] xy = T.Split(' ');
            string qq = "";
            for (int kk = 0; kk < xy.Length; kk++)
            {
                string ff = xy[kk].Remove(1, xy[kk].Length - 1);
                string rr = xy[kk].Substring(1, xy[kk].Length - 1).ToLower();
                xy[kk] = ff + rr;
            }
            for (int k = 0; k < xy.Length; k++)
            {
                qq = qq + xy[k] + " ";
            }
            return qq.Trim();
        }

        public string reverse(string T)
        {
            string t43 = "";
            for (int j = T.Length - 1; j >= 0; j--)
            {
                t43 = t43 + T[j];
            }
            return (t43);
        }
        /// <summary>
        /// Rotates left by N. Example: "abcdef" with N 2 gives "cdefab". N must not exceed the
        /// length.
        /// </summary>
        public string endWithFirst(string T, int N)
        {
            string iT = T.Substring(N, T.Length - N) + T.Substring(0, N);
            return iT;
        }
        /// <summary>
        /// Takes the first 2N characters, puts the even-indexed ones at the front and the
        /// odd-indexed ones at the end. Example: "abcdefg" with N 2 gives "ac" + "efg" + "bd" =
        /// "acefgbd".
        /// </summary>
        public string distribToLast(string T, int N)
        {
            string iT = "";
            string iT2 = "";
            for (int k = 1; k <= N; k++)
            {
                iT = iT + T.Substring(((k * 2) - 1) - 1, 1);
                iT2 = iT2 + T.Substring((k * 2) - 1, 1);
            }
            iT = iT + T.Substring(2 * N, T.Length - (2 * N)) + iT2;
            return iT;
        }
        /// <summary>
        /// Swaps each adjacent pair, so "abcde" becomes "badce" and an odd last character stays in
        /// place. Applying it twice restores the input.
        /// </summary>
        public string pairswap(string T)
        {
            char[] myChar = T.ToCharArray();
            string holder = "";
            for (int j = 1; j < T.Length; j += 2)
            {
                holder = myChar[j].ToString();
                myChar[j] = myChar[j - 1];
                myChar[j - 1] = holder[0];
            }
            return new string(myChar);

        }

        #endregion Methods
    }


}
