namespace C1.Tools.LanvaVel.Containers
{
    /// <summary>
    /// Kinds of Activity; the values are the codes that ActivityActionTextConvertor shows.
    /// </summary>
    public enum ActivityType
    {
        Install = 3,
        Repair = 5,
        Uninstall = 6,
        Activate = 7
    }
}
