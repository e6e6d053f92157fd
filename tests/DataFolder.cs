using System;
using System.IO;
using Xunit;

// the tests share the process's data folder setting, so they run one at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Bill_Record_v2.Tests
{
    // <summary>
    //      Points the program's data folder at a fresh temporary folder
    //      (FileManager reads it from XDG_CONFIG_HOME under Mono).
    // </summary>
    public class DataFolder
    {
        public string path;

        public DataFolder()
        {
            string home = Path.Combine(Path.GetTempPath(), "bill-record-test-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", home);
            path = new FileManager().pathToDataFolder;
        }
    }
}
