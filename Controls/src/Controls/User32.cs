/*
 * Declares the Win32 DestroyIcon import for releasing native icon handles.
 */
namespace Velvotra.Controls
{
	public class User32
	{
		[System.Runtime.InteropServices.DllImport("User32.dll")]
		public static extern int DestroyIcon(System.IntPtr hIcon);   
	}
}
