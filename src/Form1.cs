using System;
using System.Windows.Forms;

namespace Bill_Record_v2
{
    // <summary>
    //      Form1 is the main window of the program:
    //      it creates and opens accounts and saves the open one.
    // </summary>
    public class Form1 : Form
    {
        // the version that a registration key must cover
        public static string versionNumber = "2.0";

        public Account acc;                                                     // the open account, null until one is opened
        public LogIn logIn = new LogIn();

        public TextBox txtAccountName = new TextBox();
        public TextBox txtPassword = new TextBox();
        public Button btnNewAccount = new Button();
        public Button btnLogIn = new Button();
        public Label lblAccount = new Label();
        public Panel pnlAccount = new Panel();                                  // what works on the open account
        public Button btnSave = new Button();

        // MainApplication passes false in every case; nothing reads it
        public Form1(bool trial)
        {
            this.Text = "Bill Record v" + versionNumber;
            this.ClientSize = new System.Drawing.Size(900, 640);

            place(new Label(), this, "lblAccountName", "Account name:", 10, 13, 85, 20);
            place(txtAccountName, this, "txtAccountName", "", 95, 10, 140, 20);
            place(new Label(), this, "lblPassword", "Password:", 245, 13, 65, 20);
            place(txtPassword, this, "txtPassword", "", 310, 10, 120, 20);
            txtPassword.PasswordChar = '*';
            place(btnNewAccount, this, "btnNewAccount", "New account", 440, 8, 90, 25).Click += new EventHandler(btnNewAccount_Click);
            place(btnLogIn, this, "btnLogIn", "Log in", 535, 8, 75, 25).Click += new EventHandler(btnLogIn_Click);
            place(lblAccount, this, "lblAccount", "No account is open.", 620, 13, 270, 20);

            place(pnlAccount, this, "pnlAccount", "", 0, 40, 900, 600);
            pnlAccount.Enabled = false;
            place(btnSave, pnlAccount, "btnSave", "Save", 805, 565, 85, 25).Click += new EventHandler(btnSave_Click);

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
            string name = txtAccountName.Text.Trim();
            if (name == "")
            {
                MessageBox.Show("Please enter a name for the new account.", "New account");
                return;
            }
            if (logIn.login(name) == "Found")
            {
                MessageBox.Show("The account " + name + " already exists.", "New account");
                return;
            }
            Account newAcc = new Account();
            newAcc.accountName = name;
            newAcc.accountPwd = logIn.EncryptingPassword(txtPassword.Text);
            newAcc.lastAccessed = newAcc.getTime();
            newAcc.writeAccountToFile();
            btnLogIn_Click(sender, e);                                          // open it as a log-in would
        }

        private void btnLogIn_Click(object sender, EventArgs e)
        {
            string name = txtAccountName.Text.Trim();
            if (logIn.login(name) == "NotFound")
            {
                MessageBox.Show("There is no account named " + name + ".", "Log in");
                return;
            }
            Account found = new Account();
            found.loadAccountFromFile(name);
            if (logIn.EncryptingPassword(txtPassword.Text) != found.accountPwd)
            {
                MessageBox.Show("Wrong password.", "Log in");
                return;
            }
            acc = found;
            lblAccount.Text = "Account: " + acc.accountName + "    Last accessed: " + acc.lastAccessed;
            pnlAccount.Enabled = true;
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            acc.lastAccessed = acc.getTime();
            acc.writeAccountToFile();
        }

        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (acc != null && acc.changesMade &&
                MessageBox.Show("Save the changes to " + acc.accountName + "?", "Bill Record", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                btnSave_Click(sender, e);
            }
        }
    }
}
