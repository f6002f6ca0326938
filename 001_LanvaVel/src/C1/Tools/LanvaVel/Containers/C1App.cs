namespace C1.Tools.LanvaVel.Containers
{
    /// <summary>
    /// An application listed in the catalogue's Apps.
    /// </summary>
    public class C1App
    {
    }
}
