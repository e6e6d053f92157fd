/*
 * Builds the main window in code and sends every user action to the open account in acc. The
 * constructor lays out the controls with place and wires up their handlers. The account panel
 * stays disabled until New account or Log in loads an account and passes the password check. Each
 * editing handler changes acc or its arrays and then calls changed, which rebuilds every list. The
 * lists are filled in array order, so a list's SelectedIndex serves directly as an index into
 * acc.users, acc.bills or acc.billInfo. Closing the window offers to save unsaved changes.
 */
using System;
using System.Windows.Forms;

namespace Bill_Record_v2
{
    // <summary>
    //      Form1 is the main window of the program:
    //      it creates and opens accounts, shows the open account's members,
    //      bills, payments and billing companies, and saves it.
    // </summary>
    public class Form1 : Form
    {
        // the version that a registration key must cover
        public static string versionNumber = "2.0";

        /// <summary>
        /// Replaced only after a successful log-in; a failed log-in leaves the account that was
        /// already open in place.
        /// </summary>
        public Account acc;                                                     // the open account, null until one is opened
        public LogIn logIn = new LogIn();

        /// <summary>
        /// New account and Log in both read these two boxes, which lets New account reuse the
        /// log-in handler.
        /// </summary>
        public TextBox txtAccountName = new TextBox();
        public TextBox txtPassword = new TextBox();
        public Button btnNewAccount = new Button();
        public Button btnLogIn = new Button();
        public Label lblAccount = new Label();
        public Panel pnlAccount = new Panel();                                  // what works on the open account
        public Button btnSave = new Button();

        public ListBox lstMembers = new ListBox();
        public TextBox txtMemberName = new TextBox();
        public TextBox txtOwes = new TextBox();                                 // what the selected member owes
        public ComboBox cmbPayTo = new ComboBox();
        public TextBox txtPayAmount = new TextBox();
        public ListBox lstBills = new ListBox();
        public TextBox txtBillName = new TextBox();
        public TextBox txtBillAmount = new TextBox();
        public TextBox txtBillDueDate = new TextBox();
        public ListBox lstHistory = new ListBox();
        public ListBox lstCompanies = new ListBox();
        public TextBox[] txtBillInfo = new TextBox[8];                          // company, address1, address2, city, state, zip, phone, email

