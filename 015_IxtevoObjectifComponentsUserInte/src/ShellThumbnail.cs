using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControlsCommon
{
	/// <summary>
	/// The thumbnail the Windows shell shows for a file (its preview, or its icon where the file
	/// type has no preview).
	/// </summary>
	public static class ShellThumbnail
	{
		private static Guid _shellItemImageFactoryId = new Guid("bcc18b79-ba16-442f-80c4-8a59c30c463b");

		/// <summary>
		/// Returns the thumbnail of the file at the path; throws if the shell cannot give one.
		/// </summary>
		public static Bitmap GetShellThumbnail(string filePath, ShellThumbnailKind shellThumbnailKind)
		{
			int size;
			switch (shellThumbnailKind)
			{
				case ShellThumbnailKind.Large:
					size = 128;
					break;
				case ShellThumbnailKind.Jumbo:
					size = 256;
					break;
				default:
					size = 48;
					break;
			}

			IShellItemImageFactory imageFactory;
			Marshal.ThrowExceptionForHR(SHCreateItemFromParsingName(filePath, IntPtr.Zero, ref _shellItemImageFactoryId, out imageFactory));
			try
			{
				IntPtr bitmapHandle;
				Marshal.ThrowExceptionForHR(imageFactory.GetImage(new NativeSize { Width = size, Height = size }, 0, out bitmapHandle));
				try
				{
					return Image.FromHbitmap(bitmapHandle);
				}
				finally
				{
					DeleteObject(bitmapHandle);
				}
			}
			finally
			{
				Marshal.ReleaseComObject(imageFactory);
			}
		}

		[StructLayout(LayoutKind.Sequential)]
		private struct NativeSize
		{
			public int Width;
			public int Height;
		}

		[ComImport]
		[Guid("bcc18b79-ba16-442f-80c4-8a59c30c463b")]
		[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		private interface IShellItemImageFactory
		{
			[PreserveSig]
			int GetImage(NativeSize size, int flags, out IntPtr phbm);
		}

		[DllImport("shell32.dll", CharSet = CharSet.Unicode)]
		private static extern int SHCreateItemFromParsingName(string pszPath, IntPtr pbc, ref Guid riid, out IShellItemImageFactory ppv);

		[DllImport("gdi32.dll")]
		private static extern bool DeleteObject(IntPtr hObject);
	}
}
