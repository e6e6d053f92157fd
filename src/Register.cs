using System;
using System.Windows.Forms;

namespace Bill_Record_v2
{
    // <summary>
    //      Register asks for a registration code when the trial has run out.
    //      A refused code is reported and the dialog stays open for another try.
    // </summary>
    public class Register : Form
    {
        public TextBox txtRegCode = new TextBox();
        public Button btnRegister = new Button();

        public Register()
        {
            Label lblRegCode = new Label();
            lblRegCode.Text = "Registration code:";
            lblRegCode.SetBounds(12, 15, 110, 20);
            txtRegCode.Name = "txtRegCode";
            txtRegCode.SetBounds(125, 12, 230, 20);
            btnRegister.Name = "btnRegister";
            btnRegister.Text = "Register";
            btnRegister.SetBounds(280, 45, 75, 25);
            btnRegister.Click += new EventHandler(btnRegister_Click);

            this.Text = "Register";
            this.ClientSize = new System.Drawing.Size(370, 80);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.AcceptButton = btnRegister;
            this.Controls.AddRange(new Control[] { lblRegCode, txtRegCode, btnRegister });
        }

        private void btnRegister_Click(object sender, EventArgs e)
        {
            try
            {
                new Registration().processRegCode(txtRegCode.Text);
                this.Close();
            }
            catch (Exception ex)    // regKeyException, or a malformed code failing on its way
            {
                MessageBox.Show(ex.Message, "Registration failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
