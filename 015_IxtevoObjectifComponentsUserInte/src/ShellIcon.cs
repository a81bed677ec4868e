/*
 * Turns a file extension into a Bitmap of the icon the Windows shell uses for it, through shell32,
 * comctl32 and user32 calls. GetShellIcon always passes ShgfiUseFileAttributes, so the name is
 * treated as a normal file and is not looked up on disk. For the small and large kinds it takes
 * the icon handle straight from SHGetFileInfo. For the bigger kinds it takes an index instead, and
 * ImageList_GetIcon draws the handle from a system image list. Either way the handle is copied
 * into a managed Bitmap and then destroyed, so the caller owns only the Bitmap.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControlsCommon
{
	/// <summary>
	/// The icon the Windows shell shows for a file extension (the file need not exist).
	/// </summary>
	public static class ShellIcon
	{
		private const uint FileAttributeNormal = 0x80;
		private const uint ShgfiIcon = 0x100;
		private const uint ShgfiLargeIcon = 0x0;
		private const uint ShgfiSmallIcon = 0x1;
		private const uint ShgfiSysIconIndex = 0x4000;
		private const uint ShgfiUseFileAttributes = 0x10;
		private const int ShilExtraLarge = 0x2;
		private const int ShilJumbo = 0x4;
		private const int IldTransparent = 0x1;
		/// <summary>
		/// Passed by ref to SHGetImageList, and C# only allows a readonly static field to be passed
		/// by ref inside a static constructor, so this field cannot be readonly.
		/// </summary>
		private static Guid _imageListInterfaceId = new Guid("46EB5926-582E-4017-9FDF-E8998DAA0950");

		/// <summary>
		/// Returns the icon of the extension (e.g. ".pdf") in the given size, or null if the shell
		/// has none.
		/// </summary>
		public static Bitmap GetShellIcon(string fileExtension, ShellIconKind shellIconKind)
		{
			var fileInfo = new ShFileInfo();
			IntPtr iconHandle;
			// Only Small and Large use the handle from SHGetFileInfo; every other kind takes the
			// image-list branch.
			if (shellIconKind == ShellIconKind.Small || shellIconKind == ShellIconKind.Large)
			{
				var sizeFlag = shellIconKind == ShellIconKind.Small ? ShgfiSmallIcon : ShgfiLargeIcon;
				// The result of the call is ignored; if no icon was produced, hIcon stays zero
				// from the fresh struct and the check below returns null.
				SHGetFileInfo(fileExtension, FileAttributeNormal, ref fileInfo, (uint)Marshal.SizeOf(fileInfo), ShgfiIcon | ShgfiUseFileAttributes | sizeFlag);
				iconHandle = fileInfo.hIcon;
			}
			else
			{
				// The larger sizes come from the system image lists, by the extension's index.
				SHGetFileInfo(fileExtension, FileAttributeNormal, ref fileInfo, (uint)Marshal.SizeOf(fileInfo), ShgfiSysIconIndex | ShgfiUseFileAttributes);
				IntPtr imageList;
				// Jumbo selects ShilJumbo and any other kind reaching here selects ShilExtraLarge;
				// a nonzero result means no image list, so null is returned.
				if (SHGetImageList(shellIconKind == ShellIconKind.Jumbo ? ShilJumbo : ShilExtraLarge, ref _imageListInterfaceId, out imageList) != 0)
				{
					return null;
				}
				iconHandle = ImageList_GetIcon(imageList, fileInfo.iIcon, IldTransparent);
			}

			// A zero handle means there is nothing to draw and nothing to destroy.
			if (iconHandle == IntPtr.Zero)
			{
				return null;
			}

			try
			{
				// Icon.FromHandle does not take ownership of the handle, and ToBitmap copies the
				// pixels, so the Bitmap outlives both the Icon and the handle.
				using (var icon = Icon.FromHandle(iconHandle))
				{
					return icon.ToBitmap();
				}
			}
			finally
			{
				// Frees the handle after the copy, even if ToBitmap throws.
				DestroyIcon(iconHandle);
			}
		}

		/// <summary>
		/// Sequential Unicode layout with fixed-length string buffers; Marshal.SizeOf of this
		/// struct is what the call receives as cbFileInfo.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		private struct ShFileInfo
		{
			public IntPtr hIcon;
			public int iIcon;
			public uint dwAttributes;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
			public string szDisplayName;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
			public string szTypeName;
		}

		[DllImport("shell32.dll", CharSet = CharSet.Unicode)]
		private static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref ShFileInfo psfi, uint cbFileInfo, uint uFlags);

		/// <summary>
		/// Bound by ordinal rather than by exported name.
		/// </summary>
		[DllImport("shell32.dll", EntryPoint = "#727")]
		private static extern int SHGetImageList(int iImageList, ref Guid riid, out IntPtr ppv);

		[DllImport("comctl32.dll")]
		private static extern IntPtr ImageList_GetIcon(IntPtr himl, int i, int flags);

		[DllImport("user32.dll")]
		private static extern bool DestroyIcon(IntPtr hIcon);
	}
}
