namespace C1.Tools.LanvaVel.Containers
{
    /// <summary>
    /// Provides data structure for directories that need to be backed up and excluded.
    /// </summary>
    public class BackUpDirectory
    {
        /// <summary>
        ///  The target path.
        /// </summary>
        private string _targetDirectory;

        /// <summary>
        /// Gets or sets the base directory.
        /// </summary>
        public string Base
        {
            // Directory that Value and BackedupValue are relative to, going by how these are
            // named.
            get { return _targetDirectory; }
            set { _targetDirectory = value; }
        }

        /// <summary>
        ///  The value that needs to be excluded.
        /// </summary>
        private string _value;

        /// <summary>
        /// Gets or sets the backup directory.
        /// </summary>
        public string Value
        {
            // Entry under Base to back up and leave out of the main operation.
            get { return _value; }
            set { _value = value; }
        }

        /// <summary>
        ///  The value that has been backed up.
        /// </summary>
        private string _backUpValue;

        /// <summary>
        /// Gets or sets the file name in the backup directory.
        /// </summary>
        public string BackedupValue
        {
            // Name given to the entry in the backup directory, kept so it can be copied back
            // later.
            get { return _backUpValue; }
            set { _backUpValue = value; }
        }        
    }
}
