/*
 * Tells the Windows shell that file associations have changed by calling `SHChangeNotify` with no
 * item pointers. `SHCNF_FLUSH` makes the call wait until the shell has processed the event.
 */
using C1.Tools.LanvaVel.Properties;
using System;

internal class ShellNotifier
{
    #region REGION : EXTERN_METHODS

    private const int SHCNE_ASSOCCHANGED = 0x08000000;
    private const int SHCNF_FLUSH = 0x1000;

    [System.Runtime.InteropServices.DllImport("Shell32.dll", EntryPoint = "SHChangeNotify")]
    private static extern int NotifyShellIcon(int wEventId, int uFlags, IntPtr dwItem1, IntPtr dwItem2);

    internal static void NotifyAssociationChanged()
    {
        NotifyShellIcon(SHCNE_ASSOCCHANGED, SHCNF_FLUSH, IntPtr.Zero, IntPtr.Zero);
    }

    #endregion
}
