/*
 * Holds one bill of an account and reads an account's bills back from its encrypted account file.
 * The loader decrypts one line at a time and keeps only lines whose first ':'-separated field is
 * "Due Date". Reading ends when Decrypt returns "null", which it gives for the null that ReadLine
 * returns at the end of the file.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Bill_Record_v2
{
    // <summary>
    //      Bill is one bill of an account; pay_status is "Yes" or "No".
    // </summary>
    public class Bill
    {
        public string name;
        public string amount;
        public string due_date;
        public string pay_status;
        public string paid_by;
        public string date_paid;
        public FileManager fmObj = new FileManager();

        public Bill()
        {
            name = "";
            amount = "";
            due_date = "";
            pay_status = "No";
            paid_by = "";
            date_paid = "";
        }

        // <summary>
        //      Reads the "Due Date:" lines of the account file, e.g.
        //      Due Date:<due>:Amount:<amount>:Name:<name>:Pay Status:<Yes|No>[:Name:<paid by>:Name:<date paid>]
        // </summary>
        public Bill[] loadBillsFromFile(string accountName)
        {
            FileEncryption fe = new FileEncryption();
            // For the account Home the file is <data folder>UserFile\Home\Home_account.txt.
            string path = fmObj.pathToDataFolder + "UserFile\\" + accountName + "\\" + accountName + "_account.txt";
            List<Bill> loaded = new List<Bill>();
            StreamReader reader = new StreamReader(path);
            string str = FileEncryption.Decrypt(reader.ReadLine(), fe.passPhrase, fe.saltValue, fe.hashAlgorithm, fe.passwordIterations, fe.initVector, fe.keySize);
            while (str.CompareTo("null") != 0)
            {
                // Labels and values alternate, so the values sit at indexes 1, 3, 5 and 7, and
                // also at 9 and 11 for a paid bill.
                string[] fields = str.Split(':');
                if (fields[0].CompareTo("Due Date") == 0)
                {
                    Bill b = new Bill();
                    b.due_date = fields[1];
                    b.amount = fields[3];
                    b.name = fields[5];
                    b.pay_status = fields[7];
                    // Only a line with at least twelve fields carries the payer and the date;
                    // otherwise both keep the constructor's empty strings.
                    if (fields.Length > 11)
                    {
                        b.paid_by = fields[9];
                        b.date_paid = fields[11];
                    }
                    loaded.Add(b);
                }
                str = FileEncryption.Decrypt(reader.ReadLine(), fe.passPhrase, fe.saltValue, fe.hashAlgorithm, fe.passwordIterations, fe.initVector, fe.keySize);
            }
            reader.Close();
            return loaded.ToArray();
        }
    }
}
