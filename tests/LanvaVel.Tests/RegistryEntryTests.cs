using System;
using System.Collections.Generic;
using C1.Tools.LanvaVel.Containers;
using Microsoft.Win32;
using Xunit;

namespace LanvaVel.Tests
{
    public class RegistryEntryTests : IDisposable
    {
        const string TestKey = @"Software\LanvaVel.Tests";

        public void Dispose()
        {
            Registry.CurrentUser.DeleteSubKeyTree(TestKey, false);
        }

        [Fact]
        public void AddThenRemove_WritesAndDeletesTheValue_AndASecondRemoveFails()
        {
            RegistryEntry entry = new RegistryEntry() { Hive = RegistryHive.CurrentUser, Key = TestKey + @"\Product", Name = "Version", Value = "1.2" };
            List<Log> logs = new List<Log>();
            entry.LogGenerated += (sender, e) => logs.Add(((LogArg)e).Log);
            string message;

            Assert.True(entry.Add(false, false, Environment.Is64BitOperatingSystem, null, out message));
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(entry.Key))
                Assert.Equal("1.2", key.GetValue("Version"));

            Assert.True(entry.Remove(out message));
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(entry.Key))
                Assert.Null(key.GetValue("Version"));

            Assert.False(entry.Remove(out message));
            Assert.False(string.IsNullOrEmpty(message));
            Assert.Equal(new[] { true, true, false }, logs.ConvertAll(log => log.Result));
        }
    }
}
