/*
 * Keeps one shared bill account in memory: its members, bills, company contact records and
 * payment-history lines. It saves the account to, and loads it from, encrypted text files in the
 * data folder's UserFile\<account name> directory. loadAccountFromFile reads the account file line
 * by line, then has Bill, BillInfo and Person load their own parts, while writeAccountToFile
 * writes the member, account and bill-info files with every line encrypted using the same
 * FileEncryption settings. payBill splits an unpaid bill across numUsers members, records each
 * share against the payer's name, then calls resolveDebts to net opposite entries between members.
 */
using System;

namespace Bill_Record_v2
{
    public class Account
    {
        /// <summary>
        /// Supplies pathToDataFolder, the root of every file path built in this class.
        /// </summary>
        public FileManager fmObj = new FileManager();


        // INSTANCE VARIABLES
        public string accountName;
        public string accountPwd;
        public string billFileName;

        /// <summary>
        /// Taken from the last header field on load and written back unchanged on save.
        /// </summary>
        public string lastAccessed;

        public Person[] users;
        public Bill[] bills;
        public BillInfo[] billInfo;

        
        /// <summary>
        /// Holds whole decrypted lines whose first field is "Name", so they can be re-encrypted and
        /// written back word for word under the payments heading.
        /// </summary>
        public System.Collections.ArrayList debtorsHist;

        /// <summary>
        /// Must match the number of entries in users, because the save loops and resolveDebts index
        /// users by this count, not by users.Length.
        /// </summary>
        public Int32 numUsers;
        /// <summary>
        /// Cleared after a load and after a save; no method here sets it to true.
        /// </summary>
        public Boolean changesMade;

        /// <summary>
        /// users, bills and billInfo stay null until they are loaded or added; only
        /// addPersonToAccount checks for null.
        /// </summary>
        public Account()
        {
            accountName = "";
            accountPwd = "";
            billFileName = "";
            debtorsHist = new System.Collections.ArrayList();

            changesMade = false;

            numUsers = 0;
        }

        // Add to Bill Info.
        public BillInfo[] addBillInfo(Account myAccount, BillInfo bill)
        {
            // When entries exist, the work goes to the first BillInfo, and its returned array is
            // passed back without being stored in billInfo here, so the caller must assign it.
            if (billInfo.Length != 0)
            {
                return billInfo[0].addBillInfo(myAccount, bill);
            }
            else
            {
                billInfo = new BillInfo[1];
                billInfo[0] = bill;
                return billInfo;
            }
        }

        // Delete Bill info.
        public BillInfo[] deleteBillInfo(Account myAccount, BillInfo bill)
        {
            // With one entry or none, bill is not compared at all: the field simply becomes an
            // empty array.
            if (billInfo.Length > 1)
            {
                return billInfo[0].deleteBillInfo(myAccount, bill);
            }
            else
            {
                billInfo = new BillInfo[0];
                return billInfo;
            }
        }


        public Bill[] addBill(Account acc, Bill b)
        {
            // The grown array is returned without being assigned to acc.bills, so the caller must
            // store it. Only the empty case writes acc.bills directly.
            if (acc.bills.Length != 0)
            {
                // Example: with 3 bills, temp has 4 slots; indices 0 to 2 are copied and b goes
                // into index 3.
                Bill[] temp = new Bill[acc.bills.Length + 1];
                for (int i = 0; i < temp.Length - 1; i++)
                {
                    temp[i] = acc.bills[i];
                }
                temp[temp.Length - 1] = b;

                return temp;
            }
            else
            {
                acc.bills = new Bill[1];
                acc.bills[0] = b;
                return acc.bills;
            }
        }



        public string getTime()
        {
            int day = DateTime.Now.Day;
            int month = DateTime.Now.Month;
            int year = DateTime.Now.Year;

            // Month comes first and no part is zero-padded, so month 3 and day 5 give "3/5/"
            // followed by the year.
            return month + "/" + day + "/" + year;
        }


        // Add person to account
        public void addPersonToAccount(Person newP)
        {
            Person[] temp;
            if (users != null)
            {
                // Sized from numUsers rather than users.Length, so the two must agree for the copy
                // to be complete.
                temp = new Person[numUsers + 1];

                for (int i = 0; i < numUsers; i++)
                    temp[i] = users[i];

                temp[temp.Length - 1] = newP;
                users = temp;
                numUsers = users.Length;
            }
            else
            {
                // Only the name is carried over in this branch, so other fields set on newP are
                // not kept, unlike the branch above, which stores newP itself.
                Person p = new Person(newP.name);
                users = new Person[1];
                users[0] = p;
                numUsers = users.Length;
            }

        }

