/*
 * Walks the registration key through a first run, where copying the data files ends first-run
 * state, then checks the trial status, its sixty-day limit and the refusal of bad codes and edited
 * keys. firstRun returns the key it reads back, which the later tests change and write with
 * putRegKey before a new Registration checks it.
 */
using System;
using Xunit;

namespace Bill_Record_v2.Tests
{
    public class RegistrationTests : DataFolder
    {
        // the start path of MainApplication.Main on a first run
        private Registration firstRun()
        {
            Registration reg = new Registration();
            Assert.True(reg.isFirstRun());
            FileManager fm = new FileManager();
            fm.copyFilesTo(fm.pathToDataFolder);
            Assert.False(reg.isFirstRun());
            return reg.readRegKey();
        }

        [Fact]
        public void FirstRunStartsTheTrialAndDatesTheKey()
        {
            Registration reg = firstRun();
            Assert.Equal("unregistered_trial", reg.checkReg());

            // Reads the key afresh after checkReg, so its trial fields are what is stored.
            Registration key = reg.readRegKey();
            Assert.Equal((short)1, key.firstFlag);
            Assert.Equal(DateTime.Now.ToString("yyyy-MM-dd"), key.issueDate);
            Assert.Equal(0, key.regNo);
            Assert.False(key.isRegistered());
        }

        [Fact]
        public void TrialRunsOutAfterSixtyDays()
        {
            Registration key = firstRun();
            key.firstFlag = 5;
            // 61 days back is one past the sixty the test name allows.
            key.issueDate = DateTime.Now.AddDays(-61).ToString("yyyy-MM-dd");
            key.putRegKey(key);

            Assert.Equal("unregistered_trial_expired", new Registration().checkReg());
        }

        [Fact]
        public void RefusesMalformedCodesAndEditedKeys()
        {
            Registration key = firstRun();
            Assert.Throws<regKeyException>(() => key.processRegCode(""));
            Assert.Throws<regKeyException>(() => key.processRegCode("123-2255-234-1234-ABCD"));

            // Changing only the name on a stored key is enough for checkReg to throw.
            key.keyName = "Someone Else";
            key.putRegKey(key);
            Assert.Throws<regKeyException>(() => new Registration().checkReg());
        }
    }
}
