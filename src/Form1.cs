using System;
using System.Windows.Forms;

namespace Bill_Record_v2
{
    // <summary>
    //      Form1 is the main window of the program.
    // </summary>
    public class Form1 : Form
    {
        // the version that a registration key must cover
        public static string versionNumber = "2.0";

        // MainApplication passes false in every case; nothing reads it
        public Form1(bool trial)
        {
            this.Text = "Bill Record v" + versionNumber;
            this.ClientSize = new System.Drawing.Size(900, 640);
        }
    }
}
