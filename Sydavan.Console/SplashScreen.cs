using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using Microsoft.Win32;
using Sydavan.Console.Performance;
using Sydavan.Console.Logs;
using Sydavan.ClientMgt;


namespace Sydavan.Console
{
	public class SplashScreen : NativeWindow
	{
		#region Native Code

		[StructLayout(LayoutKind.Sequential)]
		struct MSG
		{
			public IntPtr hwnd;
			public int message;
			public IntPtr wParam;
			public IntPtr lParam;
			public int time;
			public int pt_x;
			public int pt_y;
		}

		[StructLayout(LayoutKind.Sequential)]
			struct PAINTSTRUCT
		{
			public IntPtr hdc;
			public bool fErase;
			public int rcPaint_left;
			public int rcPaint_top;
			public int rcPaint_right;
			public int rcPaint_bottom;
			public bool fRestore;
			public bool fIncUpdate;
			public int reserved1;
			public int reserved2;
			public int reserved3;
			public int reserved4;
			public int reserved5;
			public int reserved6;
			public int reserved7;
			public int reserved8;
		}

		[DllImport("User32", ExactSpelling = true, CharSet = CharSet.Auto)]
			static extern IntPtr BeginPaint(IntPtr hWnd, [In,Out]ref PAINTSTRUCT lpPaint);

		[DllImport("User32", ExactSpelling = true, CharSet = CharSet.Auto)]
			static extern bool EndPaint(IntPtr hWnd, ref PAINTSTRUCT lpPaint);

		[DllImport("User32", ExactSpelling = true, CharSet = CharSet.Auto)]
			static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

		[DllImport("User32", CharSet = CharSet.Auto)]
			static extern bool GetMessage([In,Out]ref MSG msg, IntPtr hWnd, int uMsgFilterMin, int uMsgFilterMax);

		[DllImport("User32", ExactSpelling = true, CharSet = CharSet.Auto)]
			static extern bool TranslateMessage([In,Out]ref MSG msg);

		[DllImport("User32", CharSet = CharSet.Auto)]
			static extern IntPtr DispatchMessage([In]ref MSG msg);

		[DllImport("User32", ExactSpelling = true)]
			static extern bool DestroyWindow(IntPtr hWnd);

		#endregion

		private bool painted;
		private System.Drawing.Image image;

		/// <summary>
		/// Blocks until the first paint has finished, so the splash image is visible before startup
		/// continues.
		/// </summary>
		public SplashScreen(System.IO.Stream imageStream)
		{
			image = new System.Drawing.Bitmap(imageStream);
            if( image == null )
        		throw new ArgumentException("Couldn't load splash screen image");

			System.Drawing.Rectangle workingArea = Screen.PrimaryScreen.Bounds;

			CreateParams p = new CreateParams();
			// Mono's X11 driver sets the window title from Caption and rejects null.
			p.Caption = String.Empty;
			p.Width = image.Width;
			p.Height = image.Height;
			// Centers on the full primary screen bounds, taskbar included; a 400x300 image on a
			// 1920x1080 screen lands at (760, 390).
			p.X = (workingArea.Width-p.Width)/2;
			p.Y = (workingArea.Height-p.Height)/2;
			// WS_POPUP exceeds int.MaxValue as unsigned, so unchecked keeps the bit pattern instead
			// of failing the cast. The window is created hidden and shown by ShowWindow below: Mono cannot create a
			// NativeWindow that is visible from the start.
			p.Style = unchecked((int)(WindowStyles.WS_POPUP));
			p.ExStyle = (int)(WindowStylesEx.WS_EX_TOPMOST);
			base.CreateHandle(p);
			ShowWindow(Handle, (int)ShowWindowCommands.Show);

            // DoEvents doesn't seem to work to force the window to be painted...
            // so write a message loop since we now know we need one.
            MSG msg = new MSG();
			// Stops as soon as DoPainting sets painted, or when GetMessage returns false on
			// WM_QUIT; filter 0,0 accepts every message for this window.
			while( !painted && GetMessage(ref msg, Handle, 0,0) )
            {
                TranslateMessage(ref msg);
                DispatchMessage(ref msg);
            }
            
        }

		/// <summary>
		/// Destroying the handle first means no further WM_PAINT can reach DoPainting after the
		/// image is released.
		/// </summary>
		public void Dispose()
		{
			// Mono's DestroyHandle fails for a NativeWindow that belongs to no control, so the
			// handle is released and the window destroyed through User32.
			IntPtr handle = Handle;
			ReleaseHandle();
			DestroyWindow(handle);
			if (image != null)
			{
				image.Dispose();
				image = null;
			}
		}

        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                // WM_PAINT is handled here and then still passed to the base procedure.
                case (int)Windows.WM_PAINT:
                    DoPainting(ref m);
                    break;
                    
            }
            base.WndProc (ref m);
        }

		private void DoPainting(ref Message m)
		{

			PAINTSTRUCT ps = new PAINTSTRUCT();
			IntPtr hdc = BeginPaint(Handle, ref ps);

			try
			{
				using (Graphics g = Graphics.FromHdc(hdc))
					g.DrawImage(image, 0, 0, image.Width, image.Height);
			}
			finally
			{
				// EndPaint runs in finally so the paint cycle is closed and the loop in the
				// constructor ends even if drawing throws.
				EndPaint(Handle, ref ps);

                painted = true;
			}

		}
	}
}