        // Load account from file
        public void loadAccountFromFile(string account)
        {
            FileEncryption fe = new FileEncryption();
            // Create a stream reader object.
            account = fmObj.pathToDataFolder + "UserFile\\" + account + "\\" + account + "_account.txt";

            // Cleared first so that loading twice does not duplicate history lines.
            debtorsHist.Clear();

            System.IO.StreamReader reader = new System.IO.StreamReader(account);

            string str = reader.ReadLine();
            str = FileEncryption.Decrypt(str, fe.passPhrase, fe.saltValue, fe.hashAlgorithm, fe.passwordIterations, fe.initVector, fe.keySize);

            Person p = new Person();

            // The header line alternates label:value. The password is a hex hash, and the count and
            // date hold no ':', so they are read from the end and the name is all that is left
            // between the first label and the password's label, ':' included.
            string[] header = str.Split(':');
            // Example: a header holding name "a:b" splits into 9 parts, so header.Length - 7 is 2
            // and parts 1 and 2 are rejoined as "a:b".
            accountName = String.Join(":", header, 1, header.Length - 7);
            accountPwd = header[header.Length - 5];

            // Throws if the field is not a whole number. The parsed count also sets how many name
            // lines are read below.
            numUsers = Int32.Parse(header[header.Length - 3]);

            lastAccessed = header[header.Length - 1];

            string[] allUserNames = new string[numUsers];
            

            str = reader.ReadLine();
            str = FileEncryption.Decrypt(str, fe.passPhrase, fe.saltValue, fe.hashAlgorithm, fe.passwordIterations, fe.initVector, fe.keySize);

            // Reading continues until a decrypted line equals the text "null". Each pass decrypts
            // the next line at its end.
            for (; str.CompareTo("null") != 0; )
            {
                if (str.CompareTo("UserNames:") == 0)
                {
                    // Reads exactly numUsers lines after the heading. If the file has no
                    // "UserNames:" line, allUserNames keeps null entries.
                    for (int i = 0; i < numUsers; i++)
                    {
                        str = reader.ReadLine();
                        str = FileEncryption.Decrypt(str, fe.passPhrase, fe.saltValue, fe.hashAlgorithm, fe.passwordIterations, fe.initVector, fe.keySize);
                        allUserNames[i] = str;
                    }
                    // Moves past the name block, which writeAccountToFile ends with an empty line,
                    // so the split below sees that line instead of the last name.
                    str = reader.ReadLine();
                    str = FileEncryption.Decrypt(str, fe.passPhrase, fe.saltValue, fe.hashAlgorithm, fe.passwordIterations, fe.initVector, fe.keySize);

                    
                }

                string[] fields = str.Split(':');

                // Bill lines are skipped here, because bills are taken from loadBillsFromFile
                // later in this method.
                // Payment-history lines start with "Name:" and are kept whole, so
                // writeAccountToFile can write them back unchanged.
                if (fields[0].CompareTo("Name") == 0)
                {

                    // Bill lines also hold ":Name:" fields, but their first field is "Due Date",
                    // so they never reach this list.
                    debtorsHist.Add(str);

                }



                str = reader.ReadLine();
                str = FileEncryption.Decrypt(str, fe.passPhrase, fe.saltValue, fe.hashAlgorithm, fe.passwordIterations, fe.initVector, fe.keySize);

            }
            

            //Done reading so close the reader
            reader.Close();

            Bill b = new Bill();
            // Bills, bill info and users all load using the name from the header, and only after
            // the reader is closed.
            bills = b.loadBillsFromFile(accountName);

            BillInfo bi = new BillInfo();
            billInfo = bi.loadBillInfoFromFile(accountName);

            changesMade = false;


            

            // Depends on allUserNames having been filled by the "UserNames:" block above.
            users = p.loadPersonFromFile(allUserNames, accountName);
        }

