using System;
using System.IO;
using System.Linq;
using C1.Tools.LanvaVel.Containers;
using Xunit;

namespace LanvaVel.Tests
{
    public class DirectoryTests : IDisposable
    {
        readonly string _root = Path.Combine(Path.GetTempPath(), "LanvaVelTests", Guid.NewGuid().ToString());

        public DirectoryTests()
        {
            Directory.CreateDirectory(_root);
        }

        public void Dispose()
        {
            if (Directory.Exists(_root))
                Directory.Delete(_root, true);
        }

        [Fact]
        public void LongPathDirectoryOperator_MovesAndDeletesADeepTree()
        {
            string source = Path.Combine(_root, "source");
            string deepest = Path.Combine(new[] { source }.Concat(Enumerable.Repeat("folder_of_a_long_name", 15)).ToArray());
            Directory.CreateDirectory(deepest);
            File.WriteAllText(Path.Combine(deepest, "file.txt"), "content");
            string destination = Path.Combine(_root, "destination");

            Assert.True(LongPathDirectoryOperator.MoveDirectory(source, destination));
            Assert.False(Directory.Exists(source));
            Assert.Equal("content", File.ReadAllText(deepest.Replace(source, destination) + Path.DirectorySeparatorChar + "file.txt"));

            Assert.True(LongPathDirectoryOperator.DeleteDirectory(destination));
            Assert.False(Directory.Exists(destination));
            Assert.False(LongPathDirectoryOperator.MoveDirectory(source, destination));
        }

        [Fact]
        public void DirectoryManager_BacksUpRestoresAndRemovesTheBackUp()
        {
            // ResolvePath answers this base name with the folder named by the environment.
            Environment.SetEnvironmentVariable(ResourceStringTable.LookupString(24735), _root);
            Environment.SetEnvironmentVariable(ResourceStringTable.LookupString(25336), _root);
            BackUpDirectory backUp = new BackUpDirectory() { Base = ResourceStringTable.LookupString(24975), Value = "product", BackedupValue = "product.backup" };
            string product = Path.Combine(_root, "product"), backUpFolder = Path.Combine(_root, "product.backup");
            Directory.CreateDirectory(product);
            File.WriteAllText(Path.Combine(product, "file.txt"), "content");

            Assert.True(DirectoryManager.BackUpDirectory(backUp, false));
            Assert.False(Directory.Exists(product));
            Assert.True(File.Exists(Path.Combine(backUpFolder, "file.txt")));

            // The revert: nothing new to remove, then the backup goes back in place.
            Assert.True(DirectoryManager.RemoveBackUp(backUp, true));
            Assert.True(DirectoryManager.BackUpDirectory(backUp, true));
            Assert.True(File.Exists(Path.Combine(product, "file.txt")));
            Assert.False(Directory.Exists(backUpFolder));

            Assert.True(DirectoryManager.BackUpDirectory(backUp, false));
            Assert.True(DirectoryManager.RemoveBackUp(backUp, false));
            Assert.False(Directory.Exists(backUpFolder));
            Assert.False(Directory.Exists(product));
        }
    }
}
