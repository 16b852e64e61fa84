/*
 * Checks a full write, read and delete cycle through RegistryHelper for both root selectors, 1 for
 * the current-user hive and 2 for the local-machine hive, against a throwaway subkey.
 */
using Microsoft.Win32;
using Xunit;

namespace spbCmdRun.Tests
{
    public class RegistryHelperTests
    {
        private const string TestKey = @"Software\spbCmdRun.Tests";

        [Theory]
        [InlineData(1)]
        [InlineData(2)]
        public void WritesReadsAndDeletesAValue(short key)
        {
            var root = key == 1 ? Registry.CurrentUser : Registry.LocalMachine;
            // The subkey is created first because writing under a missing subkey fails, as the
            // last assertion checks.
            root.CreateSubKey(TestKey).Close();
            try
            {
                object written = "C:\\Backup";
                Assert.True(RegistryHelper.WriteRegistryValue(key, TestKey, "BackupFolder", ref written));

                object read = null;
                Assert.True(RegistryHelper.ReadRegistryValue(key, TestKey, "BackupFolder", ref read));
                Assert.Equal("C:\\Backup", read);
                Assert.Equal("C:\\Backup", root.OpenSubKey(TestKey).GetValue("BackupFolder"));

                Assert.True(RegistryHelper.DeleteRegistryKey(key, TestKey, "BackupFolder"));
                object gone = null;
                // After the value is deleted, the read returns false and leaves the ref argument
                // null.
                Assert.False(RegistryHelper.ReadRegistryValue(key, TestKey, "BackupFolder", ref gone));
                Assert.Null(gone);

                object none = null;
                Assert.False(RegistryHelper.ReadRegistryValue(key, TestKey + @"\Missing", "BackupFolder", ref none));
                Assert.False(RegistryHelper.WriteRegistryValue(key, TestKey + @"\Missing", "BackupFolder", ref written));
            }
            finally
            {
                // Passing false stops DeleteSubKeyTree from throwing when the subkey is already
                // gone.
                root.DeleteSubKeyTree(TestKey, false);
            }
        }
    }
}