        // MainApplication passes false in every case; nothing reads it
        public Form1(bool trial)
        {
            this.Text = "Bill Record v" + versionNumber;
            this.ClientSize = new System.Drawing.Size(900, 640);

            // place returns the control, so a button's Click can be wired in the same statement.
            // The names are what Controls.Find looks controls up by.
            place(new Label(), this, "lblAccountName", "Account name:", 10, 13, 85, 20);
            place(txtAccountName, this, "txtAccountName", "", 95, 10, 140, 20);
            place(new Label(), this, "lblPassword", "Password:", 245, 13, 65, 20);
            place(txtPassword, this, "txtPassword", "", 310, 10, 120, 20);
            txtPassword.PasswordChar = '*';
            place(btnNewAccount, this, "btnNewAccount", "New account", 440, 8, 90, 25).Click += new EventHandler(btnNewAccount_Click);
            place(btnLogIn, this, "btnLogIn", "Log in", 535, 8, 75, 25).Click += new EventHandler(btnLogIn_Click);
            place(lblAccount, this, "lblAccount", "No account is open.", 620, 13, 270, 20);

            place(pnlAccount, this, "pnlAccount", "", 0, 40, 900, 600);
            // While the panel is disabled, none of the handlers below can run with acc still null.
            pnlAccount.Enabled = false;
            place(btnSave, pnlAccount, "btnSave", "Save", 805, 565, 85, 25).Click += new EventHandler(btnSave_Click);

            place(new Label(), pnlAccount, "lblMembers", "Members (select one):", 10, 5, 180, 20);
            place(lstMembers, pnlAccount, "lstMembers", "", 10, 25, 180, 150);
            lstMembers.SelectedIndexChanged += new EventHandler(lstMembers_SelectedIndexChanged);
            place(txtMemberName, pnlAccount, "txtMemberName", "", 10, 182, 110, 20);
            place(new Button(), pnlAccount, "btnAddMember", "Add", 125, 180, 65, 25).Click += new EventHandler(btnAddMember_Click);
            place(new Button(), pnlAccount, "btnRemoveMember", "Remove selected", 10, 208, 180, 25).Click += new EventHandler(btnRemoveMember_Click);
            place(new Label(), pnlAccount, "lblOwes", "The selected member owes:", 10, 245, 180, 20);
            place(txtOwes, pnlAccount, "txtOwes", "", 10, 265, 180, 100);
            txtOwes.Multiline = true;
            txtOwes.ReadOnly = true;
            place(new Label(), pnlAccount, "lblPayTo", "The selected member pays:", 10, 380, 180, 20);
            place(cmbPayTo, pnlAccount, "cmbPayTo", "", 10, 400, 100, 20);
            // DropDownList allows only listed names, and the list holds every member in acc.users
            // order, so SelectedIndex picks the payee directly.
            cmbPayTo.DropDownStyle = ComboBoxStyle.DropDownList;
            place(txtPayAmount, pnlAccount, "txtPayAmount", "", 115, 400, 75, 20);
            place(new Button(), pnlAccount, "btnPayMember", "Pay member", 10, 426, 180, 25).Click += new EventHandler(btnPayMember_Click);

            place(new Label(), pnlAccount, "lblBills", "Bills (select one):", 210, 5, 440, 20);
            place(lstBills, pnlAccount, "lstBills", "", 210, 25, 440, 150);
            place(new Label(), pnlAccount, "lblBillName", "Name:", 210, 185, 40, 20);
            place(txtBillName, pnlAccount, "txtBillName", "", 250, 182, 100, 20);
            place(new Label(), pnlAccount, "lblBillAmount", "Amount:", 355, 185, 50, 20);
            place(txtBillAmount, pnlAccount, "txtBillAmount", "", 405, 182, 60, 20);
            place(new Label(), pnlAccount, "lblBillDueDate", "Due:", 470, 185, 30, 20);
            place(txtBillDueDate, pnlAccount, "txtBillDueDate", "", 500, 182, 80, 20);
            place(new Button(), pnlAccount, "btnAddBill", "Add bill", 585, 180, 65, 25).Click += new EventHandler(btnAddBill_Click);
            place(new Button(), pnlAccount, "btnPayBill", "The selected member paid the selected bill", 210, 208, 440, 25).Click += new EventHandler(btnPayBill_Click);
            place(new Label(), pnlAccount, "lblHistory", "Payments between members:", 210, 245, 440, 20);
            place(lstHistory, pnlAccount, "lstHistory", "", 210, 265, 440, 186);

            string[] billInfoLabels = { "Company", "Address1", "Address2", "City", "State", "Zip", "Phone", "Email" };
            place(new Label(), pnlAccount, "lblCompanies", "Billing companies:", 670, 5, 220, 20);
            place(lstCompanies, pnlAccount, "lstCompanies", "", 670, 25, 220, 120);
            // Eight label and text box pairs are stacked 25 pixels apart. For example, i = 3 puts
            // the City label at y 155 + 75 = 230 and its box at y 227.
            for (int i = 0; i < txtBillInfo.Length; i++)
            {
                place(new Label(), pnlAccount, "lbl" + billInfoLabels[i], billInfoLabels[i] + ":", 670, 155 + i * 25, 65, 20);
                txtBillInfo[i] = new TextBox();
                place(txtBillInfo[i], pnlAccount, "txt" + billInfoLabels[i], "", 735, 152 + i * 25, 155, 20);
            }
            place(new Button(), pnlAccount, "btnAddCompany", "Add company", 670, 355, 105, 25).Click += new EventHandler(btnAddCompany_Click);
            place(new Button(), pnlAccount, "btnDeleteCompany", "Delete selected", 785, 355, 105, 25).Click += new EventHandler(btnDeleteCompany_Click);

            this.FormClosing += new FormClosingEventHandler(Form1_FormClosing);
        }

        // <summary>
        //      place sets a control's name, text and bounds and adds it to parent
        // </summary>
        private Control place(Control c, Control parent, string name, string text, int x, int y, int w, int h)
        {
            c.Name = name;
            c.Text = text;
            c.SetBounds(x, y, w, h);
            parent.Controls.Add(c);
            return c;
        }

