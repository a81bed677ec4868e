using System;
using System.Runtime.InteropServices;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductCommon
{
    /// <summary>
    /// Asks the Windows shell for the type name of a file.
    /// </summary>
    public static class ShellFileExtensionDescription
    {
        /// <summary>
        /// Layout must match the native SHFILEINFO, field for field, or marshalling misreads
        /// szTypeName.
        /// </summary>
        private struct SHFILEINFO
        {
            private IntPtr hIcon;
            private int iIcon;
            private uint dwAttributes;
            /// <summary>
            /// 260 is the fixed MAX_PATH buffer the native struct declares.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            private string szDisplayName;
            /// <summary>
            /// The native type name buffer is fixed at 80 characters.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string szTypeName;
        }

        [DllImport("shell32", EntryPoint = "SHGetFileInfo")]
        private static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, out SHFILEINFO psfi, uint cbFileInfo, uint flags);
        #region from WinNT.h
        private const uint FILE_ATTRIBUTE_READONLY = 0x00000001;
        private const uint FILE_ATTRIBUTE_HIDDEN = 0x00000002;
        private const uint FILE_ATTRIBUTE_SYSTEM = 0x00000004;
        private const uint FILE_ATTRIBUTE_DIRECTORY = 0x00000010;
        private const uint FILE_ATTRIBUTE_ARCHIVE = 0x00000020;
        private const uint FILE_ATTRIBUTE_DEVICE = 0x00000040;
        private const uint FILE_ATTRIBUTE_NORMAL = 0x00000080;
        private const uint FILE_ATTRIBUTE_TEMPORARY = 0x00000100;
        private const uint FILE_ATTRIBUTE_SPARSE_FILE = 0x00000200;
        private const uint FILE_ATTRIBUTE_REPARSE_POINT = 0x00000400;
        private const uint FILE_ATTRIBUTE_COMPRESSED = 0x00000800;
        private const uint FILE_ATTRIBUTE_OFFLINE = 0x00001000;
        private const uint FILE_ATTRIBUTE_NOT_CONTENT_INDEXED = 0x00002000;
        private const uint FILE_ATTRIBUTE_ENCRYPTED = 0x00004000;
        private const uint FILE_ATTRIBUTE_VIRTUAL = 0x00010000;
        #endregion
        #region from ShellApi.h
        /*
        FILE_ATTRIBUTE_READONLY             ReadOnly attribute is set.
        FILE_ATTRIBUTE_HIDDEN               Hidden file.
        FILE_ATTRIBUTE_SYSTEM               System file.
        FILE_ATTRIBUTE_DIRECTORY            The specified name is that of a directory, and the function will append the specified file name to it. If this flag is not specified, but the specified name is that of a directory, the function will fail with GetLastError returning ERROR_FILE_NOT_FOUND.
        FILE_ATTRIBUTE_ARCHIVE              Archived file.
        n/a                                 Device file. Use of this attribute alone results in a return value of ERROR_FILE_NOT_FOUND.
        FILE_ATTRIBUTE_NORMAL               Normal file. Use of this attribute overrides all other attributes and results in a return value of ERROR_FILE_NOT_FOUND.
        n/a                                 Temporary file.
        n/a                                 Sparse file.
        n/a                                 Reparse point.
        n/a                                 Compressed file.
        n/a                                 Offline file.
        n/a                                 Index content.
        n/a                                 Encrypted file.
        */

        private const uint SHGFI_ICON = 0x000000100;     // get icon
        private const uint SHGFI_DISPLAYNAME = 0x000000200;     // get display name
        private const uint SHGFI_TYPENAME = 0x000000400;     // get type name
        private const uint SHGFI_ATTRIBUTES = 0x000000800;     // get attributes
        private const uint SHGFI_ICONLOCATION = 0x000001000;     // get icon location
        private const uint SHGFI_EXETYPE = 0x000002000;     // return exe type
        private const uint SHGFI_SYSICONINDEX = 0x000004000;     // get system icon index
        private const uint SHGFI_LINKOVERLAY = 0x000008000;     // put a link overlay on icon
        private const uint SHGFI_SELECTED = 0x000010000;     // show icon in selected state
        private const uint SHGFI_ATTR_SPECIFIED = 0x000020000;     // get only specified attributes
        private const uint SHGFI_LARGEICON = 0x000000000;     // get large icon
        private const uint SHGFI_SMALLICON = 0x000000001;     // get small icon
        private const uint SHGFI_OPENICON = 0x000000002;     // get open icon
        private const uint SHGFI_SHELLICONSIZE = 0x000000004;     // get shell size icon
        private const uint SHGFI_PIDL = 0x000000008;     // pszPath is a pidl
        private const uint SHGFI_USEFILEATTRIBUTES = 0x000000010;     // use passed dwFileAttribute
        #endregion

        /// <summary>
        /// Returns null when the shell call fails.
        /// </summary>
        public static string GetFileExtensionDescription(string fileName)
        {
            SHFILEINFO shfi;

            // Combine flags with an OR operation, for example
            // SHGFI_LARGEICON | SHGFI_SYSICONINDEX | SHGFI_USEFILEATTRIBUTES

            if (IntPtr.Zero != SHGetFileInfo(fileName, 
                                             FILE_ATTRIBUTE_NORMAL,
                                             out shfi, 
                                             (uint) Marshal.SizeOf(typeof (SHFILEINFO)),
                                             SHGFI_USEFILEATTRIBUTES | SHGFI_TYPENAME))
            {
                // With SHGFI_TYPENAME a nonzero return means success.
                return shfi.szTypeName;
            }

            return null;
        }

    }
}
