/*
 * Opens a web help page when F1 is pressed in an active window of the application, choosing the
 * page from the registered control the mouse last entered. SetUpTagToPage loads a name-to-page-id
 * table, installs a global low-level keyboard hook and arms a one-second timer; AddHelpProvider
 * registers Windows Forms controls or WPF elements under their top-level root. Mouse enter and
 * leave keep a per-root list with the most recently entered control first, and an F1 key handler
 * on the root copies that control's page id into shared static state. The hook starts the timer on
 * F1, and the tick builds the URL from Server and the stored id, or falls back to
 * SitePageWhenHelpNoFound, and passes it to Process.Start. Registration is skipped until
 * SetUpTagToPage has created the table, and a null table argument or a setup exception makes
 * registration and the key and mouse handlers return immediately from then on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Diagnostics;

namespace Velvotra.Config
{
    public class VelvotraHelpProvider
    {
        /// <summary>
        /// hInstance is the main module handle passed to SetWindowsHookEx; m_hookproc keeps the
        /// hook delegate in a static field so the garbage collector cannot reclaim it while native
        /// code still calls it.
        /// </summary>
        private static IntPtr hInstance; private static HookProc m_hookproc;
        /// <summary>
        /// Set by a null table or a setup exception and never cleared; most methods return at once
        /// while it is true.
        /// </summary>
        private static bool Disabled = false;

        /// <summary>
        /// Сопоставление имени страницы и тегов справки 
        /// </summary>
        private static Dictionary<string, int> TagToPage = null;

        #region Новое до конвертации, Using Shell32, Windows Hook и так далее
        [DllImport("user32.dll")]
        private static extern int SetWindowsHookEx(int idHook, HookProc lpfn, IntPtr hMod, int dwThreadId);

        [DllImport("user32.dll")]
        private static extern int UnhookWindowsHookEx(int idHook);

        [DllImport("user32.dll")]
        private static extern int CallNextHookEx(int idHook, int nCode, int wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        private static extern int GetKeyboardState(byte[] pbKeyState);

        [DllImport("user32.dll")]
        private static extern short GetKeyState(int vKey);

        [DllImport("kernel32.dll")]
        public static extern IntPtr GetModuleHandle(string lpModuleName);

        /// <summary>
        /// Managed view of the data the low-level keyboard hook receives through lParam, read with
        /// Marshal.PtrToStructure, so the field order must match the native layout.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private class KeyboardHookStruct
        {
            public int Code;// Specifies a virtual-key code. The code must be a value in the range 1 to 254.
            public int ScanCode; // Specifies a hardware scan code for the key.
            public int Flags;// Specifies the extended-key flag, event-injected flag, context code, and transition-state flag.
            public int Time;// Specifies the time stamp for this message.
            public int DwExtraInfo;// Specifies extra information associated with the message.
        }

        /// <summary>
        /// Handle of the installed hook, -1 before the first install; replaced each time the hook
        /// is reinstalled.
        /// </summary>
        private static int m_iHandleToHook = -1;
        protected delegate Int32 HookProc(Int32 nCode, Int32 wParam, IntPtr lParam);

        /// <summary>
        /// True from an F1 key handler until the timer tick finishes; the hook does not start the
        /// timer while it is set.
        /// </summary>
        private static bool helpwasCatch = false;
        /// <summary>
        /// Page id chosen by the last F1 key handler; null makes the tick open the fallback page,
        /// and the tick resets it to null.
        /// </summary>
        private static int? helpPageForOpen;

        /// <summary>
        /// A Windows Forms timer, so Tick runs on the thread's message loop; its interval and
        /// handler are set in SetUpTagToPage.
        /// </summary>
        private static System.Windows.Forms.Timer tmr = new Timer();
        /// <summary>
        /// Page id given to a control whose tag is empty or absent from TagToPage.
        /// </summary>
        private static int DefaultPageId = 6;
        #endregion

        /// <summary>
        /// Strips "uc_" and "wnd_" and all underscores, then lowercases, so table keys and control
        /// tags compare alike; replacement is case sensitive, so "wnd_Main_Form" becomes "mainform"
        /// but "Wnd_Main" becomes "wndmain". Null or blank input gives an empty string.
        /// </summary>
        private static string NormalizeString(string input)
        {
            if (string.IsNullOrWhiteSpace(input)) return string.Empty;
            return input.Replace("uc_", "").Replace("wnd_", "").Replace("_", "").ToLower();
        }
        /// <summary>
        /// Reads input as flat name/id pairs: each even index holds a name and the following odd
        /// index its id. Null input disables the provider permanently.
        /// </summary>
        public static void SetUpTagToPage(string[] input)
        {
            if (input == null) Disabled = true;

            if (Disabled) return;

            try
            {
                if (TagToPage == null) TagToPage = new Dictionary<string, int>();
                // Pairs whose id is not an integer are skipped, and among duplicate normalized
                // names the first wins; with an odd length the read past the end throws, the catch
                // sets Disabled, and pairs added so far stay.
                for (int i = 0; i < input.Length; i += 2)
                {
                    int id = 0;
                    string key = NormalizeString(input[i]);
                    if (int.TryParse(input[i + 1], out id) && !TagToPage.ContainsKey(key))
                        TagToPage.Add(key, id);
                }

                // Installs, or reinstalls, the keyboard hook now that the table exists.
                ReInitializateNoHelp();

                // Creates a WPF Application when the host has none, so Application.Current is
                // non-null for the hook's active-window check; explicit shutdown keeps it from
                // ending when WPF windows close.
                if (System.Windows.Application.Current == null)
                {
                    System.Windows.Application app = new System.Windows.Application();
                    app.ShutdownMode = System.Windows.ShutdownMode.OnExplicitShutdown;
                }

                // The one-second delay lets the window's F1 key handler store helpPageForOpen
                // before the tick reads it.
                tmr.Interval = 1000;
                tmr.Tick += new EventHandler(timerResult_NoHelp);
            }
            catch
            {
                Disabled = true;
            }
        }

        #region Новое до конвертации, Dont_Using Shell32, Windows Hook и так далее
        /// <summary>
        /// Removes the previously recorded hook, then installs a new one. Hook id 13 is the Win32
        /// low-level keyboard hook and thread 0 makes it global, so the callback also sees keys
        /// typed into other applications, which is why it checks for an active window itself.
        /// </summary>
        private static void ReInitializateNoHelp()
        {
            if (Disabled) return;

            if (m_iHandleToHook != -1)
                UnhookWindowsHookEx(m_iHandleToHook);

            m_hookproc = new HookProc(HookCallbackProcedure);
            hInstance = GetModuleHandle(Process.GetCurrentProcess().MainModule.ModuleName);
            m_iHandleToHook = SetWindowsHookEx((int)(13), m_hookproc, hInstance, 0);
        }

        /// <summary>
        /// Called by Windows for each low-level key event; it reinstalls the hook first, so
        /// m_iHandleToHook already holds the new handle when the event is passed on.
        /// </summary>
        private static Int32 HookCallbackProcedure(Int32 nCode, Int32 wParam, IntPtr lParam)
        {
            ReInitializateNoHelp();
            // A negative nCode means the event must only be passed on.
            if (nCode > -1)
            {
                {
                    // Reacts only while a Windows Forms form or a WPF window of this application
                    // is active.
                    if ((Form.ActiveForm != null || (System.Windows.Application.Current != null && System.Windows.Application.Current.Windows.OfType<Window>().Any(x => x.IsActive))))
                    {
                        KeyboardHookStruct h = (KeyboardHookStruct)Marshal.PtrToStructure(lParam, typeof(KeyboardHookStruct));
                        // 112 is the Win32 virtual-key code of F1; key down and key up are not
                        // told apart, and the timer is not started once a key handler has set
                        // helpwasCatch.
                        if (h.Code == 112 && !helpwasCatch)
                        {
                            tmr.Start();
                        }
                    }
                }
            }
            // Every event is forwarded to the next hook, whatever happened above.
            return CallNextHookEx(m_iHandleToHook, nCode, wParam, lParam);
        }


        /// <summary>
        /// Runs one second after the hook saw F1; stopping the timer first makes one press open one
        /// page.
        /// </summary>
        private static void timerResult_NoHelp(object o, EventArgs e)
        {
            tmr.Stop();
            if (Disabled) return;

            helpwasCatch = true;
            string url = "";
            if (helpPageForOpen != null)
            {
                // The id digits are appended after Server, whose default ends with a query
                // parameter awaiting a value; the default fallback equals Server's default
                // followed by DefaultPageId.
                url = Server + helpPageForOpen.Value.ToString();
            }
            else
                url = SitePageWhenHelpNoFound;

            if (!url.StartsWith("http://"))
                url = "http://" + url;
            System.Diagnostics.Process.Start(url);
            // Resets the shared state so a later F1 with no stored page falls back again.
            helpPageForOpen = null;

            helpwasCatch = false;
        }
        private static string _SitePageWhenHelpNoFound = "help.example/Folder/FolderIndex.aspx?FP=6";
        /// <summary>
        /// Address opened when no page id was stored; the setter ignores null or blank values.
        /// </summary>
        public static string SitePageWhenHelpNoFound
        {
            get
            {
                return _SitePageWhenHelpNoFound;
            }
            set
            {
                if (string.IsNullOrWhiteSpace(value)) return;
                _SitePageWhenHelpNoFound = value;
            }
        }
        private static string _Server = "help.example/Folder/FolderIndex.aspx?FP=";
        /// <summary>
        /// Prefix to which the page id digits are appended; the setter ignores null or blank
        /// values.
        /// </summary>
        public static string Server
        {
            get
            {
                return _Server;
            }
            set
            {
                if (string.IsNullOrWhiteSpace(value)) return;
                _Server = value;
            }
        }
        #endregion
        #region Windows Forms

        #region Closure methods in Windows Forms Closure methods Closure methods Closure methods Closure methods Closure methods
        /// <summary>
        /// Registered Windows Forms controls and the page id each opens.
        /// </summary>
        private static Dictionary<Control, int> registredWPFControlByPageIdWF = new Dictionary<Control, int>();

        /// <summary>
        /// Per top-level root, the registered controls the mouse is over, most recently entered
        /// first; the key handler reads index 0.
        /// </summary>
        private static Dictionary<Control, List<Control>> registredPairParentToControlWF = new Dictionary<Control, List<Control>>();
        #region AddHelpProvider
        

        /// <summary>
        /// Follows Parent up to a control with no parent; a control not yet placed on a form is its
        /// own root.
        /// </summary>
        static Control getParentWindowWF(Control fe)
        {
            Control parent = fe.Parent;
            if (parent != null) return getParentWindowWF(parent);
            return fe;
        }

        /// <summary>
        /// Drops the control from its root's list, so index 0 falls back to the control entered
        /// before it, e.g. leaving an inner registered panel while still over an outer one.
        /// </summary>
        static void MouseLeaveWF(object o, EventArgs e)
        {
            if (Disabled) return;

            try
            {
                Control ctrl = o as Control;
                Control parent = getParentWindowWF(ctrl as Control);
                if (!registredPairParentToControlWF.ContainsKey(parent)) return;

                if (registredPairParentToControlWF[parent].Count == 0) return;

                registredPairParentToControlWF[parent].Remove(ctrl);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Puts the entered control at index 0; a control already listed keeps its place.
        /// </summary>
        static void MouseEnterWF(object o, EventArgs e)
        {
            if (Disabled) return;

            try
            {
                Control ctrl = o as Control;
                Control parent = getParentWindowWF(ctrl as Control);
                if (!registredPairParentToControlWF.ContainsKey(parent)) return;
                if (registredPairParentToControlWF[parent].Contains(ctrl)) return;

                registredPairParentToControlWF[parent].Insert(0, ctrl);
            }
            catch
            {
            }
        }
        /// <summary>
        /// Attached to every control under a root, so the focused control's F1 reaches it. Stores
        /// the page of the control at index 0 and marks the key handled; with an empty list nothing
        /// is stored and the tick opens the fallback page.
        /// </summary>
        static void KeyDownWF(object o, KeyEventArgs e)
        {
            if (Disabled) return;
            try
            {
                if (e.KeyCode == Keys.F1)
                {
                    Control parent = getParentWindowWF(o as Control);
                    if (!registredPairParentToControlWF.ContainsKey(parent)) return;
                    if (registredPairParentToControlWF[parent].Count == 0) return;

                    Control last = registredPairParentToControlWF[parent][0];
                    if (!registredWPFControlByPageIdWF.ContainsKey(last)) return;
                    helpwasCatch = true;
                    e.Handled = true;
                    helpPageForOpen = registredWPFControlByPageIdWF[last];
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Runs when a registered control's handle is destroyed and reverses _AddHelpProvider for
        /// it.
        /// </summary>
        static void UnloadedWF(object o, EventArgs e)
        {
            if (Disabled) return;
            Control ctrl = o as Control;
            if (ctrl == null) return;
            try
            {
                if (registredWPFControlByPageIdWF.ContainsKey(ctrl))
                {
                    registredWPFControlByPageIdWF.Remove(ctrl);
                    ctrl.MouseEnter -= MouseEnterWF;
                    ctrl.MouseLeave -= MouseLeaveWF;
                    ctrl.HandleDestroyed -= UnloadedWF;
                }
                Control parent = getParentWindowWF(ctrl);
                // The window entry and its KeyDown handlers are removed only once no registered
                // control still resolves to this top-level.
                if (registredWPFControlByPageIdWF.Any(x => getParentWindowWF(x.Key) == parent))
                {
                    return;
                }
                if (!registredPairParentToControlWF.ContainsKey(parent)) return;
                registredPairParentToControlWF.Remove(parent);

                RemoveKeyDownEvent(parent);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Recursively subscribes the root and every descendant present at call time; controls
        /// added later get no handler.
        /// </summary>
        private static void AddionKeyDownEvent(Control wf)
        {
           
            if (Disabled) return;
            wf.KeyDown += KeyDownWF;
            foreach (Control item in wf.Controls)
            {
                AddionKeyDownEvent(item);
            }
        }
        /// <summary>
        /// Unsubscribes the same way over the current control tree.
        /// </summary>
        private static void RemoveKeyDownEvent(Control wf)
        {
            if (Disabled) return;
            wf.KeyDown -= KeyDownWF;
            foreach (Control item in wf.Controls)
            {
                RemoveKeyDownEvent(item);
            }
        }
        /// <summary>
        /// Registers a control once, with DefaultPageId unless its normalized tag is in TagToPage.
        /// The first control registered under a root becomes that root's only initial list entry
        /// and triggers the KeyDown subscription; later controls under the same root enter the list
        /// only through MouseEnterWF.
        /// </summary>
        private static void _AddHelpProvider(Control wf, string tag)
        {
            if (Disabled) return;
            if (registredWPFControlByPageIdWF.ContainsKey(wf)) return;
            if (TagToPage == null) return;
            try
            {
                tag = NormalizeString(tag);
                int page = DefaultPageId;
                if (!string.IsNullOrWhiteSpace(tag) && TagToPage.ContainsKey(tag)) page = TagToPage[tag];
                registredWPFControlByPageIdWF.Add(wf, page);

                Control parent = getParentWindowWF(wf);
                wf.MouseEnter += MouseEnterWF;
                wf.MouseLeave += MouseLeaveWF;
                wf.HandleDestroyed += UnloadedWF;
               

                if (registredPairParentToControlWF.ContainsKey(parent)) return;
                registredPairParentToControlWF.Add(parent, new List<Control>());
                registredPairParentToControlWF[parent].Add(wf);

                AddionKeyDownEvent(parent);
            }
            catch
            {
            }
        }
        /// <summary>
        /// Registers now and again on each Paint; repeated calls return early once registered, so
        /// painting only matters while TagToPage is still null or after a destroyed handle dropped
        /// the control.
        /// </summary>
        public static void AddHelpProvider(Control wf, string tag)
        {
            if (Disabled) return;
            _AddHelpProvider(wf, tag);
            wf.Paint += (o, e) =>
            {
                _AddHelpProvider(wf, tag);
            };
        }
        #endregion
        #endregion
        #endregion
        #region -------------------WPF-------------------
        #region Closure methods in WPF Closure methods Closure methods Closure methods Closure methods Closure methods
        /// <summary>
        /// Registered WPF elements and their page ids.
        /// </summary>
        private static Dictionary<FrameworkElement, int> registredWPFControlByPageId = new Dictionary<FrameworkElement, int>();

        /// <summary>
        /// Per visual root, the hovered registered elements, most recently entered first.
        /// </summary>
        private static Dictionary<FrameworkElement, List<FrameworkElement>> registredPairParentToControl = new Dictionary<FrameworkElement, List<FrameworkElement>>();
        #region AddHelpProvider

        /// <summary>
        /// Walks VisualTreeHelper parents while they are FrameworkElements; the last one reached is
        /// the root, usually the Window.
        /// </summary>
        static FrameworkElement getParentWindow(FrameworkElement fe)
        {
            FrameworkElement parent = System.Windows.Media.VisualTreeHelper.GetParent(fe) as FrameworkElement;
            if (parent != null) return getParentWindow(parent);
            return fe;
        }

        /// <summary>
        /// Same list upkeep as MouseLeaveWF, for WPF elements.
        /// </summary>
        static void MouseLeave(object o, RoutedEventArgs e)
        {
            if (Disabled) return;

            try
            {
                FrameworkElement ctrl = o as FrameworkElement;
                FrameworkElement parent = getParentWindow(ctrl as FrameworkElement);
                if (!registredPairParentToControl.ContainsKey(parent)) return;

                if (registredPairParentToControl[parent].Count == 0) return;

                registredPairParentToControl[parent].Remove(ctrl);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Inserts the entered element at index 0 unless it is already listed.
        /// </summary>
        static void MouseEnter(object o, RoutedEventArgs e)
        {
            if (Disabled) return;

            try
            {
                FrameworkElement ctrl = o as FrameworkElement;
                FrameworkElement parent = getParentWindow(ctrl as FrameworkElement);
                if (!registredPairParentToControl.ContainsKey(parent)) return;
                if (registredPairParentToControl[parent].Contains(ctrl)) return;

                registredPairParentToControl[parent].Insert(0, ctrl);
            }
            catch
            {
            }
        }
        /// <summary>
        /// Attached only to the root's PreviewKeyDown, which tunnels from the root down, so one
        /// handler sees F1 for every element inside; marking it handled also keeps the paired
        /// KeyDown from reaching handlers.
        /// </summary>
        static void PrevKeyDown(object o, System.Windows.Input.KeyEventArgs e)
        {
            if (Disabled) return;
            try
            {
                if (e.Key == System.Windows.Input.Key.F1)
                {
                    FrameworkElement parent = getParentWindow(o as FrameworkElement);
                    if (!registredPairParentToControl.ContainsKey(parent)) return;
                    if (registredPairParentToControl[parent].Count == 0) return;

                    FrameworkElement last = registredPairParentToControl[parent][0];
                    if (!registredWPFControlByPageId.ContainsKey(last)) return;
                    helpwasCatch = true;
                    e.Handled = true;
                    helpPageForOpen = registredWPFControlByPageId[last];
                }
            }
            catch {
            }
        }
        /// <summary>
        /// Removes the window entry before unlinking fe, once no other linked element resolves to
        /// the same root.
        /// </summary>
        static void Unloaded(object o, RoutedEventArgs e)
        {
            if (Disabled) return;
            FrameworkElement fe = o as FrameworkElement;
            if (fe == null) return;
            try
            {
                FrameworkElement parent = getParentWindow(fe);
                // The test excludes fe because fe is still registered at this point.
                if (!registredWPFControlByPageId.Any(x => !object.Equals(x.Key, fe) && object.Equals(getParentWindow(x.Key), parent)) && registredPairParentToControl.ContainsKey(parent))
                {
                    registredPairParentToControl.Remove(parent);
                    parent.PreviewKeyDown -= PrevKeyDown;
                }


                // Then fe itself is unregistered and unsubscribed, so a later Loaded registers it
                // afresh.
                if (registredWPFControlByPageId.ContainsKey(fe))
                {
                    registredWPFControlByPageId.Remove(fe);
                    fe.MouseEnter -= MouseEnter;
                    fe.MouseLeave -= MouseLeave;
                    fe.Unloaded -= Unloaded;
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Same registration as the Windows Forms version, but it also makes the element focusable,
        /// and the root gets a single PreviewKeyDown handler rather than one per descendant.
        /// </summary>
        private static void _AddHelpProvider(FrameworkElement wpfc, string tag)
        {
            if (Disabled) return;
            if (registredWPFControlByPageId.ContainsKey(wpfc)) return;
            if (TagToPage == null) return;
            try
            {
                tag = NormalizeString(tag);
                int page = DefaultPageId;
                if (!string.IsNullOrWhiteSpace(tag) && TagToPage.ContainsKey(tag)) page = TagToPage[tag];
                registredWPFControlByPageId.Add(wpfc, page);

                FrameworkElement parentRW = getParentWindow(wpfc);

                wpfc.MouseEnter += MouseEnter;
                wpfc.MouseLeave += MouseLeave;
                wpfc.Unloaded += Unloaded;
                wpfc.Focusable = true;
               

                if (registredPairParentToControl.ContainsKey(parentRW)) return;
                registredPairParentToControl.Add(parentRW, new List<FrameworkElement>());
                registredPairParentToControl[parentRW].Add(wpfc);

                parentRW.PreviewKeyDown += PrevKeyDown;
            }
            catch
            {
            }
        }
        /// <summary>
        /// Registers at once if already loaded and again on every Loaded, which restores an element
        /// after Unloaded dropped it; the lambda is never unsubscribed.
        /// </summary>
        public static void AddHelpProvider(FrameworkElement wpfc, string tag)
        {
            if (Disabled) return;
            if (wpfc.IsLoaded)
            {
                _AddHelpProvider(wpfc, tag);
            }
            wpfc.Loaded += (o, e)=>
            {
                _AddHelpProvider(wpfc, tag);
            };
        }
        #endregion
        #endregion
        #endregion
    }
}
