// Stand-in for the program's bundled resources, which are not part of this source: the archives,
// helper programs and assembly the program writes out or loads are empty here, and the icon and
// the hourglass animation are blank placeholders. Nothing that runs a bundled helper is faked: it
// fails as it would without the file.
using System.Drawing;

namespace C1.Tools.LanvaVel.Properties
{
    /// <summary>
    /// The program's bundled files and images.
    /// </summary>
    internal class Resources
    {
        internal static byte[] ResourceBytes2 { get { return new byte[0]; } }
        internal static byte[] ResourceBytes3 { get { return new byte[0]; } }
        internal static byte[] ResourceBytes4 { get { return new byte[0]; } }
        internal static byte[] ResourceBytes5 { get { return new byte[0]; } }
        internal static byte[] ResourceBytes6 { get { return new byte[0]; } }
        internal static byte[] ResourceBytes7 { get { return new byte[0]; } }
        internal static byte[] ResourceBytes12 { get { return new byte[0]; } }
        internal static byte[] ResourceBytes14 { get { return new byte[0]; } }
        internal static byte[] ResourceBytes15 { get { return new byte[0]; } }
        internal static byte[] ResourceBytes18 { get { return new byte[0]; } }
        internal static byte[] ResourceBytes21 { get { return new byte[0]; } }
        internal static byte[] ResourceBytes22 { get { return new byte[0]; } }

        /// <summary>
        /// The program's icon: blank.
        /// </summary>
        internal static Icon ResourceIcon2 { get { return Icon.FromHandle(new Bitmap(32, 32).GetHicon()); } }

        /// <summary>
        /// The hourglass animation: one blank frame.
        /// </summary>
        internal static Bitmap ResourceBitmap1 { get { return new Bitmap(32, 32); } }
    }
}
