using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Threading;
using C1.Tools.LanvaVel.Containers;
using Xunit;

namespace LanvaVel.Tests
{
    public class InstallationTests : IDisposable
    {
        readonly string _root = Path.Combine(Path.GetTempPath(), "LanvaVelTests", Guid.NewGuid().ToString());
        readonly string _downloads;

        public InstallationTests()
        {
            _downloads = Path.Combine(_root, "downloads");
            Directory.CreateDirectory(_downloads);
            // DirectoryManager.ResolvePath answers this base name with the folder the environment names.
            Environment.SetEnvironmentVariable(ResourceStringTable.LookupString(24735), _root);
            Environment.SetEnvironmentVariable(ResourceStringTable.LookupString(25336), _root);
        }

        public void Dispose()
        {
            if (Directory.Exists(_root))
                Directory.Delete(_root, true);
        }

        static byte[] Zip(string entryName, string content)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                using (ZipArchive zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
                using (StreamWriter writer = new StreamWriter(zip.CreateEntry(entryName).Open()))
                    writer.Write(content);
                return stream.ToArray();
            }
        }

        InstallationDirectory NewDirectory(LocalServer server, params string[] names)
        {
            InstallationDirectory directory = new InstallationDirectory() { Base = ResourceStringTable.LookupString(24975), Path = "product", Files = new List<DepositedFile>(), Extracts = new List<string>(names) };
            foreach (string name in names)
                directory.Files.Add(new DepositedFile() { Url = server.BaseUrl + name, ExtractVal = name, Tags = name.StartsWith("net6") ? new List<string> { "net6" } : null });
            return directory;
        }

        [Fact]
        public void InstallationDirectory_DownloadsTheChosenFiles_AndExtractsThemIntoTheCreatedFolder()
        {
            Dictionary<string, byte[]> files = new Dictionary<string, byte[]> { { "/core.zip", Zip("bin/a.dll", "a") }, { "/net6.zip", Zip("net6/b.dll", "b") } };
            using (LocalServer server = new LocalServer(files))
            {
                InstallationDirectory directory = NewDirectory(server, "core.zip", "net6.zip");
                List<int> percents = new List<int>();
                int extracted = 0;
                directory.StateProgressed += (sender, e) => extracted++;
                List<string> tags = new List<string> { "net48" };

                directory.DownloadFiles(arg => percents.Add(arg.Percent), _downloads, tags);
                Assert.Equal(1, server.Requests);
                Assert.Equal(100, percents[percents.Count - 1]);

                Assert.True(directory.CreateDirectory());
                Assert.True(directory.ExtractAssemblies(null, _downloads, tags));
                Assert.Equal("a", File.ReadAllText(Path.Combine(_root, "product", "bin", "a.dll")));
                Assert.False(Directory.Exists(Path.Combine(_root, "product", "net6")));
                Assert.Equal(1, extracted);
            }
        }

        [Fact]
        public void InstallationDirectory_ReportsAMissingFile_AndABrokenArchive()
        {
            using (LocalServer server = new LocalServer(new Dictionary<string, byte[]>()))
            {
                InstallationDirectory directory = NewDirectory(server, "core.zip");
                List<DownloadedDataArg> completed = new List<DownloadedDataArg>();
                directory.DownloadCompleted += (sender, e) => completed.Add((DownloadedDataArg)e);

                directory.DownloadFiles(arg => { }, _downloads, null);
                Assert.True(completed[0].IsFailed);

                File.WriteAllText(Path.Combine(_downloads, "core.zip"), "not an archive");
                Assert.True(directory.CreateDirectory());
                Assert.False(directory.ExtractAssemblies(null, _downloads, null));
            }
        }

        [Fact]
        public void DepositedFile_ReusesAFileAlreadyDownloaded()
        {
            using (LocalServer server = new LocalServer(new Dictionary<string, byte[]>()))
            {
                File.WriteAllText(Path.Combine(_downloads, "core.zip"), "kept");
                DepositedFile file = new DepositedFile() { Url = server.BaseUrl + "core.zip", ExtractVal = "core.zip" };
                DownloadedDataArg completed = null;
                file.DownloadCompleted += (sender, e) => completed = (DownloadedDataArg)e;

                file.DownloadFile(arg => { }, _downloads);

                Assert.False(completed.IsFailed);
                Assert.Equal(0, server.Requests);
                Assert.Equal("kept", File.ReadAllText(Path.Combine(_downloads, "core.zip")));
            }
        }

        [Fact]
        public void DepositedFile_DownloadsAgainAfterAStop()
        {
            using (LocalServer server = new LocalServer(new Dictionary<string, byte[]> { { "/core.zip", Zip("bin/a.dll", "a") } }))
            {
                DepositedFile file = new DepositedFile() { Url = server.BaseUrl + "core.zip", ExtractVal = "core.zip" };
                List<DownloadedDataArg> completed = new List<DownloadedDataArg>();
                file.DownloadCompleted += (sender, e) => completed.Add((DownloadedDataArg)e);

                file.StopDownload();
                file.DownloadFile(arg => { }, _downloads);

                Assert.Equal(new[] { true, false }, completed.ConvertAll(arg => arg.Cancelled));
                Assert.False(completed[1].IsFailed);
                Assert.True(File.Exists(Path.Combine(_downloads, "core.zip")));
            }
        }

        [Fact]
        public void EditionVersion_InstallsThenRemovesTheVersion()
        {
            string entry = "LanvaVel test edition " + Guid.NewGuid();
            using (LocalServer server = new LocalServer(new Dictionary<string, byte[]> { { "/core.zip", Zip("bin/a.dll", "a") } }))
            {
                EditionVersion version = new EditionVersion() { Version = "1.2.3.4", ControlPanelEntry = entry, Directories = new List<InstallationDirectory> { NewDirectory(server, "core.zip") } };
                OperationArg result = null;
                AutoResetEvent done = new AutoResetEvent(false);
                version.OperationCompleted += (sender, e) => { result = (OperationArg)e; done.Set(); };
                try
                {
                    version.PerformAction(arg => { }, message => { }, _downloads, null, null, false, null, null, null, null, false);
                    Assert.True(done.WaitOne(30000));
                    Assert.True(result.Succeeded, string.Join("; ", result.LogEntry.SubLogs.ConvertAll(log => log.LogText + ": " + log.Result)));
                    Assert.Equal((int)ActivityType.Install, result.CurrentActivity.Type);
                    Assert.True(File.Exists(Path.Combine(_root, "product", "bin", "a.dll")));
                    Assert.False(Directory.Exists(_downloads));
                    EditionInstallationStatus installed = ProductRegistry.GetInstalledVersion(entry, "1.2.3.4");
                    Assert.Equal(InstallationStates.IsInstalled, installed.InstallationState);
                    Assert.DoesNotContain(ProductRegistry.UninstallArgument, installed.UninstallString);

                    version.PerformAction(arg => { }, message => { }, _downloads, null, null, true, null, null, null, null, false);
                    Assert.True(done.WaitOne(30000));
                    Assert.True(result.Succeeded);
                    Assert.Equal((int)ActivityType.Uninstall, result.CurrentActivity.Type);
                    Assert.False(Directory.Exists(Path.Combine(_root, "product")));
                    Assert.Equal(InstallationStates.IsNotInstalled, ProductRegistry.GetInstalledVersion(entry, "1.2.3.4").InstallationState);
                }
                finally
                {
                    string error;
                    ProductRegistry.UnregisterInstallationWithError(entry, out error);
                }
            }
        }
    }
}
