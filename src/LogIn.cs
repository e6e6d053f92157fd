using System;
using System.IO;

namespace Bill_Record_v2
{
    // <summary>
    //     LogIn class looks up the account file
    //     of a given username;
    // </summary>
    public class LogIn
    {
        public FileManager fmObj = new FileManager();                           //资源管理类，主要是文件的读取、拷贝之类的功能
        public LogIn()
        {
        }

        #region login verification routine
        // <summary>
        //      HashPassword produces the SHA1 hash
        //      of the trimmed input string
        //      format: hex string
        // </summary>
        // <parameters>
        //      string password - password to be hashed
        // </parameters>
        public string HashPassword(string password)
        {
            // Trim runs before hashing, so leading or trailing spaces never change the hash; a
            // null password throws before any hashing.
            return System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(password.Trim(), "SHA1");
        }



        // <summary>
        //      login uses username
        //      to find corresponding user file
        // </summary>
        public string login(string name)
        {
            FileEncryption aFE = new FileEncryption();                                  //文件加密体系类
            // The account file sits under the user's own folder, and the user name appears in both
            // the folder and the file name.
            string filename = fmObj.pathToDataFolder + "UserFile\\"                     //读取该用户的用户名密码文件
                + name + "\\" + name + "_account.txt";
            StreamReader sr;
            if (File.Exists(filename))  //获得读取接口
            {
                sr = new StreamReader(filename);
            }
            else
            {
                // A missing account file is reported as a string result, not as an exception.
                return ("NotFound");
            }
            try
            {
                string header = sr.ReadLine(); //读出文件内容（加密后的）
                // If decryption throws, the finally block still closes the reader and the
                // exception reaches the caller.
                header = FileEncryption.Decrypt(header, aFE.passPhrase, aFE.saltValue, aFE.hashAlgorithm,
                    aFE.passwordIterations, aFE.initVector, aFE.keySize);   //用于文件的解密
            }
            finally
            {
                sr.Close(); //关闭接口
            }
            return ("Found");
        }
        #endregion
    }
}
