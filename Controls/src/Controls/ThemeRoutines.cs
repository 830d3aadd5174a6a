/*
 * Declares P/Invoke entry points into uxtheme.dll so managed code can check whether visual styles
 * are active and draw themed parts, edges, icons and text. OpenThemeData yields the handle that
 * the Draw calls take as hTheme, and CloseThemeData releases it, so callers open a handle, draw,
 * then close it.
 */
using System;
using System.Runtime.InteropServices;

namespace Velvotra.Controls
{
	/// <summary>
	/// Imports of the visual styles (uxtheme) functions.
	/// </summary>
	internal sealed class ThemeRoutines
	{
		/// <summary>
		/// Returns a Win32 BOOL as an int, so callers should test for nonzero rather than for 1.
		/// </summary>
		[DllImport("uxtheme.dll", EntryPoint = "IsThemeActive")]
		public static extern int IsThemeActive();

		/// <summary>
		/// The handle is zero when the window has no theme data for the class list; pass a nonzero
		/// handle to CloseThemeData when finished.
		/// </summary>
		[DllImport("uxtheme.dll", EntryPoint = "OpenThemeData")]
		public static extern IntPtr OpenThemeData(IntPtr hWnd, [MarshalAs(UnmanagedType.LPTStr)] string classList);

		[DllImport("uxtheme.dll", EntryPoint = "CloseThemeData")]
		public static extern void CloseThemeData(IntPtr hTheme);

		[DllImport("uxtheme.dll", EntryPoint = "DrawThemeBackground")]
		public static extern void DrawThemeBackground(IntPtr hTheme, IntPtr hDC, int partId, int stateId, ref RECT rect, ref RECT clipRect);

		[DllImport("uxtheme.dll", EntryPoint = "DrawThemeEdge")]
		public static extern void DrawThemeEdge(IntPtr hTheme, IntPtr hDC, int partId, int stateId, ref RECT destRect, int edge, int flags, ref RECT contentRect);

		[DllImport("uxtheme.dll", EntryPoint = "DrawThemeIcon")]
		public static extern void DrawThemeIcon(IntPtr hTheme, IntPtr hDC, int partId, int stateId, ref RECT rect, IntPtr hIml, int imageIndex);

		[DllImport("uxtheme.dll", EntryPoint = "DrawThemeText")]
		public static extern void DrawThemeText(IntPtr hTheme, IntPtr hDC, int partId, int stateId, [MarshalAs(UnmanagedType.LPTStr)] string text, int charCount, int textFlags, int textFlags2, ref RECT rect);

		[DllImport("uxtheme.dll", EntryPoint = "DrawThemeParentBackground")]
		public static extern void DrawThemeParentBackground(IntPtr hWnd, IntPtr hDC, ref RECT rect);

		/// <summary>
		/// CharSet.Unicode marshals both strings as UTF-16, matching the wide-character
		/// SetWindowTheme export.
		/// </summary>
		[DllImport("uxtheme.dll", EntryPoint = "SetWindowTheme", CharSet = CharSet.Unicode)]
		public static extern void SetWindowTheme(IntPtr hWnd, string subAppName, string subIdList);
	}
}
