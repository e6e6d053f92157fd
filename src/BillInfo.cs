using System;
using System.Collections.Generic;
using System.IO;

namespace Bill_Record_v2
{
    // <summary>
    //      BillInfo holds a billing company's contact details.
    // </summary>
    public class BillInfo
    {
        public string company;
        public string address1;
        public string address2;
        public string city;
        public string state;
        public string zip;
        public string phone;
        public string email;
        public FileManager fmObj = new FileManager();

        public BillInfo()
        {
        }

        // returns the account's bill info with info appended
        public BillInfo[] addBillInfo(Account acc, BillInfo info)
        {
            List<BillInfo> temp = new List<BillInfo>(acc.billInfo);
            temp.Add(info);
            return temp.ToArray();
        }

        // returns the account's bill info without info
        public BillInfo[] deleteBillInfo(Account acc, BillInfo info)
        {
            List<BillInfo> temp = new List<BillInfo>(acc.billInfo);
            temp.Remove(info);
            return temp.ToArray();
        }

        // <summary>
        //      Reads the _BillInfo file: eight "Label:value" lines per company,
        //      in the order writeAccountToFile writes them.
        // </summary>
        public BillInfo[] loadBillInfoFromFile(string accountName)
        {
            FileEncryption fe = new FileEncryption();
            string path = fmObj.pathToDataFolder + "UserFile\\" + accountName + "\\" + accountName + "_BillInfo.txt";
            List<BillInfo> loaded = new List<BillInfo>();
            StreamReader reader = new StreamReader(path);
            string[] values = new string[8];
            int counter = 0;
            string str = FileEncryption.Decrypt(reader.ReadLine(), fe.passPhrase, fe.saltValue, fe.hashAlgorithm, fe.passwordIterations, fe.initVector, fe.keySize);
            while (str.CompareTo("null") != 0)
            {
                // the value is everything after the label, so a ':' in it is kept
                values[counter] = str.Substring(str.IndexOf(':') + 1);
                counter++;
                if (counter == 8)
                {
                    BillInfo bi = new BillInfo();
                    bi.company = values[0];
                    bi.address1 = values[1];
                    bi.address2 = values[2];
                    bi.city = values[3];
                    bi.state = values[4];
                    bi.zip = values[5];
                    bi.phone = values[6];
                    bi.email = values[7];
                    loaded.Add(bi);
                    counter = 0;
                }
                str = FileEncryption.Decrypt(reader.ReadLine(), fe.passPhrase, fe.saltValue, fe.hashAlgorithm, fe.passwordIterations, fe.initVector, fe.keySize);
            }
            reader.Close();
            return loaded.ToArray();
        }
    }
}
