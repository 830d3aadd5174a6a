using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace Velvotra.Controls
{
	/// <summary>
	/// Class for getting the small and large icons from files, folders etc..
	/// </summary>
	public class IconReader
	{
		#region Public enum
		/// <summary>
		/// Size of the icon that needs to be read.
		/// </summary>
		public enum IconSize
		{
			/// <summary>
			/// 32x32 icon.
			/// </summary>
			Large = 0,
			
			/// <summary>
			/// 16x16 icon.
			/// </summary>
			Small = 1
		}

		/// <summary>
		/// Wether the icon needs to be in the open or closed state.
		/// </summary>
		public enum FolderType
		{
			Open = 0,
			Closed = 1
		}
		#endregion

		/// <summary>
		/// Read an icon from an file.
		/// </summary>
		/// <param name="name">The path to the file that the icon needs to be read from.</param>
		/// <param name="size">Large or small.</param>
		/// <param name="linkOverlay">Whether the link icon must be placed over the initial icon.</param>
		/// <returns>System.Drawing.Icon</returns>
		public static Icon GetFileIcon(string name,IconSize size, bool linkOverlay)
		{
			return GetFileIcon(name,size,linkOverlay,0);
		}

		/// <summary>
		/// Read an icon from an file with a specified index.
		/// </summary>
		/// <param name="name">The path to the file that the icon needs to be read from.</param>
		/// <param name="size">Large or small.</param>
		/// <param name="linkOverlay">Whether the link icon must be placed over the initial icon.</param>
		/// <param name="index">The index of the icon.</param>
		/// <returns>System.Drawing.Icon</returns>
		private static Icon GetFileIcon(string name, IconSize size, bool linkOverlay, int index)
		{
			Shell32.SHFILEINFO shfi = new Shell32.SHFILEINFO();
			
			// SHGFI_USEFILEATTRIBUTES makes the shell use the passed attributes and the name's
			// extension instead of opening the file, so the file need not exist.
			int flags = Shell32.SHGFI_ICON | Shell32.SHGFI_USEFILEATTRIBUTES;

			// Flags are combined with +, which equals a bitwise OR only while each flag is added
			// at most once, as it is here.
			if (linkOverlay) flags += Shell32.SHGFI_LINKOVERLAY;

			/* Check the size specified for return. */
			shfi.iIcon = index;

			if (IconSize.Small == size)
				 flags += Shell32.SHGFI_SMALLICON; // include the small icon flag 
			else
				flags += Shell32.SHGFI_LARGEICON;  // include the large icon flag 

			Shell32.SHGetFileInfo(
				name,  
				Shell32.FILE_ATTRIBUTE_NORMAL, 
				ref shfi,
				Marshal.SizeOf(shfi),  
				flags); 

			// Copy (clone) the returned icon to a new object, thus allowing us to clean-up properly
			Icon icon = (Icon)Icon.FromHandle(shfi.hIcon).Clone();
			// The clone owns its own handle, so the shell's handle can be destroyed here. The
			// caller owns the returned Icon and should dispose it.
			User32.DestroyIcon(shfi.hIcon);		// Cleanup
			return icon;
		}

		/// <summary>
		/// Get the icon of a certain type of extension.  
		/// </summary>
		/// <param name="extension">The extension of the file.  This can either be
		/// '.xls' or 'xls'.</param>
		/// <returns>System.Drawing.Icon</returns>
		/// <remarks>This function uses the windows registry to find the icon to the
		/// appropriate extension.  The structure in the registry is as follows::<para></para>
		/// Extension<para></para>- The name of the internal win32 handler<para></para>-- A subfolder with the name DefaultIcon<para></para>--- This folder contains a string with default value which
		/// contains the path to the icon.<para></para>Example::<para></para>.SLN<para></para>- VisualStudio.Solution.7<para></para>-- DefaultIcon<para></para>--- C:\prog\VS\COMMON7\IDE\DEVENV.EXE,9 (StringValue).</remarks>
		public static Icon GetIconByExtension(string extension)
		{
			//If the extension does not start with a (.) add it
			if(!extension.StartsWith("."))
				extension = "." + extension;

			//Open the extension sub key HKEY_CLASSES_ROOT\.SOMETHING
			RegistryKey extensionSubKey = Registry.ClassesRoot.OpenSubKey(extension);

			if(extensionSubKey == null) //No subkey found
				return null;

			// The extension key's default value names the class key that holds DefaultIcon. A
			// default value that is not a string throws InvalidCastException here.
			string win32Handler				= (string)extensionSubKey.GetValue(null);
			if(win32Handler == null) //no default key then
				return null;

			RegistryKey defaultIconSubKey	= Registry.ClassesRoot.OpenSubKey(win32Handler + "\\DefaultIcon");

			if(defaultIconSubKey == null)
				return null;

			string iconPath	= (string)defaultIconSubKey.GetValue(string.Empty);

			if(iconPath == null)
				return null;

			int iconIndex	= 0;
			int commaIndex = iconPath.IndexOf(',');
			if(commaIndex >= 0)
			{
				// For "\"C:\x\app.exe\",2" this gives index 2 and the path C:\x\app.exe. int.Parse
				// throws FormatException on non-numeric text after the comma.
				iconIndex	= int.Parse(iconPath.Substring(commaIndex+1));
				iconPath	= iconPath.Substring(0,commaIndex).Trim('"');
			}

			// Quotes are stripped only when a comma is present, and environment variables are not
			// expanded. Either case fails this check and returns null.
			if(!File.Exists(iconPath))
				return null;

			return GetIconFromFile(iconPath,iconIndex);

		}


		//Now its time for the folder icon
		/// <summary>
		/// Get the icon for a folder.
		/// </summary>
		/// <param name="size">Large or small.</param>
		/// <param name="folderType">Open or closed.</param>
		/// <returns>System.Drawing.Icon</returns>
		public static Icon GetFolderIcon(IconSize size, FolderType folderType)
		{
			int flags = Shell32.SHGFI_ICON | Shell32.SHGFI_USEFILEATTRIBUTES;

			// Only Open changes the request; Closed adds no flag.
			if (FolderType.Open == folderType)
			{
				flags += Shell32.SHGFI_OPENICON;
			}

			if (IconSize.Small == size) 
			{
				flags += Shell32.SHGFI_SMALLICON; // include the small icon flag 
			}
			else 
			{
				flags += Shell32.SHGFI_LARGEICON;  // include the large icon flag 
			}
			// Get the folder icon
			Shell32.SHFILEINFO shfi = new Shell32.SHFILEINFO();
		
			// A null name with the directory attribute and SHGFI_USEFILEATTRIBUTES returns the
			// generic folder icon without touching any real folder.
			Shell32.SHGetFileInfo(
				null,  
				Shell32.FILE_ATTRIBUTE_DIRECTORY, 
				ref shfi,
				Marshal.SizeOf(shfi),
				flags); 
			
			Icon myIcon = (Icon) System.Drawing.Icon.FromHandle(shfi.hIcon);

			// Now clone the icon, so that it can be successfully stored in an ImageList
			Icon icon = (Icon)Icon.FromHandle(shfi.hIcon).Clone();

			User32.DestroyIcon(shfi.hIcon);		// Cleanup
			return icon;
		}

		/// <summary>
		/// Gets an icon from the specified file
		/// </summary>
		/// <param name="name">The path and name of the icon file, for example: C:\Windows\System32\shell32.dll</param>
		/// <param name="index">The index of the icon inside the specified file</param>
		/// <returns>Returns the requested icon, or null if the file holds no icon at that index</returns>
		public static Icon GetIconFromFile(string name, int index) 
		{
			// get the icon as a pointer
			IntPtr inIcon = Shell32.ExtractIcon(IntPtr.Zero, name, index);

			// Zero means the file holds no icon at that index. Callers then fall back to the
			// default icon.
			if (inIcon == IntPtr.Zero)
				return null;
			
			// Copy (clone) the returned icon to a managed Icon object, thus allowing us to clean-up properly
			Icon icon = (Icon)Icon.FromHandle(inIcon).Clone();
			
			// cleanup unmanaged icon
			User32.DestroyIcon(inIcon);		
			
			// The caller owns the returned icon and should dispose it.
			return icon;
		}
	}
}
