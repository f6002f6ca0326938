namespace C1.Tools.LanvaVel.Containers
{
    /// <summary>
    /// Whether an edition is on the machine, and in which version.
    /// </summary>
    public enum InstallationStates
    {
        IsNotInstalled,
        IsInstalled,
        IsOlderVersionInstalled
    }
}
