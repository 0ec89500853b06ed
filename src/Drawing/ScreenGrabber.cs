using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Peltaro.Drawing
{
	/// <summary>
	/// Captures an area of the screen into an image.
	/// </summary>
	class ScreenGrabber
	{
		[DllImport("gdi32.dll")]
		private static extern bool BitBlt(IntPtr hdcDest,
			int nXDest,int nYDest,int nWidth,int nHeight,
			IntPtr hdcSrc,int nXSrc,int nYSrc,
			int dwRop);
		/// <summary>
		/// Raster operation code that copies the source pixels unchanged.
		/// </summary>
		private const int SRCCOPY = 13369376;
		
		/// <summary>
		/// The caller owns and must dispose the returned image; the rectangle is in screen
		/// coordinates and must have positive size.
		/// </summary>
		public static Image CaptureScreen(Rectangle screenRect)
		{
			//	create a display Graphics object for the full screen
			Graphics dispGraphics = Graphics.FromHwnd(IntPtr.Zero);
			
			//	create a new Bitmap object the size of the screen
			Image scrImg = new Bitmap(screenRect.Width, screenRect.Height, dispGraphics);
			
			//	create a Grphics object from the Bitmap object
			Graphics scrGraphics = Graphics.FromImage(scrImg);
			
			//	get handles to the device context
			IntPtr dispDC = dispGraphics.GetHdc();
			IntPtr scrDC = scrGraphics.GetHdc();
			
			//	BitBlt from screen to bitmap
			BitBlt(scrDC, 0, 0,
				screenRect.Width, screenRect.Height, 
				dispDC,
				screenRect.X, screenRect.Y,
				SRCCOPY);
			
			//	release device contexts
			dispGraphics.ReleaseHdc(dispDC);
			scrGraphics.ReleaseHdc(scrDC);
			
			dispGraphics.Dispose();
			scrGraphics.Dispose();
			
			return scrImg;
		}
	}
}
