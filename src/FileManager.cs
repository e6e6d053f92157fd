using System;
using System.IO;

namespace Bill_Record_v2
{
    // <summary>
    //      FileManager knows where the program keeps its data
    //      and copies the shipped data files there on the first run.
    // </summary>
    public class FileManager
    {
        // the program's own folder under the user's application data, ending in a separator
        public string pathToDataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Bill_Record_v2") + Path.DirectorySeparatorChar;

        public FileManager()
        {
        }

        // <summary>
        //      copyFilesTo copies the data files that ship with
        //      the program (UserFile\woww.key) into the given folder
        // </summary>
        public void copyFilesTo(string path)
        {
            string source = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UserFile");
            Directory.CreateDirectory(path + "UserFile");
            foreach (string file in Directory.GetFiles(source))
            {
                File.Copy(file, path + "UserFile/" + Path.GetFileName(file), true);
            }
        }
    }
}
