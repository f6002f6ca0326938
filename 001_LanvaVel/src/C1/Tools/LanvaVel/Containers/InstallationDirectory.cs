using System;
using System.Collections.Generic;

namespace C1.Tools.LanvaVel.Containers
{
    /// <summary>
    /// One target folder of a version: the files it downloads and the archives it extracts there.
    /// </summary>
    public class InstallationDirectory
    {
        public event EventHandler DownloadCompleted;
        public event EventHandler ExtractionCompleted;
        public event EventHandler LogGenerated;
        public event EventHandler StateProgressed;

        public List<string> Extracts { get => _extracts; set => _extracts = value; }

        List<string> _extracts;

        internal void Abort()
        {
            throw new NotImplementedException();
        }

        internal void DownloadFiles(Action<DownloadFileArg> action, string downloadPath, List<string> tags)
        {
            throw new NotImplementedException();
        }

        internal bool CreateDirectory()
        {
            throw new NotImplementedException();
        }

        internal bool ExtractAssemblies(Action<DownloadFileArg> action, string downloadPath, List<string> tags)
        {
            throw new NotImplementedException();
        }

        internal void NotifyAssemblyChange()
        {
            throw new NotImplementedException();
        }
    }
}