        // Write the account to file
        public void writeAccountToFile()
        {
            // The three files written here share one folder. The line layouts must match what
            // loadAccountFromFile and the Bill, BillInfo and Person loaders read.
            FileEncryption fe = new FileEncryption();

            // Create new file to write to
            string path = fmObj.pathToDataFolder + "UserFile\\" + accountName + "\\" + accountName + "_userfile.txt";


            // The folder is created before the first writer opens, because StreamWriter does not
            // create missing directories.
            if (!(System.IO.Directory.Exists(fmObj.pathToDataFolder + "UserFile\\" + accountName)))
            {
                System.IO.Directory.CreateDirectory(fmObj.pathToDataFolder + "UserFile\\" + accountName);
            }
            System.IO.StreamWriter sw = new System.IO.StreamWriter(path);

            string str = "";
            string debtors = "";
            

            
            // Writes one encrypted line per member to the _userfile.txt file.
            for (int i = 0; i < numUsers; i++)
            {
                debtors = "";
                str = "Name:" + users[i].name + ":Totalpaid:" + users[i].totalPaid + ":Credit:" + users[i].credit + ":Debit:" + users[i].debt;
                if (users[i].myDebtors != null)
                {
                    for (int j = 0; j < users[i].myDebtors.Length; j++)
                    {
                        // Entries are joined as name=amount with '/' between them, and the last
                        // '/' is cut off. For example, entries (A, 5) and (B, 2.5) give
                        // "A=5/B=2.5".
                        debtors = debtors + users[i].myDebtors[j].name + "=" + users[i].myDebtors[j].amount + "/";
                        if (j == users[i].myDebtors.Length - 1)
                            debtors = debtors.Remove(debtors.Length - 1, 1);
                    }

                }
                else
                {
                    // Only a null array writes "none"; an empty array writes an empty debtor
                    // field.
                    debtors = "none";
                }

                str = str + ":Debtors:" + debtors;
                str = FileEncryption.Encrypt(str, fe.passPhrase, fe.saltValue, fe.hashAlgorithm, fe.passwordIterations, fe.initVector, fe.keySize);
                sw.WriteLine(str);
                
                
            }
            sw.Flush();
            sw.Close();

            path = fmObj.pathToDataFolder + "UserFile\\" + accountName + "\\" + accountName + "_account.txt";
            sw = new System.IO.StreamWriter(path);


            // Same label:value order that loadAccountFromFile parses from the end of the split
            // header.
            str = "AccountName:" + accountName + ":AccountPasswrd:" + accountPwd + ":NumUsers:" + numUsers + ":LastAccessed:" + lastAccessed;
            str = FileEncryption.Encrypt(str, fe.passPhrase, fe.saltValue, fe.hashAlgorithm, fe.passwordIterations, fe.initVector, fe.keySize);
            sw.WriteLine(str);


            sw.WriteLine(FileEncryption.Encrypt("UserNames:", fe.passPhrase, fe.saltValue, fe.hashAlgorithm, fe.passwordIterations, fe.initVector, fe.keySize));
            for (int k = 0; k < numUsers; k++)
            {
                sw.WriteLine(FileEncryption.Encrypt(users[k].name, fe.passPhrase, fe.saltValue, fe.hashAlgorithm, fe.passwordIterations, fe.initVector, fe.keySize));
            }
            // Ends the name block with an empty line, which the loader reads just after the names.
            sw.WriteLine(FileEncryption.Encrypt("", fe.passPhrase, fe.saltValue, fe.hashAlgorithm, fe.passwordIterations, fe.initVector, fe.keySize));

            sw.WriteLine(FileEncryption.Encrypt("List of bills:", fe.passPhrase, fe.saltValue, fe.hashAlgorithm, fe.passwordIterations, fe.initVector, fe.keySize));
            if (bills != null)
            {
                for (int j = 0; j < bills.Length; j++)
                {
                    // Paid bills get two more fields, both labelled "Name", holding the payer and
                    // the payment date. Unpaid bills stop at the status.
                    if (bills[j].pay_status.CompareTo("Yes") == 0)
                    {
                        str = "Due Date:" + bills[j].due_date + ":Amount:" + bills[j].amount + ":Name:" + bills[j].name + ":Pay Status:" + bills[j].pay_status + ":Name:" + bills[j].paid_by + ":Name:" + bills[j].date_paid;
                    }
                    else
                    {
                        str = "Due Date:" + bills[j].due_date + ":Amount:" + bills[j].amount + ":Name:" + bills[j].name + ":Pay Status:" + bills[j].pay_status;
                    }
                    
                    sw.WriteLine(FileEncryption.Encrypt(str, fe.passPhrase, fe.saltValue, fe.hashAlgorithm, fe.passwordIterations, fe.initVector, fe.keySize));


                }
            }
            sw.WriteLine(FileEncryption.Encrypt("", fe.passPhrase, fe.saltValue, fe.hashAlgorithm, fe.passwordIterations, fe.initVector, fe.keySize));


            sw.WriteLine(FileEncryption.Encrypt("List of Payments to Debtors:", fe.passPhrase, fe.saltValue, fe.hashAlgorithm, fe.passwordIterations, fe.initVector, fe.keySize));
            // History lines are written back exactly as they were read or added.
            for (int i = 0; i < debtorsHist.Count; i++)
            {
                sw.WriteLine(FileEncryption.Encrypt(debtorsHist[i].ToString(), fe.passPhrase, fe.saltValue, fe.hashAlgorithm, fe.passwordIterations, fe.initVector, fe.keySize));
            }


            //Close the file
            sw.Flush();
            sw.Close();

            path = fmObj.pathToDataFolder + "UserFile\\" + accountName + "\\" + accountName + "_BillInfo.txt";
            sw = new System.IO.StreamWriter(path);


            // Write Bill Info to file.
            if (billInfo != null)
            {
                // Each record becomes eight labelled lines in a fixed order.
                for (int i = 0; i < billInfo.Length; i++)
                {

                    sw.WriteLine(FileEncryption.Encrypt("Company:" + billInfo[i].company, fe.passPhrase, fe.saltValue, fe.hashAlgorithm, fe.passwordIterations, fe.initVector, fe.keySize));
                    sw.WriteLine(FileEncryption.Encrypt("Address1:" + billInfo[i].address1, fe.passPhrase, fe.saltValue, fe.hashAlgorithm, fe.passwordIterations, fe.initVector, fe.keySize));
                    sw.WriteLine(FileEncryption.Encrypt("Address2:" + billInfo[i].address2, fe.passPhrase, fe.saltValue, fe.hashAlgorithm, fe.passwordIterations, fe.initVector, fe.keySize));
                    sw.WriteLine(FileEncryption.Encrypt("City:" + billInfo[i].city, fe.passPhrase, fe.saltValue, fe.hashAlgorithm, fe.passwordIterations, fe.initVector, fe.keySize));
                    sw.WriteLine(FileEncryption.Encrypt("State:" + billInfo[i].state, fe.passPhrase, fe.saltValue, fe.hashAlgorithm, fe.passwordIterations, fe.initVector, fe.keySize));
                    sw.WriteLine(FileEncryption.Encrypt("Zip:" + billInfo[i].zip, fe.passPhrase, fe.saltValue, fe.hashAlgorithm, fe.passwordIterations, fe.initVector, fe.keySize));
                    sw.WriteLine(FileEncryption.Encrypt("Phone:" + billInfo[i].phone, fe.passPhrase, fe.saltValue, fe.hashAlgorithm, fe.passwordIterations, fe.initVector, fe.keySize));
                    sw.WriteLine(FileEncryption.Encrypt("Email:" + billInfo[i].email, fe.passPhrase, fe.saltValue, fe.hashAlgorithm, fe.passwordIterations, fe.initVector, fe.keySize));
                }
            }


            //Close the file
            sw.Flush();
            sw.Close();

            // Runs only after all three files are closed.
            changesMade = false;
        }



