namespace C1.Tools.LanvaVel.Containers
{
    /// <summary>
    /// A file of an edition that is to be backed up.
    /// </summary>
    public class BackupFile
    {
    }
}
