using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace C1.Tools.LanvaVel.Containers
{
    /// <summary>
    /// One target folder of a version, Path below the folder that DirectoryManager.ResolvePath
    /// gives for Base: the files it downloads and the archives of those files it extracts there.
    /// A file without tags belongs to every choice of frameworks.
    /// </summary>
    public class InstallationDirectory
    {
        #region Events
        /// <summary>
        /// Raised with each file's DownloadedDataArg.
        /// </summary>
        public event EventHandler DownloadCompleted;
        /// <summary>
        /// Raised once per archive extracted.
        /// </summary>
        public event EventHandler ExtractionCompleted;
        /// <summary>
        /// Raised with a LogArg for each download, folder and archive.
        /// </summary>
        public event EventHandler LogGenerated;
        public event EventHandler StateProgressed;
        #endregion

        #region Properties
        public string Base { get => _base; set => _base = value; }
        public string Path { get => _path; set => _path = value; }
        public List<DepositedFile> Files { get => _files; set => _files = value; }
        /// <summary>
        /// File names, as the files are stored in the download folder (their ExtractVal), of the
        /// zip archives to extract into the folder.
        /// </summary>
        public List<string> Extracts { get => _extracts; set => _extracts = value; }
        #endregion
        #region Fields
        string _base;
        string _path;
        List<DepositedFile> _files;
        List<string> _extracts;
        DepositedFile _current;
        bool _aborted;
        bool _failed;
        #endregion

        #region Methods
        /// <summary>
        /// Downloads, one after another, the files that belong to the given tags (null: all) into
        /// downloadPath; stops after a file that failed or was stopped.
        /// </summary>
        internal void DownloadFiles(Action<DownloadFileArg> action, string downloadPath, List<string> tags)
        {
            _aborted = _failed = false;
            foreach (DepositedFile file in (Files ?? new List<DepositedFile>()).Where(file => Belongs(file, tags)))
            {
                if (_aborted || _failed)
                    return;
                _current = file;
                file.DownloadCompleted += File_DownloadCompleted;
                file.LogGenerated += File_LogGenerated;
                try
                {
                    file.DownloadFile(action, downloadPath);
                }
                finally
                {
                    file.DownloadCompleted -= File_DownloadCompleted;
                    file.LogGenerated -= File_LogGenerated;
                    _current = null;
                }
            }
        }

        /// <summary>
        /// Stops the file being downloaded, and the files after it.
        /// </summary>
        internal void Abort()
        {
            _aborted = true;
            _current?.StopDownload();
        }

        /// <summary>
        /// Creates the folder; false when its base does not resolve to a full path or it cannot be
        /// created.
        /// </summary>
        internal bool CreateDirectory()
        {
            Log log = new Log() { LogText = "Create the folder " + Base + " " + Path, StartTime = DateTime.Now };
            bool created = false;
            try
            {
                created = !string.IsNullOrEmpty(DirectoryManager.EnsureDirectories(new[] { DirectoryManager.ResolvePath(Base ?? string.Empty), Path ?? string.Empty }));
                CompleteLog(log, created, string.Empty);
            }
            catch (Exception ex)
            {
                CompleteLog(log, false, ex.Message);
            }
            return created;
        }

        /// <summary>
        /// Extracts each archive of Extracts from downloadPath into the folder, overwriting what is
        /// there; an archive of a file that the tags left out is skipped. False at the first
        /// archive that is missing or broken.
        /// </summary>
        internal bool ExtractAssemblies(Action<DownloadFileArg> action, string downloadPath, List<string> tags)
        {
            if (Extracts == null)
                return true;
            string target = System.IO.Path.Combine(DirectoryManager.ResolvePath(Base ?? string.Empty), Path ?? string.Empty);
            foreach (string name in Extracts)
            {
                DepositedFile file = Files?.FirstOrDefault(a => a.ExtractVal == name);
                if (file != null && !Belongs(file, tags))
                    continue;
                string archive = System.IO.Path.Combine(downloadPath, name);
                Log log = new Log() { LogText = "Extract " + archive + " into " + target, StartTime = DateTime.Now };
                try
                {
                    using (ZipArchive zip = ZipFile.OpenRead(archive))
                    {
                        int done = 0;
                        foreach (ZipArchiveEntry entry in zip.Entries)
                        {
                            string destination = System.IO.Path.Combine(target, entry.FullName);
                            if (string.IsNullOrEmpty(entry.Name))
                            {
                                Directory.CreateDirectory(destination);
                            }
                            else
                            {
                                Directory.CreateDirectory(System.IO.Path.GetDirectoryName(destination));
                                entry.ExtractToFile(destination, true);
                            }
                            done++;
                            action?.Invoke(new DownloadFileArg() { Percent = done * 100 / zip.Entries.Count, FilePath = archive });
                        }
                    }
                    CompleteLog(log, true, string.Empty);
                }
                catch (Exception ex)
                {
                    CompleteLog(log, false, ex.Message);
                    return false;
                }
                StateProgressed?.Invoke(this, EventArgs.Empty);
                ExtractionCompleted?.Invoke(this, EventArgs.Empty);
            }
            return true;
        }

        /// <summary>
        /// Tells the shell that files it shows have changed.
        /// </summary>
        internal void NotifyAssemblyChange()
        {
            try { ShellNotifier.NotifyAssociationChanged(); } catch { }
        }

        private static bool Belongs(DepositedFile file, List<string> tags)
        {
            return tags == null || file.Tags == null || file.Tags.Count == 0 || file.Tags.Intersect(tags).Any();
        }

        private void File_DownloadCompleted(object sender, EventArgs e)
        {
            DownloadedDataArg data = (DownloadedDataArg)e;
            _failed = data.IsFailed || data.Cancelled;
            DownloadCompleted?.Invoke(this, e);
        }

        private void File_LogGenerated(object sender, EventArgs e)
        {
            LogGenerated?.Invoke(this, e);
        }

        private void CompleteLog(Log log, bool result, string error)
        {
            log.Complete(result, error);
            LogGenerated?.Invoke(this, new LogArg() { Log = log });
        }
        #endregion
    }
}
