/*
 * Checks how paid bills become debts among the three members built in the constructor, how
 * payments between members lower, clear or reverse those debts, how deleting a member clears them,
 * and that an account written to file reads back the same. The payBill helper adds each bill to
 * the account before paying it, and owes reads one member's debtor list, where an entry means that
 * member owes the named one.
 */
using System;
using System.Linq;
using Xunit;

namespace Bill_Record_v2.Tests
{
    // the rules under the jobs, taken through Account, Person, Debtor, Bill and BillInfo
    public class DebtRulesTests : DataFolder
    {
        private Account acc;

        public DebtRulesTests()
        {
            acc = new Account();                                                // after DataFolder has set the data folder
            acc.accountName = "Home";
            // Empty arrays so the first bill is Bill0 and the reload test finds exactly one
            // company.
            acc.bills = new Bill[0];
            acc.billInfo = new BillInfo[0];
            foreach (string name in new string[] { "Ann", "Bob", "Cal" })
            {
                acc.addPersonToAccount(new Person(name));
            }
        }

        private Person member(string name)
        {
            return acc.users.First(p => p.name == name);
        }

        // what from owes to, 0 when from has no entry for to
        private double owes(string from, string to)
        {
            // myDebtors stays null for a member who owes nobody, as the tests assert for Ann, so
            // null counts as no debt.
            Debtor[] list = member(from).myDebtors ?? new Debtor[0];
            return list.Where(d => d.name == to).Sum(d => d.amount);
        }

        private void payBill(string amount, string payer)
        {
            // Names run Bill0, Bill1 from the bill count; acc.payBill splits the bill only after
            // addBill has stored it, and the paid fields set here are what the reload test checks.
            Bill b = new Bill();
            b.name = "Bill" + acc.bills.Length;
            b.amount = amount;
            acc.bills = acc.addBill(acc, b);
            acc.payBill(acc, b, payer);
            b.pay_status = "Yes";
            b.paid_by = payer;
            b.date_paid = acc.getTime();
        }

        /// <summary>
        /// Ann's 90 leaves Bob and Cal owing her 30 each. Bob's bill is split in three and Ann's
        /// share set against his 30: 60 gives 20, so Bob still owes 10; 120 gives 40, so Ann owes
        /// Bob 10; 90 gives 30 and both read 0.
        /// </summary>
        [Theory]
        [InlineData("60.00", 10, 0)]                                            // Bob owed Ann more
        [InlineData("120.00", 0, 10)]                                           // Ann owes Bob more
        [InlineData("90.00", 0, 0)]                                             // equal debts cancel
        public void PayBillSharesAmongMembersAndNetsMutualDebts(string bobsBill, double bobOwesAnn, double annOwesBob)
        {
            payBill("90.00", "Ann");
            Assert.Equal(30, owes("Bob", "Ann"));
            Assert.Equal(30, owes("Cal", "Ann"));
            Assert.Null(member("Ann").myDebtors);

            payBill(bobsBill, "Bob");
            Assert.Equal(bobOwesAnn, owes("Bob", "Ann"));
            Assert.Equal(annOwesBob, owes("Ann", "Bob"));
            Assert.Equal(30, owes("Cal", "Ann"));
            // Cal has no debt to Bob to net against, so he owes the whole third, rounded to cents.
            Assert.Equal(Math.Round(Double.Parse(bobsBill) / 3, 2), owes("Cal", "Bob"));
        }

        /// <summary>
        /// Cal owes Ann 30: paying 10 leaves 20, 30 clears it, and 40 clears it and leaves Ann
        /// owing Cal the 10 over.
        /// </summary>
        [Theory]
        [InlineData(10, 20, 0)]                                                 // part
        [InlineData(30, 0, 0)]                                                  // exact
        [InlineData(40, 0, 10)]                                                 // over
        public void PayDebtorLowersRemovesOrTurnsTheDebt(double payment, double calOwesAnn, double annOwesCal)
        {
            payBill("90.00", "Ann");
            acc = member("Cal").payDebtor(acc, "Ann", payment);
            Assert.Equal(calOwesAnn, owes("Cal", "Ann"));
            Assert.Equal(annOwesCal, owes("Ann", "Cal"));
            Assert.Equal(30, owes("Bob", "Ann"));
        }

