using System.Runtime.InteropServices;

namespace Velvotra.Controls
{
	/// <summary>
	/// Win32 RECT для функций uxtheme (ThemeRoutines).
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct RECT
	{
		public int left;
		public int top;
		public int right;
		public int bottom;
	}
}
