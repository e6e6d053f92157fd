using System;
using System.IO;

namespace Bill_Record_v2
{
    public class Person : Debtor
    {
        public String name;
        public double debt;
        public double credit;
        public double totalPaid;
        public Debtor[] myDebtors;
        public FileManager fmObj = new FileManager();

        public Person()
        {
            this.name = "";
            this.debt = 0.0;
            this.credit = 0.0;
            this.totalPaid = 0.0;
        }

        public Person(String n)
        {
            this.name = n;
            this.debt = 0.0;
            this.credit = 0.0;
            this.totalPaid = 0.0;
        }

        /// <summary>
        /// Removes this person from the account by name and drops their entry from every remaining
        /// member's debtor list. The new array is one slot shorter, so this person must appear
        /// exactly once in acc.users.
        /// </summary>
        public Account deletePerson(Account acc)
        {
            Person[] tempP = new Person[acc.numUsers - 1];
            int counter = 0;
            for (int i = 0; i < acc.numUsers; i++)
            {
                // Names are compared ordinally with CompareTo, so matching is exact and
                // case-sensitive.
                if (this.name.CompareTo(acc.users[i].name) != 0)
                {
                    tempP[counter] = acc.users[i];
                    counter++;
                }
            }
            // The count is lowered before the second pass, so that pass walks only the shortened
            // array.
            acc.numUsers = acc.numUsers - 1;
            acc.users = tempP;
            for (int i = 0; i < acc.numUsers; i++)
            {
                if (acc.users[i].myDebtors != null)
                {
                    int length = acc.users[i].myDebtors.Length;
                    counter = 0;
                    while (counter < length)
                    {
                        // Only the first matching entry per member is removed, because setting
                        // counter to length ends the while loop.
                        if (this.name.CompareTo(acc.users[i].myDebtors[counter].name) == 0)
                        {
                            acc.users[i].myDebtors = acc.users[i].deleteDebtor(acc.users[i], acc.users[i].myDebtors[counter]);
                            counter = length;
                        }
                        counter++;
                    }
                }
            }
            return acc;
        }

        /// <summary>
        /// Builds a new Person from parsed fields. The literal "none" in debts means the member has
        /// no debtors, and myDebtors then stays null.
        /// </summary>
        public Person setPerson(String uID, double d, double c, double tpaid, String debts)
        {
            Person newP = new Person();
            newP.name = uID;
            newP.debt = d;
            newP.credit = c;
            newP.totalPaid = tpaid;
            if (debts.CompareTo("none") != 0)
            {
                newP.myDebtors = this.loadDebtors(debts);
            }
            return newP;
        }

        /// <summary>
        /// Every line of the user file is decrypted on its own, and reading stops at the first line
        /// that decrypts to "null". The result has one slot per requested username. Slots fill in
        /// file order, and any name not found leaves a null at the end.
        /// </summary>
        public Person[] loadPersonFromFile(String[] usernames, String accName)
        {

            FileEncryption fEnc = new FileEncryption();
            String path = fmObj.pathToDataFolder + "UserFile\\" + accName + "\\" + accName + "_userfile.txt";
            StreamReader sr = new StreamReader(path);
            String line = sr.ReadLine();
            // Each line must decrypt to a non-null string, because line.CompareTo is called on it
            // in the loop test.
            line = FileEncryption.Decrypt(line, fEnc.passPhrase, fEnc.saltValue, fEnc.hashAlgorithm, fEnc.passwordIterations, fEnc.initVector, fEnc.keySize);

            Person[] loadedFriends = new Person[usernames.Length];

            int counter = 0;
            while (line.CompareTo("null") != 0)
            {
                // A record line looks like
                // Name:<id>:<x>:<totalPaid>:<x>:<credit>:<x>:<debt>:<x>:<debts>, so fields 3, 5, 7
                // and 9 are read below. The label fields are not checked.
                if (line.Split(':')[0].CompareTo("Name") == 0)
                {
                    for (int i = 0; i < usernames.Length; i++)
                    {
                        if (line.Split(':')[1].CompareTo(usernames[i]) == 0)
                        {
                            // setPerson's argument order is debt, credit, totalPaid, which is why
                            // the indices run 7, 5, 3.
                            loadedFriends[counter] = setPerson(usernames[i], Double.Parse(line.Split(':')[7]), Double.Parse(line.Split(':')[5]), Double.Parse(line.Split(':')[3]), line.Split(':')[9]);
                            counter++;
                        }
                    }
                }
                line = sr.ReadLine();
                line = FileEncryption.Decrypt(line, fEnc.passPhrase, fEnc.saltValue, fEnc.hashAlgorithm, fEnc.passwordIterations, fEnc.initVector, fEnc.keySize);
            }
            sr.Close();

            return loadedFriends;
        }