        private void btnNewAccount_Click(object sender, EventArgs e)
        {
            // Surrounding spaces are dropped, and an empty name is refused before any file is
            // touched.
            string name = txtAccountName.Text.Trim();
            if (name == "")
            {
                MessageBox.Show("Please enter a name for the new account.", "New account");
                return;
            }
            // A name that LogIn reports as Found already has an account, so creation stops here.
            if (logIn.login(name) == "Found")
            {
                MessageBox.Show("The account " + name + " already exists.", "New account");
                return;
            }
            Account newAcc = new Account();
            newAcc.accountName = name;
            // Only the hash of the password is kept; log-in later compares hashes, not the typed
            // text.
            newAcc.accountPwd = logIn.HashPassword(txtPassword.Text);
            newAcc.lastAccessed = newAcc.getTime();
            // The files are written first so that the log-in below can find the account and load
            // it back from disk.
            newAcc.writeAccountToFile();
            // The boxes still hold the new name and password, so the log-in check passes and opens
            // the account just written.
            btnLogIn_Click(sender, e);                                          // open it as a log-in would
        }

        private void btnLogIn_Click(object sender, EventArgs e)
        {
            string name = txtAccountName.Text.Trim();
            // Only the answer NotFound stops here; any other answer goes on to load the account's
            // files.
            if (logIn.login(name) == "NotFound")
            {
                MessageBox.Show("There is no account named " + name + ".", "Log in");
                return;
            }
            Account found = new Account();
            found.loadAccountFromFile(name);
            // The typed password is hashed and compared with the stored hash. For example, secret1
            // matches only if it produced the same string when the account was saved.
            if (logIn.HashPassword(txtPassword.Text) != found.accountPwd)
            {
                MessageBox.Show("Wrong password.", "Log in");
                return;
            }
            acc = found;
            // lastAccessed is the time read from the file, that is, when the account was last
            // saved, not the current time.
            lblAccount.Text = "Account: " + acc.accountName + "    Last accessed: " + acc.lastAccessed;
            pnlAccount.Enabled = true;
            showAccount();
        }

        // <summary>
        //      showAccount fills the lists from the open account
        // </summary>
        private void showAccount()
        {
            // The lists are rebuilt from scratch in array order, which keeps each SelectedIndex
            // equal to the array index the handlers rely on. Members are counted by numUsers, not
            // by the length of acc.users.
            lstMembers.Items.Clear();
            cmbPayTo.Items.Clear();
            for (int i = 0; i < acc.numUsers; i++)
            {
                lstMembers.Items.Add(acc.users[i].name);
                cmbPayTo.Items.Add(acc.users[i].name);
            }
            txtOwes.Text = "";
            lstBills.Items.Clear();
            foreach (Bill b in acc.bills)
            {
                // A bill marked "Yes" shows its payer and date; any other status shows as not
                // paid.
                string paid = (b.pay_status == "Yes") ? "paid by " + b.paid_by + " on " + b.date_paid : "not paid";
                lstBills.Items.Add(b.name + "    " + b.amount + "    due " + b.due_date + "    " + paid);
            }
            lstHistory.Items.Clear();
            lstHistory.Items.AddRange(acc.debtorsHist.ToArray());
            lstCompanies.Items.Clear();
            foreach (BillInfo bi in acc.billInfo)
            {
                lstCompanies.Items.Add(bi.company);
            }
        }

        // every change marks the account as changed and shows it again
        private void changed()
        {
            // Form1_FormClosing checks changesMade before it offers to save.
            acc.changesMade = true;
            // Rebuilding the lists clears every selection and empties txtOwes.
            showAccount();
        }

        private void lstMembers_SelectedIndexChanged(object sender, EventArgs e)
        {
            int i = lstMembers.SelectedIndex;
            if (i >= 0)
            {
                // The member's list index is passed along too. The "\n" breaks become
                // Environment.NewLine, because a multiline Windows TextBox breaks lines only on
                // "\r\n".
                txtOwes.Text = acc.users[i].getDebtorsInfo(i).Replace("\n", Environment.NewLine);
            }
        }

        private void btnAddMember_Click(object sender, EventArgs e)
        {
            string name = txtMemberName.Text.Trim();
            if (name == "")
            {
                MessageBox.Show("Please enter the member's name.", "Add member");
                return;
            }
            acc.addPersonToAccount(new Person(name));
            txtMemberName.Text = "";
            changed();
        }

        private void btnRemoveMember_Click(object sender, EventArgs e)
        {
            if (lstMembers.SelectedIndex >= 0)
            {
                // deletePerson returns an account, and acc takes that returned account.
                acc = acc.users[lstMembers.SelectedIndex].deletePerson(acc);
                changed();
            }
        }

