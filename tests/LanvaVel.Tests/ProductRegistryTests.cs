using System;
using System.IO;
using C1.Tools.LanvaVel.Containers;
using Microsoft.Win32;
using Xunit;

namespace LanvaVel.Tests
{
    public class ProductRegistryTests : IDisposable
    {
        readonly string _folder = Path.Combine(Path.GetTempPath(), "LanvaVelTests", Guid.NewGuid().ToString());

        public ProductRegistryTests()
        {
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\LanvaVel", false);
        }

        public void Dispose()
        {
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\LanvaVel", false);
            if (Directory.Exists(_folder))
                Directory.Delete(_folder, true);
        }

        [Fact]
        public void Settings_AreStoredAndReadBack()
        {
            bool isInRegistry;
            ProductRegistry.GetDocumentsInstallPath(out isInRegistry);
            Assert.False(isInRegistry);
            Assert.True(ProductRegistry.ReadUserToggle(true));

            string samples = Path.Combine(_folder, "samples"), assemblies = Path.Combine(_folder, "assemblies"), data = Path.Combine(_folder, "data");
            string error;
            Assert.True(ProductRegistry.SetDocumentsInstallPath(samples, out error));
            Assert.True(ProductRegistry.SetInstallDirectory(assemblies, out error));
            Assert.True(ProductRegistry.SetDataDirectory(data, out error));
            Assert.True(ProductRegistry.WriteUserToggle(false, out error));
            Assert.True(ProductRegistry.WriteUserFlag(false, out error));

            Assert.Equal(samples, ProductRegistry.GetDocumentsInstallPath(out isInRegistry));
            Assert.True(isInRegistry);
            Assert.Equal(assemblies, ProductRegistry.GetInstallDirectory(out isInRegistry));
            Assert.True(isInRegistry);
            Assert.Equal(data, ProductRegistry.GetDataDirectory());
            Assert.True(Directory.Exists(data));
            Assert.False(ProductRegistry.ReadUserToggle(true));
            Assert.False(ProductRegistry.ReadUserFlag(true));
        }

        [Fact]
        public void SetFolder_RefusesAPathThatIsNotRooted_AndStoresNothing()
        {
            string defaultData = ProductRegistry.GetDataDirectory();
            string error;

            Assert.False(ProductRegistry.SetDataDirectory(Path.Combine("relative", "data"), out error));
            Assert.False(string.IsNullOrEmpty(error));
            Assert.Equal(defaultData, ProductRegistry.GetDataDirectory());
        }

        [Fact]
        public void GetInstalledVersion_ComparesTheEntryWithTheLatestVersion()
        {
            string name = "LanvaVel test edition " + Guid.NewGuid();
            try
            {
                ProductRegistry.MakeControlPanelEntry("2.0.1.0", name, Path.Combine(_folder, "LanvaVel.exe"), string.Empty, string.Empty);

                EditionInstallationStatus current = ProductRegistry.GetInstalledVersion(name, "2.0.1.0");
                Assert.Equal(InstallationStates.IsInstalled, current.InstallationState);
                Assert.Equal(new Version(2, 0, 1, 0), current.InstalledVersion);
                Assert.Equal("\"" + Path.Combine(_folder, "LanvaVel.exe") + "\"", current.UninstallString);
                Assert.Equal(InstallationStates.IsOlderVersionInstalled, ProductRegistry.GetInstalledVersion(name, "2.1.0.0").InstallationState);

                string error;
                Assert.True(ProductRegistry.UnregisterInstallationWithError(name, out error));
                Assert.Equal(InstallationStates.IsNotInstalled, ProductRegistry.GetInstalledVersion(name, "2.0.1.0").InstallationState);
            }
            finally
            {
                string error;
                ProductRegistry.UnregisterInstallationWithError(name, out error);
            }
        }
    }
}
