using System;

namespace Bill_Record_v2
{
    // <summary>
    //      Debtor is one entry of a member's debt list:
    //      the member owed and the amount that the list's owner owes them.
    // </summary>
    public class Debtor
    {
        public string name;
        public double amount;

        public Debtor()
        {
            this.name = "";
            this.amount = 0.0;
        }

        public Debtor(string n, double a)
        {
            this.name = n;
            this.amount = a;
        }

        // adds to the amount owed and returns this entry
        public Debtor addDebt(double a)
        {
            this.amount = this.amount + a;
            return this;
        }

        public Debtor setDebtor(string n, double a, string accountName)
        {
            this.name = n;
            this.amount = a;
            return this;
        }

        // <summary>
        //      Returns p's debtor list with a copy of d appended.
        // </summary>
        public Debtor[] addDebtor(Person p, Debtor d)
        {
            int length = (p.myDebtors == null) ? 0 : p.myDebtors.Length;
            Debtor[] temp = new Debtor[length + 1];
            for (int i = 0; i < length; i++)
            {
                temp[i] = p.myDebtors[i];
            }
            temp[length] = new Debtor(d.name, d.amount);
            return temp;
        }

        // <summary>
        //      Returns p's debtor list without d, or null when no entry is left.
        // </summary>
        public Debtor[] deleteDebtor(Person p, Debtor d)
        {
            if (p.myDebtors.Length <= 1)
            {
                return null;
            }
            Debtor[] temp = new Debtor[p.myDebtors.Length - 1];
            int counter = 0;
            for (int i = 0; i < p.myDebtors.Length && counter < temp.Length; i++)
            {
                if (p.myDebtors[i] != d)
                {
                    temp[counter] = p.myDebtors[i];
                    counter++;
                }
            }
            return temp;
        }

        // <summary>
        //      Parses a debtor list as written to the user file, e.g. "Bob=10/Cal=5".
        // </summary>
        public Debtor[] loadDebtors(string debts)
        {
            string[] entries = debts.Split('/');
            Debtor[] temp = new Debtor[entries.Length];
            for (int i = 0; i < entries.Length; i++)
            {
                temp[i] = new Debtor(entries[i].Split('=')[0], Double.Parse(entries[i].Split('=')[1]));
            }
            return temp;
        }
    }
}
