/*
 * Creates and shows WPF windows of any type with a parameterless constructor, and tracks "single"
 * windows so that only one is open per data-context hash code. CreateWnd builds the window, and
 * OpenWnd and OpenWndSingle attach a Closed handler and show it modally or modelessly. The Closed
 * handlers unhook themselves, clear the data context and reactivate the owner. OpenSingleWindows
 * is the shared state: OpenWndSingle adds to it, WindowSingle_Closed removes from it, and
 * GetSingle, CloseSingleAll and enumeration read it. Failures are rethrown as
 * WindowFactoryException wrapping the original exception.
 */
using Velvotra.Common.WPF.Tools.InternalClasses;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Velvotra.Common.WPF.Tools.Factory
{
    public class WindowFactory : IEnumerable<Window>
    {
        /// <summary>
        /// Keyed by the data context's GetHashCode(), so two contexts with the same hash share one
        /// entry. Only windows opened through OpenWndSingle are stored here.
        /// </summary>
        public Dictionary<int, Window> OpenSingleWindows = new Dictionary<int, Window>();
        /// <summary>
        /// Действия при закрытии окна 
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                var window = sender as Window;
                if (window != null)
                {
                    // Unhooking the handler and clearing the data context drop the closed window's
                    // links to the factory and to the bound object.
                    window.Closed -= Window_Closed;
                    window.DataContext = null;
                    // Activates the owner, if there is one, so it comes forward again after the
                    // child closes.
                    window.Owner?.Activate();
                }
            }
            catch (Exception ex)
            {
                throw new WindowFactoryException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Действия при закрытии окна
        /// </summary>
        private void WindowSingle_Closed(object sender, EventArgs e)
        {
            try
            {
                if (sender is Window)
                {
                    Window window = (Window)sender;
                    // This lookup must run before Window_Closed, which sets DataContext to null;
                    // after that the key could no longer be computed from the window.
                    if (OpenSingleWindows.ContainsKey(window.DataContext.GetHashCode()))
                    {
                        OpenSingleWindows[window.DataContext.GetHashCode()].Closed -= WindowSingle_Closed;
                        OpenSingleWindows.Remove(window.DataContext.GetHashCode());
                    }
                }

                Window_Closed(sender, e);
            }
            catch (Exception ex)
            {
                throw new WindowFactoryException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Создать окно
        /// </summary>
        /// <typeparam name="T">тип окна - обязательно наследоваться от Window</typeparam>
        /// <param name="dataContext">контекст данных</param>
        /// <param name="title">заголовок</param>
        /// <param name="owner">владелец</param>
        /// <returns></returns>
        public T CreateWnd<T>(object dataContext, string title = "", Window owner = null) where T : Window, new()
        {
            try
            {
                T wnd = new T()
                {
                    DataContext = dataContext,
                    Title = title,
                    Owner = owner
                };

                return wnd;
            }
            catch (Exception ex)
            {
                throw new WindowFactoryException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Открытие окна
        /// </summary>
        /// <typeparam name="T">тип окна - обязательно наследоваться от Window</typeparam>
        /// <param name="dataContext">контекст данных</param>
        /// <param name="title">заголовок</param>
        /// <param name="owner">владелец</param>
        /// <param name="isShowDialog">показать как диалоговое окно</param>
        public void OpenWnd<T>(object dataContext, string title = "", Window owner = null, bool isShowDialog = true) where T : Window, new()
        {
            T wnd = CreateWnd<T>(dataContext, title, owner);
            // Hooked before showing, because ShowDialog blocks the caller until the window closes.
            wnd.Closed += Window_Closed;
            try
            {
                if (isShowDialog)
                {
                    wnd.ShowDialog();
                }
                else
                {
                    wnd.Show();
                    this.ActivateWnd(wnd);
                }
            }
            catch (Exception ex)
            {
                throw new WindowFactoryException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Открытие окна
        /// </summary>
        /// <typeparam name="T">тип окна - обязательно наследоваться от Window</typeparam>
        /// <param name="dataContext">контекст данных</param>
        /// <param name="title">заголовок</param>
        /// <param name="owner">владелец</param>
        /// <param name="isShowDialog">показать как диалоговое окно</param>
        public void OpenWndSingle<T>(object dataContext, string title = "", Window owner = null, bool isShowDialog = true) where T : Window, new()
        {
            // When the same context is already open, the existing window is brought forward
            // instead of a second one being created. For example, a second call with the same
            // object while the first window is minimized restores and activates that window.
            if (OpenSingleWindows.ContainsKey(dataContext.GetHashCode()) == false)
            {
                T wnd = CreateWnd<T>(dataContext, title, owner);
                wnd.Closed += WindowSingle_Closed;
                // Registered before showing: because ShowDialog blocks, a repeated call made while
                // the dialog is open must already find the entry.
                OpenSingleWindows[dataContext.GetHashCode()] = wnd;
                try
                {
                    if (isShowDialog)
                    {
                        wnd.ShowDialog();
                    }
                    else
                    {
                        wnd.Show();
                        this.ActivateWnd(wnd);
                    }


                }
                catch (Exception ex)
                {
                    throw new WindowFactoryException(ex.Message, ex);
                }
            }
            else
            {
                this.ActivateWnd(OpenSingleWindows[dataContext.GetHashCode()]);
            }
        }

        /// <summary>
        /// Делает окно активным, перемещает над остальными окнами, устанавливает фокус на него
        /// </summary>
        /// <param name="window">окно</param>
        public bool ActivateWnd(Window window)
        {
            if (window == null)
            {
                return false;
            }

            try
            {
                if (window.IsVisible == false)
                {
                    window.Show();
                }

                if (window.WindowState == WindowState.Minimized)
                {
                    window.WindowState = WindowState.Normal;
                }

                window.Activate();
                // Setting Topmost on and then off raises the window above the others without
                // leaving it permanently on top.
                window.Topmost = true;
                window.Topmost = false;
                window.Focus();
                return true;
            }
            catch (Exception ex)
            {
                throw new WindowFactoryException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Returns null instead of throwing when no single window has that hash code.
        /// </summary>
        public Window GetSingle(int hashCode)
        {
            if (OpenSingleWindows.ContainsKey(hashCode) == false)
            {
                return null;
            }
            else
            {
                return OpenSingleWindows[hashCode];
            }
        }

        public void CloseSingleAll()
        {
            // ToList takes a snapshot first. Each Close fires WindowSingle_Closed, which removes
            // the entry from OpenSingleWindows while the loop would otherwise still be enumerating
            // it.
            foreach (Window settings in OpenSingleWindows.Select(x => x.Value).ToList())
            {
                settings.Close();
            }
        }

        /// <summary>
        /// Enumerates only the single windows; windows opened through OpenWnd are not tracked.
        /// </summary>
        public IEnumerator<Window> GetEnumerator()
        {
            return OpenSingleWindows.Select(x => x.Value).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