        private void btnAddBill_Click(object sender, EventArgs e)
        {
            double amount;
            // The amount must parse as a number, yet the bill keeps the trimmed text, because
            // Bill.amount is a string.
            if (!Double.TryParse(txtBillAmount.Text, out amount))
            {
                MessageBox.Show("The amount must be a number.", "Add bill");
                return;
            }
            Bill b = new Bill();
            b.name = txtBillName.Text.Trim();
            b.amount = txtBillAmount.Text.Trim();
            b.due_date = txtBillDueDate.Text.Trim();
            acc.bills = acc.addBill(acc, b);
            changed();
        }

        private void btnPayBill_Click(object sender, EventArgs e)
        {
            if (lstBills.SelectedIndex < 0 || lstMembers.SelectedIndex < 0)
            {
                MessageBox.Show("Please select the bill and the member who paid it.", "Pay bill");
                return;
            }
            Bill bill = acc.bills[lstBills.SelectedIndex];
            // A bill already marked paid is refused, so this button never runs payBill twice for
            // one bill.
            if (bill.pay_status == "Yes")
            {
                MessageBox.Show("This bill is paid already.", "Pay bill");
                return;
            }
            string payer = acc.users[lstMembers.SelectedIndex].name;
            // payBill runs while the bill is still marked unpaid; its status, payer and date are
            // set only after it returns.
            acc.payBill(acc, bill, payer);
            bill.pay_status = "Yes";
            bill.paid_by = payer;
            bill.date_paid = acc.getTime();
            changed();
        }

        private void btnPayMember_Click(object sender, EventArgs e)
        {
            double amount;
            // The || stops at the first failing check, so the amount is parsed only once both
            // members are selected. A missing selection and a non-numeric amount give the same
            // message.
            if (lstMembers.SelectedIndex < 0 || cmbPayTo.SelectedIndex < 0 || !Double.TryParse(txtPayAmount.Text, out amount))
            {
                MessageBox.Show("Please select who pays and who is paid, and enter the amount as a number.", "Pay member");
                return;
            }
            Person payer = acc.users[lstMembers.SelectedIndex];
            string payee = acc.users[cmbPayTo.SelectedIndex].name;
            // The payer owes the payee when any entry in the payer's debtor list names the payee;
            // a null list counts as no entries. For example, a list loaded from "Bob=10/Cal=5"
            // with payee Cal gives true and takes the payDebtor path.
            bool owesPayee = false;
            if (payer.myDebtors != null)
            {
                foreach (Debtor d in payer.myDebtors)
                {
                    owesPayee = owesPayee || d.name == payee;
                }
            }
            if (owesPayee)
            {
                acc = payer.payDebtor(acc, payee, amount);
            }
            else
            {
                acc = payer.payNonDebtor(acc, payee, amount);
            }
            // history lines start with "Name" so that loadAccountFromFile keeps them
            acc.debtorsHist.Add("Name:" + payer.name + ":Paid:" + payee + ":Amount:" + amount + ":Date:" + acc.getTime());
            changed();
        }

        private void btnAddCompany_Click(object sender, EventArgs e)
        {
            BillInfo info = new BillInfo();
            info.company = txtBillInfo[0].Text;
            info.address1 = txtBillInfo[1].Text;
            info.address2 = txtBillInfo[2].Text;
            info.city = txtBillInfo[3].Text;
            info.state = txtBillInfo[4].Text;
            info.zip = txtBillInfo[5].Text;
            info.phone = txtBillInfo[6].Text;
            info.email = txtBillInfo[7].Text;
            acc.billInfo = acc.addBillInfo(acc, info);
            changed();
        }

        private void btnDeleteCompany_Click(object sender, EventArgs e)
        {
            if (lstCompanies.SelectedIndex >= 0)
            {
                // The company is removed by passing the BillInfo object at the selected position,
                // not its name.
                acc.billInfo = acc.deleteBillInfo(acc, acc.billInfo[lstCompanies.SelectedIndex]);
                changed();
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // Saving stamps the current time as lastAccessed, which the next log-in shows.
            acc.lastAccessed = acc.getTime();
            acc.writeAccountToFile();
        }

        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The prompt appears only when an account is open and changesMade is set; answering No
            // closes without writing.
            if (acc != null && acc.changesMade &&
                MessageBox.Show("Save the changes to " + acc.accountName + "?", "Bill Record", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                // Yes reuses the Save handler, so the time stamp and the file writing match a
                // click on Save.
                btnSave_Click(sender, e);
            }
        }
    }
}
