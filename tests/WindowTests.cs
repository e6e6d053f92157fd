/*
 * Fills named text boxes, picks list entries by index and clicks buttons on Form1 for an account
 * with three members. The helpers mirror the DebtRulesTests jobs, and owes reads the text the
 * window shows for the selected member. Each test ends in close, which requires unsaved changes,
 * saves them and closes the window.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Bill_Record_v2.Tests
{
    // the jobs on an open account, driven through the main window
    public class WindowTests : DataFolder
    {
        private Form1 f1;

        public WindowTests()
        {
            f1 = AccountTests.createHome();
            foreach (string name in new string[] { "Ann", "Bob", "Cal" })
            {
                AccountTests.type(f1, "txtMemberName", name);
                AccountTests.click(f1, "btnAddMember");
            }
        }

        private void addBill(string name, string amount)
        {
            AccountTests.type(f1, "txtBillName", name);
            AccountTests.type(f1, "txtBillAmount", amount);
            AccountTests.type(f1, "txtBillDueDate", "1/5/2027");
            AccountTests.click(f1, "btnAddBill");
        }

        /// <summary>
        /// Indexes follow the order bills and members were added, so payBill(0, 0) is the first
        /// bill paid by Ann.
        /// </summary>
        private void payBill(int bill, int member)
        {
            f1.lstBills.SelectedIndex = bill;
            f1.lstMembers.SelectedIndex = member;
            AccountTests.click(f1, "btnPayBill");
        }

        private void payMember(int from, int to, string amount)
        {
            f1.lstMembers.SelectedIndex = from;
            // In cmbPayTo index 0 is Ann and index 1 is Bob when Cal pays, as the history check
            // confirms.
            f1.cmbPayTo.SelectedIndex = to;
            AccountTests.type(f1, "txtPayAmount", amount);
            AccountTests.click(f1, "btnPayMember");
        }

        private string owes(int member)
        {
            f1.lstMembers.SelectedIndex = member;
            return f1.txtOwes.Text;
        }

        private void close()
        {
            // Every test changes the account, so the flag must be set here and cleared by saving.
            Assert.True(f1.acc.changesMade);
            AccountTests.click(f1, "btnSave");
            Assert.False(f1.acc.changesMade);
            f1.Close();
        }

        [Fact]
        public void AddAndRemoveMembers()
        {
            Assert.Equal(new object[] { "Ann", "Bob", "Cal" }, f1.lstMembers.Items.Cast<object>().ToArray());
            f1.lstMembers.SelectedIndex = 1;
            AccountTests.click(f1, "btnRemoveMember");
            Assert.Equal(new object[] { "Ann", "Cal" }, f1.lstMembers.Items.Cast<object>().ToArray());
            close();
        }

        [Fact]
        public void AddAndPayBills()
        {
            addBill("Power", "90.00");
            addBill("Water", "60.00");
            Assert.Equal("Water    60.00    due 1/5/2027    not paid", f1.lstBills.Items[1]);
            payBill(0, 0);
            payBill(1, 1);
            // Ann's 90 and Bob's 60 net to Bob owing Ann 10 while Cal owes 30 and 20, each line a
            // name, a tab and the amount.
            Assert.Equal("Power    90.00    due 1/5/2027    paid by Ann on " + f1.acc.getTime(), f1.lstBills.Items[0]);
            Assert.Equal("Ann\t10" + Environment.NewLine, owes(1));
            Assert.Equal("Ann\t30" + Environment.NewLine + "Bob\t20" + Environment.NewLine, owes(2));
            close();
        }

        [Fact]
        public void PayMembersAndListTheHistory()
        {
            addBill("Power", "90.00");
            payBill(0, 0);
            // Cal clears his 30 to Ann, then pays Bob 25 he did not owe, which puts Cal on Bob's
            // list after Ann.
            payMember(2, 0, "30");
            payMember(2, 1, "25");
            Assert.Equal("Cal is all paid up.", owes(2));
            Assert.Equal("Ann\t30" + Environment.NewLine + "Cal\t25" + Environment.NewLine, owes(1));
            // Only the two member payments add history lines; paying the bill adds none.
            Assert.Equal(2, f1.lstHistory.Items.Count);
            Assert.StartsWith("Name:Cal:Paid:Bob:Amount:25", (string)f1.lstHistory.Items[1]);
            close();
        }

        [Fact]
        public void AddAndDeleteBillingCompanies()
        {
            foreach (string company in new string[] { "City Power", "Water Co" })
            {
                AccountTests.type(f1, "txtCompany", company);
                AccountTests.type(f1, "txtEmail", "bills@example.com");
                AccountTests.click(f1, "btnAddCompany");
            }
            f1.lstCompanies.SelectedIndex = 0;
            AccountTests.click(f1, "btnDeleteCompany");
            Assert.Equal(new object[] { "Water Co" }, f1.lstCompanies.Items.Cast<object>().ToArray());
            // Deleting the first company moves Water Co to index 0 of billInfo.
            Assert.Equal("bills@example.com", f1.acc.billInfo[0].email);
            close();
        }
    }
}
