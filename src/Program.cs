using System;
using System.Windows.Forms;

namespace Bill_Record_v2
{
    // <summary>
    //      MainApplication is chosen as startUp object at program compile.
    //      It checks the registration and opens the main form.
    // </summary>
	static class MainApplication
	{
        // <summary>
        //      The main entry point for the application.
        // </summary>
		[STAThread]
		public static void Main()
		{
            FileManager fm = new FileManager();
            Registration reg = new Registration();
            // Data files are copied before the registration key is read, so first-run setup is
            // done before any form opens.
            if (reg.isFirstRun()) {                                             //在第一次运行的时候，把文件打入指定文件夹
                fm.copyFilesTo(fm.pathToDataFolder);
            }
            
            reg = reg.readRegKey();                                             //读入注册数据
            // Any result other than the three strings below opens no form, and the program exits.
            string result = reg.checkReg();                                     //检查注册数据
            if (result == "unregistered_trial") {                               //如果可以试用
                Form1 f1 = new Form1(false);                                    //打开主界面，试用状态
                Application.Run(f1);
            } else if (result == "registered") {                                //如果已经注册
                Application.Run(new Form1(false));                              //打开主界面，正常状态
            } else if (result == "unregistered_trial_expired") {                //如果试用已经到期
                MessageBox.Show("Your 60 day free trial has expired...\nREGISTER TODAY!!!",
                    "Your trial period expired", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                Register r = new Register();                                    //打开注册窗口要求注册
                r.ShowDialog();
                // The key is read again so that a registration entered in the dialog takes effect
                // without a restart.
                reg = reg.readRegKey();                                         //读入注册数据
                // If the user is still unregistered after the dialog, Main returns and the
                // application closes.
                if (reg.checkReg() == "registered")
                {                                                               //如果被注册了
                    Form1 f1 = new Form1(false);                                //打开主界面，正常状态
                    Application.Run(f1);
                } // end of if
            } // end of if
		} // end of Main()
	} // end of class MainApplication
} // end of namespace
