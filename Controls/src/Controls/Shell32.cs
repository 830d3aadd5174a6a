/*
 * Declares the Win32 shell functions, flags and SHFILEINFO structure needed to fetch file and
 * folder icons. Flags are combined with bitwise OR, for example SHGFI_ICON | SHGFI_SMALLICON.
 */
using System;
using System.Runtime.InteropServices;

namespace Velvotra.Controls
{
	/// <summary>
	/// Imports of the shell32 functions used by IconReader.
	/// </summary>
	public class Shell32
	{
		public const int SHGFI_ICON = 0x100;
		public const int SHGFI_LARGEICON = 0x0;
		public const int SHGFI_SMALLICON = 0x1;
		public const int SHGFI_OPENICON = 0x2;
		public const int SHGFI_USEFILEATTRIBUTES = 0x10;
		public const int SHGFI_LINKOVERLAY = 0x8000;

		public const int FILE_ATTRIBUTE_DIRECTORY = 0x10;
		public const int FILE_ATTRIBUTE_NORMAL = 0x80;

		/// <summary>
		/// Sequential layout with fixed 260- and 80-character buffers matches the native structure;
		/// CharSet.Auto must agree with the imported functions so both use the same character
		/// width.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
		public struct SHFILEINFO
		{
			public IntPtr hIcon;
			public int iIcon;
			public uint dwAttributes;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
			public string szDisplayName;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
			public string szTypeName;
		}

		[DllImport("Shell32.dll", CharSet = CharSet.Auto)]
		public static extern IntPtr SHGetFileInfo(string pszPath, int dwFileAttributes, ref SHFILEINFO psfi, int cbFileInfo, int uFlags);

		[DllImport("Shell32.dll", CharSet = CharSet.Auto)]
		public static extern IntPtr ExtractIcon(IntPtr hInst, string lpszExeFileName, int nIconIndex);
	}
}