        public void payBill(Account acc, Bill bill, string paid_by)
        {
            double newAmount = 0;
            Debtor newD = new Debtor();

            for (int i = 0; i < acc.bills.Length; i++)
            {
                // A bill matches on name, due date and amount, compared as strings, and only while
                // its status is "No". If several match, the last one sets the share; if none
                // match, the share stays 0.
                if (acc.bills[i].name.CompareTo(bill.name) == 0 &&
                acc.bills[i].due_date.CompareTo(bill.due_date) == 0 &&
                acc.bills[i].pay_status.CompareTo("No") == 0 &&
                acc.bills[i].amount.CompareTo(bill.amount) == 0)
                {
                    // Example: amount "100" with 3 members gives 33.333..., rounded to 33.33.
                    newAmount = Double.Parse(acc.bills[i].amount) / acc.numUsers;
                    newAmount = Math.Round(newAmount, 2);
                }
                
            }

            bool found_it = false;
            for (int i = 0; i < acc.users.Length; i++)
            {
                // The payer is skipped, so each other member gets an entry naming the payer with
                // the share.
                if (acc.users[i].name.CompareTo(paid_by) != 0)
                {
                    found_it = false;
                    if (acc.users[i].myDebtors != null)
                    {
                        // Every existing entry under the payer's name gets the share added. A new
                        // entry is appended only when none is found.
                        for (int j = 0; j < acc.users[i].myDebtors.Length; j++)
                        {
                            if (acc.users[i].myDebtors[j].name.CompareTo(paid_by) == 0)
                            {
                                acc.users[i].myDebtors[j] = acc.users[i].myDebtors[j].addDebt(newAmount);
                                found_it = true;
                            }
                        }
                        if (!found_it)
                        {
                            newD.name = paid_by;
                            newD.amount = newAmount;
                            // The same Debtor instance is reused across members in this loop,
                            // which is safe because addDebtor stores a copy.
                            acc.users[i].myDebtors = acc.users[i].myDebtors[0].addDebtor(acc.users[i], newD);
                        }
                    }
                    else
                    {
                        // A member with no entries yet gets a new one-element array built through
                        // setDebtor, which also receives the account name.
                        newD.name = paid_by;
                        newD.amount = newAmount;
                        acc.users[i].myDebtors = new Debtor[1];
                        acc.users[i].myDebtors[0] = new Debtor();
                        acc.users[i].myDebtors[0] = acc.users[i].myDebtors[0].setDebtor(paid_by, newAmount, acc.accountName);
                    }
                }
            }
            //resolveDebts will compare debtors of users
            //and make sure there is only one debtor between
            //any two users
            acc.resolveDebts(acc);
        }

