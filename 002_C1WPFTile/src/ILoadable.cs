namespace C1.WPF.Tile
{
    /// <summary>
    /// Supports method to check the object item been loaded successfully
    /// </summary>
    public interface ILoadable
    {
        /// <summary>
        /// Indicates tile is loaded
        /// </summary>
        bool IsLoaded { get; }

        /// <summary>
        /// Determine that object whether been loaded successfully
        /// </summary>
        /// <returns>Flag indicates that object has been loaded</returns>
        bool Load();
    }
}
