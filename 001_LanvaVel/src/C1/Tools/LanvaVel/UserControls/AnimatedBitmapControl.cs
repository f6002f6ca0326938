using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace C1.Tools.LanvaVel.UserControls
{
    /// <summary>
    /// Shows the frames of a GDI+ bitmap (an animated GIF) one after another; a bitmap of one
    /// frame is shown still.
    /// </summary>
    public class AnimatedBitmapControl : System.Windows.Controls.Image
    {
        public Bitmap AnimatedBitmap
        {
            get { return _animatedBitmap; }
            set
            {
                if (_animatedBitmap != null)
                    ImageAnimator.StopAnimate(_animatedBitmap, OnFrameChanged);
                _animatedBitmap = value;
                ShowFrame();
                if (_animatedBitmap != null && ImageAnimator.CanAnimate(_animatedBitmap))
                    ImageAnimator.Animate(_animatedBitmap, OnFrameChanged);
            }
        }

        /// <summary>
        /// The animator calls back on its own thread, so the frame is drawn on the UI thread.
        /// </summary>
        private void OnFrameChanged(object sender, EventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(ShowFrame));
        }

        private void ShowFrame()
        {
            if (_animatedBitmap == null)
            {
                Source = null;
                return;
            }
            ImageAnimator.UpdateFrames(_animatedBitmap);
            IntPtr hBitmap = _animatedBitmap.GetHbitmap();
            try
            {
                Source = Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            }
            finally
            {
                DeleteObject(hBitmap);
            }
        }

        [DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        private Bitmap _animatedBitmap;
    }
}