        /// <summary>
        /// Reads and writes this instance's users and numUsers; the acc argument is not used. For
        /// each member's entry naming another member, the matching reverse entry is found and the
        /// two are netted into one.
        /// </summary>
        public void resolveDebts(Account acc)
        {
            bool settled = false;

            for (int i = 0; i < numUsers; i++)
            {
                // Each member settles at most one mutual pair per call, because settled stops the
                // inner loops once a pair has been netted.
                settled = false; 

                if (users[i].myDebtors != null)
                {
                    // length is taken before any deletion. Only the negative branch resets it, so
                    // the other branches rely on settled to stop reading shifted entries.
                    int length = users[i].myDebtors.Length;
                    for (int dIndex = 0; dIndex < length; ++dIndex)
                    {
                        for (int j = 0; j < numUsers; j++)
                        {
                            // myDebtors is checked again here because the deletions below give the
                            // arrays new values while the loops are still running.
                            if (users[i].myDebtors != null && settled == false && users[j].name.CompareTo(users[i].myDebtors[dIndex].name) == 0 && users[j].myDebtors != null)
                            {
                                int max = users[j].myDebtors.Length;

                                for (int d_off = 0; d_off < max && settled == false; d_off++)
                                {
                                    if (users[j].myDebtors[d_off].name.CompareTo(users[i].name) == 0 && settled == false)
                                    {
                                        // Example: member i has 30 under j's name and j has 12
                                        // under i's name, so diff is 18. i's entry becomes 18 and
                                        // j's entry is deleted.
                                        double diff = users[i].myDebtors[dIndex].amount - users[j].myDebtors[d_off].amount;
                                        diff = Math.Round(diff, 2);

                                        if (diff > 0)
                                        {
                                            users[i].myDebtors[dIndex].amount = diff;
                                            users[j].myDebtors = users[j].myDebtors[d_off].deleteDebtor(users[j], users[j].myDebtors[d_off]);
                                            settled = true;
                                        }

                                        if (diff < 0)
                                        {
                                            // The reverse case: j keeps the difference as a
                                            // positive amount and i's entry is removed.
                                            users[j].myDebtors[d_off].amount = Math.Abs(diff);
                                            users[i].myDebtors = users[i].myDebtors[dIndex].deleteDebtor(users[i], users[i].myDebtors[dIndex]);
                                            // Setting length to 0 ends the outer debtor loop,
                                            // because this member's array has just shrunk and
                                            // dIndex would no longer line up with it.
                                            length = 0;
                                            settled = true;
                                            
                                        }

                                        // Equal amounts cancel out, so both entries are deleted.
                                        // settled alone stops further reads of i's shortened
                                        // array.
                                        if (diff == 0)
                                        {
                                            users[i].myDebtors = users[i].myDebtors[dIndex].deleteDebtor(users[i], users[i].myDebtors[dIndex]);
                                            users[j].myDebtors = users[j].myDebtors[d_off].deleteDebtor(users[j], users[j].myDebtors[d_off]);
                                            settled = true;
                                        }
                                    }
                                }
                            }
                        }

                    }
                }


            }

        }  

    }
}
