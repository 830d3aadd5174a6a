// Added helper for the callers that open a first-commit WPF card the WinForms way (using, ShowDialog(owner), DialogResult):
// the caller's class stays as a thin adapter on this base and maps its own members to the window.
using System;
using System.Windows;
using System.Windows.Forms;

namespace Velvotra.Common
{
	/// <summary>
	/// Окно WPF как диалог WinForms: ShowDialog показывает окно над владельцем, OK - окно закрыто с DialogResult = true.
	/// </summary>
	public abstract class WindowDialogAdapter : IDisposable
	{
		protected readonly Window Window;

		protected WindowDialogAdapter(Window window)
		{
			Window = window;
		}

		public DialogResult DialogResult { get; private set; }

		public DialogResult ShowDialog(IWin32Window owner = null)
		{
			GlobalOperatorInfo.Owner(Window, owner);
			return DialogResult = Window.ShowDialog() == true ? DialogResult.OK : DialogResult.Cancel;
		}

		public void Dispose()
		{
		}
	}
}
