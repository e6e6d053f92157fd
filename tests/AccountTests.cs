/*
 * Drives Form1 as a user would: it fills text boxes and clicks buttons found by control name. It
 * then checks the open account, the files on disk and LogIn's answers.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace Bill_Record_v2.Tests
{
    /// <summary>
    /// xUnit builds a new instance for every test, so each test starts with its own empty data
    /// folder.
    /// </summary>
    public class AccountTests : DataFolder
    {
        // a shown main window; its buttons click only while it is visible
        public static Form1 openWindow()
        {
            Form1 f1 = new Form1(false);
            f1.Show();
            return f1;
        }

        public static void type(Form f, string name, string text)
        {
            // Passing true also searches nested controls, so names inside pnlAccount are found;
            // the first match is used.
            f.Controls.Find(name, true)[0].Text = text;
        }

        public static void click(Form f, string name)
        {
            ((Button)f.Controls.Find(name, true)[0]).PerformClick();
        }

        // creates the account Home through the window and leaves it open
        public static Form1 createHome()
        {
            Form1 f1 = openWindow();
            type(f1, "txtAccountName", "Home");
            type(f1, "txtPassword", "secret1");
            click(f1, "btnNewAccount");
            return f1;
        }

        [Fact]
        public void CreateAnAccountAndLogInToIt()
        {
            using (Form1 f1 = createHome())
            {
                Assert.Equal("Home", f1.acc.accountName);
            }
            string folder = path + "UserFile/Home/";
            foreach (string file in new string[] { "Home_account.txt", "Home_userfile.txt", "Home_BillInfo.txt" })
            {
                // The lines are stored encrypted and Base64-encoded, so the plain account name
                // must not appear in any of the three files.
                Assert.DoesNotContain("Home", File.ReadAllText(folder + file));
            }

            using (Form1 f1 = openWindow())
            {
                type(f1, "txtAccountName", "Home");
                type(f1, "txtPassword", "secret1");
                click(f1, "btnLogIn");
                Assert.True(f1.Controls.Find("pnlAccount", true)[0].Enabled);
                // The label must show the time saved at creation, compared here against a fresh
                // getTime call.
                Assert.Equal("Account: Home    Last accessed: " + new Account().getTime(), f1.Controls.Find("lblAccount", true)[0].Text);
            }

            // a ':' in the name or password keeps the header readable
            using (Form1 f1 = openWindow())
            {
                type(f1, "txtAccountName", "Flat:2");
                type(f1, "txtPassword", "pa:ss");
                click(f1, "btnNewAccount");
                Assert.Equal("Flat:2", f1.acc.accountName);
            }
        }

        [Fact]
        public void UnknownNamesAndWrongPasswordsAreRefused()
        {
            // The window is disposed at once; only the files it wrote are needed.
            createHome().Dispose();
            LogIn logIn = new LogIn();
            Assert.Equal("NotFound", logIn.login("Nobody"));
            Assert.Equal("Found", logIn.login("Home"));

            Account home = new Account();
            home.loadAccountFromFile("Home");
            Assert.Equal(logIn.HashPassword("secret1"), home.accountPwd);
            Assert.NotEqual(logIn.HashPassword("wrong"), home.accountPwd);
        }
    }
}