        [Fact]
        public void PayNonDebtorCreatesOrAddsToThePayeesEntry()
        {
            // With no debts yet, a payment becomes a debt of the payee back to the payer: Ann's
            // two 5s make one 10 entry on Bob's list, Cal's 3 a second entry.
            acc = member("Ann").payNonDebtor(acc, "Bob", 5);
            acc = member("Ann").payNonDebtor(acc, "Bob", 5);
            acc = member("Cal").payNonDebtor(acc, "Bob", 3);
            Assert.Equal(10, owes("Bob", "Ann"));
            Assert.Equal(3, owes("Bob", "Cal"));
            Assert.Null(member("Ann").myDebtors);
        }

        [Fact]
        public void DeletePersonDropsTheMemberFromEveryDebtList()
        {
            // Cal's 60 nets his 30 to Ann down to 10 and has Bob owe him 20, so Cal is on Bob's
            // list before the delete.
            payBill("90.00", "Ann");
            payBill("60.00", "Cal");
            acc = member("Cal").deletePerson(acc);
            Assert.Equal(new string[] { "Ann", "Bob" }, acc.users.Select(p => p.name).ToArray());
            Assert.Equal(2, acc.numUsers);
            Assert.Equal(new string[] { "Ann" }, member("Bob").myDebtors.Select(d => d.name).ToArray());
            Assert.Null(member("Ann").myDebtors);
        }

        [Fact]
        public void AnAccountReadsBackAsItWasWritten()
        {
            payBill("90.00", "Ann");
            payBill("60.00", "Bob");
            Bill unpaid = new Bill();
            unpaid.name = "Gas";
            unpaid.amount = "45.50";
            unpaid.due_date = "1/9/2027";
            acc.bills = acc.addBill(acc, unpaid);
            acc.debtorsHist.Add("Name:Cal:Paid:Ann:Amount:30:Date:12/13/2026");
            BillInfo info = new BillInfo();
            info.company = "City Power";
            info.phone = "555-0100";
            info.email = "bills@example.com";
            acc.billInfo = acc.addBillInfo(acc, info);
            acc.accountPwd = new LogIn().HashPassword("secret1");
            acc.lastAccessed = "12/13/2026";
            acc.writeAccountToFile();

            Account written = acc;
            // A fresh Account shows the values come from the file under the account name, not from
            // memory.
            acc = new Account();
            acc.loadAccountFromFile("Home");
            Assert.Equal(written.accountPwd, acc.accountPwd);
            Assert.Equal("12/13/2026", acc.lastAccessed);
            Assert.Equal(new string[] { "Ann", "Bob", "Cal" }, acc.users.Select(p => p.name).ToArray());
            Assert.Equal(10, owes("Bob", "Ann"));
            Assert.Equal(30, owes("Cal", "Ann"));
            Assert.Equal(20, owes("Cal", "Bob"));
            // paid_by adds nothing for the unpaid Gas bill, so its line ends in a space after No.
            Assert.Equal(new string[] { "Bill0 90.00 Yes Ann", "Bill1 60.00 Yes Bob", "Gas 45.50 No " },
                acc.bills.Select(b => b.name + " " + b.amount + " " + b.pay_status + " " + b.paid_by).ToArray());
            Assert.Equal(written.getTime(), acc.bills[0].date_paid);
            Assert.Equal("1/9/2027", acc.bills[2].due_date);
            Assert.Equal(new object[] { "Name:Cal:Paid:Ann:Amount:30:Date:12/13/2026" }, acc.debtorsHist.ToArray());
            Assert.Equal("City Power 555-0100 bills@example.com",
                acc.billInfo[0].company + " " + acc.billInfo[0].phone + " " + acc.billInfo[0].email);
            Assert.Single(acc.billInfo);
        }
    }
}
