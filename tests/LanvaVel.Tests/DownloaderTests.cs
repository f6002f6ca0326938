using System;
using System.Collections.Generic;
using C1.Tools.LanvaVel.Containers;
using Xunit;

namespace LanvaVel.Tests
{
    public class DownloaderTests
    {
        [Fact]
        public void Download_ReturnsTheFileAndReportsProgressUpToItsWholeLength()
        {
            byte[] content = new byte[5000];
            new Random(1).NextBytes(content);
            using (LocalServer server = new LocalServer(new Dictionary<string, byte[]> { { "/file.zip", content } }))
            {
                long received = 0, total = 0;
                byte[] data;
                new Downloader().Download(server.BaseUrl + "file.zip", (soFar, whole, userData) => { received = soFar; total = whole; }, null, out data);

                Assert.Equal(content, data);
                Assert.Equal(content.Length, received);
                Assert.Equal(content.Length, total);
            }
        }

        [Fact]
        public void Download_OfAMissingFile_ReturnsNoData()
        {
            using (LocalServer server = new LocalServer(new Dictionary<string, byte[]>()))
            {
                byte[] data;
                new Downloader().Download(server.BaseUrl + "missing.zip", null, null, out data);

                Assert.Null(data);
            }
        }
    }
}