        //used when paying a non-debtor
        public Account payNonDebtor(Account acc, String getPaid, double payment)
        {

            for (int i = 0; i < acc.numUsers; i++)
            { //search for person whom we are giving this money to

                if (acc.users[i].name.CompareTo(getPaid) == 0)
                { //found person. If they don't have any debtors, a new debtor is made. 
                    // A null list means no debtors, so a one-entry array is created directly
                    // instead of calling addDebtor.
                    if (acc.users[i].myDebtors == null)
                    { //this guy has no debtor
                        acc.users[i].myDebtors = new Debtor[1]; //create a debtors list with 1 entry
                        Debtor newDebtor = new Debtor(name, payment); //create a new debtor
                        acc.users[i].myDebtors[0] = newDebtor; //add the debtor to the debtor list

                        return acc;
                    }
                    else
                    { //this guy has some debtors
                        for (int j = 0; j < acc.users[i].myDebtors.Length; j++)
                        { //search their debtors
                            if (acc.users[i].myDebtors[j].name.CompareTo(name) == 0)
                            { //found name for this user in their debtor list. Add the amount to the debtor amount
                                acc.users[i].myDebtors[j].amount = acc.users[i].myDebtors[j].amount + payment;

                                return acc;
                            }
                        }
                        for (int j = 0; j < acc.numUsers; j++)
                        {
                            if (acc.users[j].name.CompareTo(getPaid) == 0)
                            {
                                Debtor newDebtor = new Debtor(name, payment);
                                // addDebtor is reached through the first element, which exists
                                // because the list is non-null here.
                                acc.users[j].myDebtors = acc.users[j].myDebtors[0].addDebtor(acc.users[j], newDebtor);

                                return acc;
                            }
                        }
                    }
                }
            }

            return acc;
        }

        /// <summary>
        /// Applies a payment from this person to getPaid, who must be in this person's myDebtors.
        /// myDebtors must not be null, because its Length is read first.
        /// </summary>
        public Account payDebtor(Account acc, String getPaid, double payment)
        {
            bool found = false;
            int length = myDebtors.Length;
            for (int i = 0; i < length; i++)
            {
                if(found == false)
                { //since we are in a loop, and this debtor may have enough to pay him off, but we still want to go through other debtor bins (no code to break out of loop), that is why it's continued to go through debtor tree if found.
                    if (myDebtors[i].name.CompareTo(getPaid) == 0)
                    {
                        //found the person you owe money to
                        //double check amount to make sure it doesn't send you negative numbers, and small rounding precision changes
                        double diff = Math.Round(myDebtors[i].amount - payment, 2);
                        if (diff > 0) //deduct payment toward that person you owe money to
                        {
                            myDebtors[i].amount = myDebtors[i].amount - payment;
                        }
                        else if (diff < 0)
                        { //overpaid, delete that person you owe money to and find person you overpaid and put that difference in their debt to this person.
                            // On overpayment the entry is removed, and the surplus is recorded the
                            // other way round. For example, 2.50 is added to getPaid's entry for
                            // this person, or that entry is created.
                            myDebtors = myDebtors[i].deleteDebtor(this, myDebtors[i]); //delete that person from your debtor list.
                            int usersLength = acc.users.Length;
                            for (int a = 0; a < usersLength; a++)
                            {
                                // found stops the overpayment from being credited to more than one
                                // member with the same name.
                                if (acc.users[a].name.CompareTo(getPaid) == 0 && found == false)
                                { //found person you overpaid
                                    if (acc.users[a].myDebtors != null)
                                    { //they have a debtor list
                                        for (int j = 0; j < acc.users[a].myDebtors.Length; j++)
                                        {
                                            if (acc.users[a].myDebtors[j].name.CompareTo(name) == 0)
                                            { //this guy has this other guy as a debtor, set it to the new difference
                                                acc.users[a].myDebtors[j].amount = acc.users[a].myDebtors[j].amount + Math.Abs(diff);
                                                found = true; // we found person and set it to new values
                                            }
                                        }
                                        if (found == false)
                                        { //this guy has debtor list and this guy isn't in his list, so add this guy and difference to his debtor list
                                            Debtor temp = new Debtor(name, Math.Abs(diff));
                                            // The payee already has debtors, so the list is
                                            // extended through its first element.
                                            acc.users[a].myDebtors = acc.users[a].myDebtors[0].addDebtor(acc.users[a], temp); //add debtor to list
                                            found = true;
                                        }
                                    }

                                    // This point is reached only when the payee had no debtor list
                                    // at all, because both branches above set found.
                                    if (found == false)
                                    { //this guy has no debtor list, so make one and add this guy with difference as debtor list
                                        acc.users[a].myDebtors = new Debtor[1];
                                        acc.users[a].myDebtors[0] = new Debtor(name, Math.Abs(diff));
                                        found = true;
                                    }                                   
                                }
                            }                           
                        } 
                        else
                        { //perfect amount paid, delete debtor from debtor tree
                            // On an exact payment, getPaid is removed from the debtor list of the
                            // member whose name equals this person's.
                            for (int j = 0; j < acc.users.Length; j++)
                            {
                                if (acc.users[j].name.CompareTo(name) == 0)
                                { //found you, delete you from that person's debtor tree
                                    int debtorsLength = acc.users[j].myDebtors.Length;
                                    for (int k = 0; k < debtorsLength; k++)
                                    {
                                        if (acc.users[j].myDebtors[k].name.CompareTo(getPaid) == 0)
                                        { //found him, so delete him
                                            acc.users[j].myDebtors = acc.users[j].myDebtors[k].deleteDebtor(acc.users[j], acc.users[j].myDebtors[k]);
                                            // Setting the bound to 0 ends the scan after one
                                            // removal. Without it the loop would keep indexing
                                            // with the old length.
                                            debtorsLength = 0; //we've made changes, no need to look anymore
                                            found = true;
                                        }
                                    }
                                }
                            }
                        }                      
                    }
                }
            }
            return acc;
        }

        /// <summary>
        /// Returns one "name&lt;TAB&gt;amount" line per debtor, or a paid-up message when myDebtors
        /// is null.
        /// </summary>
        public String getDebtorsInfo(int num)
        {
            String rst = "";
            if (myDebtors != null)
            {
                for (int i = 0; i < myDebtors.Length; i++)
                {
                    rst = rst + myDebtors[i].name + "\t" + myDebtors[i].amount + "\n";
                }
            }
            else
                rst = name + " is all paid up.";

            return rst;
        }

    }
}
