/*
 * Holds operator state for the whole process and serves it through static properties. Load fetches
 * that state once from ServerProxyCommon: calendar, authorized agencies and the selected one,
 * user, register data, help tags and allowed order statuses. The lazy reference-data getters each
 * call ThrowNewAsyncAction, which runs the fetch on a worker thread behind a modal wait window and
 * keeps the first non-null result in a static field. Workers return their result through
 * ReturnedValue under the id in ReturnedValue_curId, and their errors through ReturnedException.
 * Other helpers set window owners across WPF and Windows Forms, and store window placement and
 * grid column widths in XML files under Params; these files are read on first use and rewritten
 * when a tracked window closes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Forms;
using System.Windows.Interop;
using System.Xml;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using Velvotra.Client.Common.WPF.Candidates;
using Velvotra.Common.WPF.Tools;
using DXMessages = Velvotra.Common.WPF.Tools.DXMessages;
using Velvotra.Messages;
using Velvotra.Messages.Candidates;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Entities.UITableSettings;
using Button = DevExpress.Xpf.Editors.ButtonClose;
using ButtonBase = System.Windows.Controls.Primitives.ButtonBase;
using Control = System.Windows.Forms.Control;
using DataTable = System.Data.DataTable;
using DXMessageBox = DevExpress.Xpf.Core.DXMessageBox;
using HorizontalAlignment = System.Windows.HorizontalAlignment;
using IWin32Window = System.Windows.Forms.IWin32Window;
using MessageBoxImage = System.Windows.MessageBoxImage;
using Point = System.Drawing.Point;
using Region = Velvotra.Messages.Region;
using Timer = System.Windows.Forms.Timer;
using UserControl = System.Windows.Controls.UserControl;

namespace Velvotra.Common
{
  public static class GlobalOperatorInfo
  {
    /// <summary>
    /// Only the selected-agency property locks on this object. The other cached fields are written
    /// and read without it.
    /// </summary>
    private static object _guard = new object();

    private static CompetitionDateInfo[] _calendarInfo;

    private static AuthorizedAgency[] _authorizedAgencies;

    private static AuthorizedAgency _selectedAgency;

    private static User _userInfo;

    private static RegisterDataClass[] _registersData;

    private static string[] _helpTags;

    private static Dictionary<string, string> _allowedOrderStatuses;

    public static bool NeedReloadDocumentAttribEnums = true;

    private const string ThreadName_Unknown = null;

    /// <summary>
    /// Raised by ReloadRegistersData only when the caller asks for it. The sender is the newly
    /// stored array, so handlers read the fresh data from sender.
    /// </summary>
    public static event EventHandler ReloadedRegistersData;

    /// <summary>
    /// Runs the server call in the first lambda and handles the outcome in the second. On error the
    /// previous _registersData stays in place and the message is shown in a dialog.
    /// </summary>
    public static void ReloadRegistersData(bool autoReloadRegistersParams = false)
    {
      new MyBackgroundWorker().UseBackgroundWorker(
        (o, args) => { args.Result = ServerProxyCommon.Instance.GetRegistersData(); },
        (o, args) =>
        {
          if (args.Error == null)
          {
            // If the result is not a RegisterDataClass[], the 'as' cast stores null, and
            // GetRegisterData then returns null for every name.
            _registersData = args.Result as RegisterDataClass[];
            if (autoReloadRegistersParams)
            {
              if (ReloadedRegistersData != null)
                ReloadedRegistersData(_registersData, new EventArgs());
            }
          }
          else
          {
            DXMessages.ErrorMessages.ShowDialog("Не удалось получить параметры реестров.", "Ошибка",
              args.Error.Message);
          }
        });
    }

    /// <summary>
    /// Runs synchronously on the calling thread and replaces every cached operator field in one
    /// pass. The SelectedAuthorizedAgency setter checks values against _authorizedAgencies, so it
    /// relies on this method having run first.
    /// </summary>
    public static void Load()
    {
      var operatorInfo = ServerProxyCommon.Instance.FetchOperatorInitialInfo();

      _calendarInfo = operatorInfo.CalendarInfo;
      // Each message is wrapped in a new AuthorizedAgency. The selected-agency setter accepts only
      // values that Contains finds in this array.
      _authorizedAgencies = operatorInfo.AuthorizedAgencies
        .Select(message => new AuthorizedAgency(message)).ToArray();
      _registersData = operatorInfo.RegistersData;

      // Picks the default selection. For [A, B(IsDefault), C] the result is B, for [A, C] it is A,
      // and for an empty list it is null, which makes SelectedAuthorizedAgencyId -1.
      var defaultAgency = _authorizedAgencies.FirstOrDefault(agency => agency.IsDefault);
      
      if (defaultAgency != null)
        _selectedAgency = defaultAgency;
      else
        _selectedAgency = _authorizedAgencies.Length != 0 ? _authorizedAgencies[0] : null;

      _userInfo = operatorInfo.UserInfo;

      _helpTags = operatorInfo.HelpTags.ToArray();

      _allowedOrderStatuses = operatorInfo.AllowedOrderStatuses;
    }

    public static string[] HelpTags
    {
      get { return _helpTags; }
    }

    public static RegisterDataClass[] RegistersData
    {
      get { return _registersData; }
    }

    public static User UserInfo
    {
      get { return _userInfo; }
    }

    public static CompetitionDateInfo[] CalendarInfo
    {
      get { return _calendarInfo; }
    }

    public static AuthorizedAgency[] AuthorizedAgencies
    {
      get { return _authorizedAgencies; }
    }

    public static AuthorizedAgency SelectedAuthorizedAgency
    {
      get
      {
        lock (_guard)
        {
          return _selectedAgency;
        }
      }
      set
      {
        lock (_guard)
        {
          // Null is accepted and clears the selection. A non-null value must be found in the
          // loaded list, otherwise the selection is left unchanged and the setter throws.
          if (value != null && !_authorizedAgencies.Contains(value))
            throw new ArgumentOutOfRangeException("Попытка выбрать уполномоченный орган не из списка");
          _selectedAgency = value;
        }
      }
    }

    public static int SelectedAuthorizedAgencyId
    {
      get
      {
        // Uses -1 as the id when no agency is selected, for example after Load received an empty
        // agency list.
        return SelectedAuthorizedAgency != null
          ? SelectedAuthorizedAgency.Id
          : -1;
      }
    }

    public static Dictionary<string, string> AllowedOrderStatuses
    {
      get { return _allowedOrderStatuses; }
    }

    #region Общая работа с бэком

    /// <summary>
    /// A null value means "not fetched yet". An interrupted or failed fetch returns null, so the
    /// next call asks the server again.
    /// </summary>
    private static DataTable ServerProxyCommon_Instance_GetEnumOKEU_Store = null;

    /// <summary>
    /// The first call blocks the caller inside a modal wait window until the worker finishes, and
    /// later calls return the cached table. The window argument becomes the wait window's owner.
    /// </summary>
    public static DataTable ServerProxyCommon_Instance_GetEnumOKEU(Window _write_this_here_)
    {
      if (ServerProxyCommon_Instance_GetEnumOKEU_Store == null)
      {
        ServerProxyCommon_Instance_GetEnumOKEU_Store =
          ThrowNewAsyncAction(_write_this_here_, "Получение единиц измерения", ServerProxyCommon_Instance_GetEnumOKEU)
            as DataTable;
      }

      return ServerProxyCommon_Instance_GetEnumOKEU_Store;
    }

    /// <summary>
    /// Runs on the worker thread. It finds its result slot through ReturnedValue_curId, which
    /// ThrowNewAsyncAction sets before it starts the thread.
    /// </summary>
    private static void ServerProxyCommon_Instance_GetEnumOKEU()
    {
      int myID = ReturnedValue_curId;
      ReturnedValue[myID] = ServerProxyCommon.Instance.GetEnumOKEU();
    }

    private static DataSet ServerProxyCommon_Instance_GetCustomerDocTypes_Store = null;

    /// <summary>
    /// The owner is optional here. With null, the wait window gets no owner and keeps its own
    /// startup location.
    /// </summary>
    public static DataSet ServerProxyCommon_Instance_GetCustomerDocTypes(Window _write_this_here_ = null)
    {
      if (ServerProxyCommon_Instance_GetCustomerDocTypes_Store == null)
      {
        ServerProxyCommon_Instance_GetCustomerDocTypes_Store =
          ThrowNewAsyncAction(_write_this_here_, "Получение типов документации по заказчику",
            ServerProxyCommon_Instance_GetCustomerDocTypes) as DataSet;
      }

      return ServerProxyCommon_Instance_GetCustomerDocTypes_Store;
    }

    private static void ServerProxyCommon_Instance_GetCustomerDocTypes()
    {
      int myID = ReturnedValue_curId;
      ReturnedValue[myID] = ServerProxyCommon.Instance.GetCustomerDocTypes();
    }

    private static OccupationsList ServerProxyCommon_Instance_GetOccupationsList_Store = null;

    public static OccupationsList ServerProxyCommon_Instance_GetOccupationsList(Window _write_this_here_)
    {
      if (ServerProxyCommon_Instance_GetOccupationsList_Store == null)
      {
        ServerProxyCommon_Instance_GetOccupationsList_Store =
          ThrowNewAsyncAction(_write_this_here_, "Получение списков видов деятельности",
            ServerProxyCommon_Instance_GetOccupationsList) as OccupationsList;
      }

      return ServerProxyCommon_Instance_GetOccupationsList_Store;
    }

    private static void ServerProxyCommon_Instance_GetOccupationsList()
    {
      int myID = ReturnedValue_curId;
      ReturnedValue[myID] = ServerProxyCommon.Instance.GetOccupationsList();
    }

    private static DataTable ServerProxyCommon_Instance_GetCatalogOkopfBaseDataTable_Store = null;

    public static DataTable ServerProxyCommon_Instance_GetCatalogOkopfBaseDataTable(Window _write_this_here_)
    {
      if (ServerProxyCommon_Instance_GetCatalogOkopfBaseDataTable_Store == null)
      {
        ServerProxyCommon_Instance_GetCatalogOkopfBaseDataTable_Store =
          ThrowNewAsyncAction(_write_this_here_, "Получение ОКОПФ",
            ServerProxyCommon_Instance_GetCatalogOkopfBaseDataTable) as DataTable;
      }

      return ServerProxyCommon_Instance_GetCatalogOkopfBaseDataTable_Store;
    }

    private static void ServerProxyCommon_Instance_GetCatalogOkopfBaseDataTable()
    {
      int myID = ReturnedValue_curId;
      ReturnedValue[myID] = ServerProxyCommon.Instance.GetCatalogOkopfBaseDataTable();
    }

    private static List<KeyValuePair<int, string>> ServerProxyCommon_Instance_GetPostInContractServiceList_Store =
      null;

    public static List<KeyValuePair<int, string>> ServerProxyCommon_Instance_GetPostInContractServiceList(
      Window _write_this_here_)
    {
      if (ServerProxyCommon_Instance_GetPostInContractServiceList_Store == null)
      {
        ServerProxyCommon_Instance_GetPostInContractServiceList_Store =
          ThrowNewAsyncAction(_write_this_here_, "Получение информации о должностях контрактой службы",
            ServerProxyCommon_Instance_GetPostInContractServiceList) as List<KeyValuePair<int, string>>;
      }

      return ServerProxyCommon_Instance_GetPostInContractServiceList_Store;
    }

    private static void ServerProxyCommon_Instance_GetPostInContractServiceList()
    {
      int myID = ReturnedValue_curId;
      ReturnedValue[myID] = ServerProxyCommon.Instance.GetPostInContractServiceList();
    }

    /// <summary>
    /// Unlike the other caches this field is internal, so other code in the assembly can reset it
    /// to force a refetch or fill it directly.
    /// </summary>
    internal static DataSet ServerProxyCommon_Instance_GetCustomerAdditionalData_Store = null;

    public static DataSet ServerProxyCommon_Instance_GetCustomerAdditionalData(Window _write_this_here_)
    {
      if (ServerProxyCommon_Instance_GetCustomerAdditionalData_Store == null)
      {
        ServerProxyCommon_Instance_GetCustomerAdditionalData_Store =
          ThrowNewAsyncAction(_write_this_here_, "Получение дополнительной информации о заказчиках",
            ServerProxyCommon_Instance_GetCustomerAdditionalData) as DataSet;
      }

      return ServerProxyCommon_Instance_GetCustomerAdditionalData_Store;
    }

    private static void ServerProxyCommon_Instance_GetCustomerAdditionalData()
    {
      int myID = ReturnedValue_curId;
      ReturnedValue[myID] = ServerProxyCommon.Instance.GetCustomerAdditionalData();
    }

    private static MunicipalType[] ServerProxyCommon_Instance_GetMunicipalTypes_Store = null;

    public static MunicipalType[] ServerProxyCommon_Instance_GetMunicipalTypes(Window _write_this_here_)
    {
      if (ServerProxyCommon_Instance_GetMunicipalTypes_Store == null)
      {
        ServerProxyCommon_Instance_GetMunicipalTypes_Store =
          ThrowNewAsyncAction(_write_this_here_, "Получение дополнительной информации",
            ServerProxyCommon_Instance_GetMunicipalTypes) as MunicipalType[];
      }

      return ServerProxyCommon_Instance_GetMunicipalTypes_Store;
    }

    private static void ServerProxyCommon_Instance_GetMunicipalTypes()
    {
      int myID = ReturnedValue_curId;
      ReturnedValue[myID] = ServerProxyCommon.Instance.GetMunicipalTypes();
    }

    private static LegalAct[] ServerProxyCommon_Instance_GetLegalActs_Store = null;

    public static LegalAct[] ServerProxyCommon_Instance_GetLegalActs(Window _write_this_here_)
    {
      if (ServerProxyCommon_Instance_GetLegalActs_Store == null)
      {
        // This inline lambda follows the same contract as the named worker methods: it writes to
        // the slot of whichever id is current when it runs.
        ServerProxyCommon_Instance_GetLegalActs_Store =
          ThrowNewAsyncAction(_write_this_here_, "Получение дополнительной информации", () =>
          {
            ReturnedValue[ReturnedValue_curId] =
              ServerProxyCommon.Instance.GetLegalActs();
          })
            as LegalAct[];
      }

      return ServerProxyCommon_Instance_GetLegalActs_Store;
    }

    private static Region[] ServerProxyCommon_Instance_GetRegions_Store = null;

    public static Region[] ServerProxyCommon_Instance_GetRegions(Window _write_this_here_)
    {
      if (ServerProxyCommon_Instance_GetRegions_Store == null)
      {
        ServerProxyCommon_Instance_GetRegions_Store =
          ThrowNewAsyncAction(_write_this_here_, "Получение дополнительной информации", () =>
          {
            ReturnedValue[ReturnedValue_curId] =
              ServerProxyCommon.Instance.GetRegions();
          })
            as Region[];
      }

      return ServerProxyCommon_Instance_GetRegions_Store;
    }

    private static Area[] ServerProxyCommon_Instance_GetAreas_Store = null;

    public static Area[] ServerProxyCommon_Instance_GetAreas(Window _write_this_here_)
    {
      if (ServerProxyCommon_Instance_GetAreas_Store == null)
      {
        ServerProxyCommon_Instance_GetAreas_Store =
          ThrowNewAsyncAction(_write_this_here_, "Получение дополнительной информации", () =>
          {
            ReturnedValue[ReturnedValue_curId] =
              ServerProxyCommon.Instance.GetAreas();
          })
            as Area[];
      }

      return ServerProxyCommon_Instance_GetAreas_Store;
    }

    private static TradePlatform[] ServerProxyCommon_Instance_GetTradePlatforms_Store = null;

    public static TradePlatform[] ServerProxyCommon_Instance_GetTradePlatforms(Window _write_this_here_)
    {
      if (ServerProxyCommon_Instance_GetTradePlatforms_Store == null)
      {
        ServerProxyCommon_Instance_GetTradePlatforms_Store =
          ThrowNewAsyncAction(_write_this_here_, "Получение дополнительной информации", () =>
          {
            ReturnedValue[ReturnedValue_curId] =
              ServerProxyCommon.Instance.GetTradePlatforms();
          })
            as TradePlatform[];
      }

      return ServerProxyCommon_Instance_GetTradePlatforms_Store;
    }

    private static Preference[] ServerProxyCommon_Instance_FetchPreferences_Store = null;

    public static Preference[] ServerProxyCommon_Instance_FetchPreferences(Window _write_this_here_ = null)
    {
      if (ServerProxyCommon_Instance_FetchPreferences_Store == null)
      {
        ServerProxyCommon_Instance_FetchPreferences_Store =
          ThrowNewAsyncAction(_write_this_here_, "Получение информации о преимуществах", () =>
          {
            ReturnedValue[ReturnedValue_curId] =
              ServerProxyCommon.Instance.FetchPreferences();
          }) as Preference[];
      }

      return ServerProxyCommon_Instance_FetchPreferences_Store;
    }

    private static Preference[] ServerProxyCommon_Instance_FetchConstraint_Store = null;

    /// <summary>
    /// Stores its result as Preference[], the same type as the preferences cache above, but keeps
    /// it in a separate field.
    /// </summary>
    public static Preference[] ServerProxyCommon_Instance_FetchConstraint(Window _write_this_here_ = null)
    {
      if (ServerProxyCommon_Instance_FetchConstraint_Store == null)
      {
        ServerProxyCommon_Instance_FetchConstraint_Store =
          ThrowNewAsyncAction(_write_this_here_, "Получение информации об ограничениях", () =>
          {
            ReturnedValue[ReturnedValue_curId] =
              ServerProxyCommon.Instance.FetchConstraint();
          }) as Preference[];
      }

      return ServerProxyCommon_Instance_FetchConstraint_Store;
    }

    #endregion

    #region Межпоточная магия

    /// <summary>
    /// A Windows Forms timer that ticks on the UI thread and polls the worker. It is non-null only
    /// while a wait window is open.
    /// </summary>
    private static Timer ThreadTimer = null;

    /// <summary>
    /// Holds the params array of the current ThrowNewAsyncAction call. The worker delegate takes no
    /// arguments, so it reads its inputs from here.
    /// </summary>
    public static object[] InputedValues = null;

    /// <summary>
    /// Cleared at the start of every call, then given one null slot keyed by that call's id.
    /// </summary>
    public static Dictionary<int, object> ReturnedValue = new Dictionary<int, object>();

    /// <summary>
    /// Collects error messages from the worker and from an interrupt. They are shown as one message
    /// box after the wait window closes, then cleared.
    /// </summary>
    public static List<string> ReturnedException = new List<string>();

    /// <summary>
    /// The id of the call in progress. Workers index ReturnedValue with it, and a worker compares
    /// it with its own captured id before recording an error.
    /// </summary>
    public static int ReturnedValue_curId;

    private static long? __MaxForProgress = null;

    /// <summary>
    /// Setting a value resets CurForProgress to 0. While the value is non-null, each tick shows a
    /// percentage computed from CurForProgress.
    /// </summary>
    public static long? MaxForProgress
    {
      get { return __MaxForProgress; }
      set
      {
        __MaxForProgress = value;
        CurForProgress = 0;
      }
    }

    public static long CurForProgress;

    private static int ThrowNewAsyncAction_Counter = 0;

    /// <summary>
    /// A one-shot flag that ThrowNewAsyncAction reads and resets at once. Setting it to true adds
    /// the interrupt button to the next call only.
    /// </summary>
    public static bool ThrowNewAsyncAction_CanInterrupt = false;

    /// <summary>
    /// Blocks the caller in ShowDialog until the worker thread ends or the user interrupts. It
    /// returns whatever the worker stored in its slot, or null after an interrupt.
    /// </summary>
    public static object ThrowNewAsyncAction(Window _write_this_here_, string description, Action d,
      params object[] inpt)
    {
      // The flag is reset before the busy check, so even a call that is rejected as busy consumes
      // it.
      bool CanInterrupt = ThrowNewAsyncAction_CanInterrupt;
      ThrowNewAsyncAction_CanInterrupt = false;

      // ThreadTimer is non-null only while a wait window is open. It is the busy marker that
      // rejects a nested or concurrent call, before it can change the id the open call reads.
      if (ThreadTimer != null)
        throw new Exception("{Документация по торгам в данный момент занята другим процессом}");

      // Each call gets a new id: the first call gets 0, the next 1, and so on.
      ReturnedValue_curId = ThrowNewAsyncAction_Counter++;
      var wnd = _write_this_here_;

      // Goes through the property, so CurForProgress is also reset to 0 and the window shows plain
      // text until a worker sets a maximum.
      MaxForProgress = null;

      {
        // The slot is added up front so the lookup at the end finds the key. A worker that stores
        // nothing yields null.
        ReturnedValue.Clear();
        ReturnedValue.Add(ReturnedValue_curId, null);
        InputedValues = inpt;

        ReturnedException.Clear();

        // Created before the window is shown, so any nested call made while the dialog runs hits
        // the busy check.
        ThreadTimer = new Timer();
        var waitwin = new Wnd_WaitForm();
        if (!ReferenceEquals(wnd, null))
        {
          waitwin.Owner = wnd;
          waitwin.WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }

        waitwin.Text = description;
        // The close button is built as a factory and gets a click handler, but it is only added to
        // the window's grid when interruption is allowed.
        var btn = new FrameworkElementFactory(typeof(Button));
        btn.SetValue(FrameworkElement.MarginProperty, new Thickness(0, -8, -12, 0));
        btn.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Right);
        btn.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Top);
        btn.SetValue(FrameworkElement.ToolTipProperty, "Прервать операцию");
        if (CanInterrupt)
          waitwin.mgrid.AppendChild(btn);
        // The action runs on this separate thread, not on the UI thread. myId captures the call's
        // id when the thread starts.
        var thr = new Thread(() =>
        {
          int myId = ReturnedValue_curId;
          try
          {
            d();
          }
          catch (Exception e)
          {
            // An error is recorded only if this thread still belongs to the current call. After an
            // interrupt a new call may be running under a new id, and a late error from the old
            // thread must not show up in its list.
            if (ReturnedValue_curId == myId)
              ReturnedException.Add(e.Message);
          }
        });
        thr.Start();
        var interupt = false;
        // On interrupt: polling stops, all results are dropped, and the window closes, which the
        // Closing check allows once interupt is true. The notice is inserted first, so it heads
        // the error list. The worker thread is left running.
        btn.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler((oo, ee) =>
        {
          ThreadTimer.Stop();
          interupt = true;
          ReturnedValue[ReturnedValue_curId] = null;
          ReturnedValue.Clear();
          waitwin.Close();
          ReturnedException.Insert(0,
            "Операция была прервана, возможно, лучше нажать \"обновить\" для перезагрузки рабочих данных");
        }));
        // Keeps the wait window open, including when the user closes it from the title bar, while
        // the worker is alive and no interrupt happened.
        waitwin.Closing += (o, ee) =>
        {
          if (thr.IsAlive && !interupt)
            ee.Cancel = true;
        };
        ThreadTimer.Tick += (o, ee) =>
        {
          // Every tick sets the polling interval to 100 ms.
          ThreadTimer.Interval = 100;
          if (MaxForProgress != null)
          {
            string TxtAdd = "";

            if (!string.IsNullOrWhiteSpace(description))
              TxtAdd = TxtAdd + description + " ";

            // Computes the percent with decimal division and truncates it. With CurForProgress 25
            // and MaxForProgress 200, the ratio is 0.125, times 100 gives 12.5, and the text
            // becomes the description plus "12%".
            TxtAdd = TxtAdd + "" + ((int)(((decimal)CurForProgress / (decimal)MaxForProgress.Value) * 100)).ToString() +
                     "%";
            waitwin.Text = TxtAdd;
          }

          // Once the worker has ended, Closing no longer cancels, so this Close succeeds and
          // ShowDialog returns.
          if (!thr.IsAlive)
          {
            ThreadTimer.Stop();
            waitwin.Close();
          }
        };
        ThreadTimer.Start();
        waitwin.ShowDialog();
        // Clears the busy marker so the next call is accepted.
        ThreadTimer = null;
        if (ReturnedException.Count > 0)
        {
          if (ReturnedException.Count > 1)
          {
            // Aggregate starts from the first message and adds the counter before each later one.
            // For three errors a, b and c the text is "(1). a", "(2). b", "(3). c", one per line.
            int counterofError = 1;
            DXMessageBox.Show(wnd, "В результате обработки возникли следующие ошибки:\r\n" + "(1). " +
                                   ReturnedException.Aggregate((x, y) => x + "\r\n" + "(" + ++counterofError + "). " +
                                                                         y));
          }
          else
          {
            DXMessageBox.Show(wnd, ReturnedException[0]);
          }

          ReturnedException.Clear();
        }

        // Normal completion returns the slot, which the caller casts with 'as'. After an interrupt
        // the dictionary is cleared again and null is returned.
        if (!interupt)
          return ReturnedValue[ReturnedValue_curId];
        ReturnedValue.Clear();
      }

      return null;
    }

    #endregion

    #region Хрень

    /// <summary>
    /// Chooses how to set the owner from the runtime type of the argument. Types other than Window,
    /// UserControl or IWin32Window are ignored.
    /// </summary>
    public static void Owner(Window window, object something)
    {
      if (something is Window)
      {
        window.Owner = something as Window;
        return;
      }

      if (something is UserControl)
      {
        _Owner(window, something as UserControl);
        return;
      }

      if (something is IWin32Window)
      {
        _Owner(window, something as IWin32Window);
        return;
      }
    }

    /// <summary>
    /// Follows a UserControl hosted in Windows Forms up to its Form: the parent's keyboard input
    /// site, then its HwndSource sink, then the handle, the Control and the Form. Any missing link
    /// returns without setting an owner, and exceptions are swallowed.
    /// </summary>
    private static void _Owner(Window window, UserControl uc)
    {
      try
      {
        var parent = uc.Parent as FrameworkElement;
        if (!(parent is IKeyboardInputSite))
          return;
        var inputSite = parent as IKeyboardInputSite;
        if (inputSite == null)
          return;
        var sink = inputSite.Sink;
        if (sink == null || !(sink is HwndSource))
          return;
        var hwndSource = sink as HwndSource;
        if (hwndSource == null)
          return;
        var handle = hwndSource.Handle;
        var control = Control.FromChildHandle(handle);
        if (control == null)
          return;
        var form = control.FindForm();
        if (form != null)
          _Owner(window, form);
      }
      catch
      {
      }
    }

    /// <summary>
    /// Sets the owner by native handle, which lets a Windows Forms window own a WPF window.
    /// </summary>
    private static void _Owner(Window window, IWin32Window iWin32)
    {
      var winInteropHelper = new WindowInteropHelper(window);
      winInteropHelper.Owner = iWin32.Handle;
    }

    #endregion

    #region Сохранение позиции и размера окна

    /// <summary>
    /// Очистить позицию окна и размера(для дебага)
    /// </summary>
    public static void _Clear_SetStartPosAndSize_SetColWidths()
    {
      // Saving right after clearing rewrites both files with only a root element. Windows opened
      // afterwards keep their default size, position and column widths.
      SetStartPosAndSize_IsNormalState.Clear();
      SetStartPosAndSize_Pos.Clear();
      SetStartPosAndSize_Size.Clear();
      SetStartPosAndSize_Save();

      SetColWidths_Width.Clear();
      SetColWidths_Save();
    }

    /// <summary>
    /// The three maps share the same window key. For Size, the Point's X holds width and Y holds
    /// height.
    /// </summary>
    private static Dictionary<string, bool> SetStartPosAndSize_IsNormalState = new Dictionary<string, bool>();
    private static Dictionary<string, Point> SetStartPosAndSize_Pos = new Dictionary<string, Point>();
    private static Dictionary<string, Point> SetStartPosAndSize_Size = new Dictionary<string, Point>();

    /// <summary>
    /// Set before the file is read, so a failed read is not retried in this process.
    /// </summary>
    private static bool SetStartPosAndSize_IsLoaded = false;

    /// <summary>
    /// Загрузка позиции и размера
    /// </summary>
    private static void SetStartPosAndSize_Loaded()
    {
      SetStartPosAndSize_IsLoaded = true;
      if (!Directory.Exists("Params"))
        Directory.CreateDirectory("Params");
      if (!File.Exists("Params\\SetStartPosAndSize.xml"))
        return;
      try
      {
        var xml = new XmlDocument();
        xml.Load("params\\SetStartPosAndSize.xml");

        int version = 0;
        if (xml.DocumentElement.HasAttribute("version"))
          version = int.Parse(xml.DocumentElement.GetAttribute("version"));

        // Each child element is one window key, and the first entry for a key wins. A missing or
        // bad attribute throws, which stops the loop; entries read before it stay loaded.
        foreach (XmlElement xmlel in xml.DocumentElement.ChildNodes)
        {
          string wndname = xmlel.Name;
          if (!SetStartPosAndSize_IsNormalState.ContainsKey(wndname))
            SetStartPosAndSize_IsNormalState.Add(wndname,
              bool.Parse(xmlel.GetAttribute("IsNormalState")));

          if (!SetStartPosAndSize_Pos.ContainsKey(wndname))
            SetStartPosAndSize_Pos.Add(wndname,
              new Point(int.Parse(xmlel.GetAttribute("Pos_X")), int.Parse(xmlel.GetAttribute("Pos_Y"))));
          if (!SetStartPosAndSize_Size.ContainsKey(wndname))
            SetStartPosAndSize_Size.Add(wndname,
              new Point(int.Parse(xmlel.GetAttribute("Size_X")), int.Parse(xmlel.GetAttribute("Size_Y"))));
        }
      }
      catch
      {
      }
    }

    /// <summary>
    /// Rebuilds the whole file from the maps, so entries for every window are written. Element
    /// names are the keys, which is why keys carry the "obj_" prefix.
    /// </summary>
    private static void SetStartPosAndSize_Save()
    {
      try
      {
        var xml = new XmlDocument();
        xml.AppendChild(xml.CreateElement("root"));
        xml.DocumentElement.Attributes.Append(CreateAttrib(xml.DocumentElement, "version", "0"));
        // Pos and Size are written only when present. IsNormalState decides which keys appear in
        // the file.
        var allK = new List<string>(SetStartPosAndSize_IsNormalState.Keys);
        foreach (var key in allK)
        {
          var xmlel = xml.CreateElement(key);
          xml.DocumentElement.AppendChild(xmlel);
          xmlel.Attributes.Append(CreateAttrib(xmlel, "IsNormalState",
            SetStartPosAndSize_IsNormalState[key].ToString()));
          if (SetStartPosAndSize_Pos.ContainsKey(key))
          {
            xmlel.Attributes.Append(CreateAttrib(xmlel, "Pos_X", SetStartPosAndSize_Pos[key].X.ToString()));
            xmlel.Attributes.Append(CreateAttrib(xmlel, "Pos_Y", SetStartPosAndSize_Pos[key].Y.ToString()));
          }

          if (SetStartPosAndSize_Size.ContainsKey(key))
          {
            xmlel.Attributes.Append(CreateAttrib(xmlel, "Size_X", SetStartPosAndSize_Size[key].X.ToString()));
            xmlel.Attributes.Append(CreateAttrib(xmlel, "Size_Y", SetStartPosAndSize_Size[key].Y.ToString()));
          }
        }

        if (!Directory.Exists("params"))
          Directory.CreateDirectory("params");
        xml.Save("Params\\SetStartPosAndSize.xml");
      }
      catch
      {
      }
    }

    /// <summary>
    /// Only creates the attribute from the element's owner document; the caller appends it.
    /// </summary>
    public static XmlAttribute CreateAttrib(XmlElement xmlel, string xmlname, string xmlvalue)
    {
      var xmlattr = xmlel.OwnerDocument.CreateAttribute(xmlname);
      xmlattr.Value = xmlvalue;
      return xmlattr;
    }

    /// <summary>
    /// Builds a key of digits and underscores from a string: each character adds "_" and its code,
    /// so 'W' (87) adds "_87". Different strings give different keys, and with the "obj_" prefix
    /// the key is usable as an XML element name.
    /// </summary>
    private static string myGetHash(string inp)
    {
      string res = "";

      var bytes = inp;

      foreach (var b in bytes)
        res = res + "_" + (int)b;

      return res;
    }

    /// <summary>
    /// Установить позицию и размер окна
    /// </summary>
    /// <param name="wnd"></param>
    public static void SetStartPosAndSize(Window wnd)
    {
      // The file is read once, on the first window that asks for placement.
      if (!SetStartPosAndSize_IsLoaded)
        SetStartPosAndSize_Loaded();
      // Keys come from the runtime type name. Plain Window instances all share one type, so they
      // are told apart by Name, and unnamed plain windows are not tracked.
      var wndname = wnd.GetType().ToString();
      if (wndname == "Window" || wndname == "System.Windows.Window")
      {
        if (string.IsNullOrWhiteSpace(wnd.Name))
          return;
        wndname = "WindowName" + wnd.Name;
      }

      // For a type named "A.B" the key is "obj__65_46_66".
      var wnd_full_name = "obj_" + myGetHash(wndname);

      try
      {
        // Restores only if the window was last closed in Normal state. Position needs both
        // coordinates at least 0 and size needs both sides above 100; otherwise the WPF defaults
        // stay.
        if (SetStartPosAndSize_IsNormalState.ContainsKey(wnd_full_name))
          if (SetStartPosAndSize_IsNormalState[wnd_full_name])
          {
            if (SetStartPosAndSize_Pos.ContainsKey(wnd_full_name))
              if (SetStartPosAndSize_Pos[wnd_full_name].X >= 0)
                if (SetStartPosAndSize_Pos[wnd_full_name].Y >= 0)
                {
                  wnd.WindowStartupLocation = WindowStartupLocation.Manual;
                  wnd.Top = SetStartPosAndSize_Pos[wnd_full_name].Y;
                  wnd.Left = SetStartPosAndSize_Pos[wnd_full_name].X;
                }

            if (SetStartPosAndSize_Size.ContainsKey(wnd_full_name))
              if (SetStartPosAndSize_Size[wnd_full_name].X > 100)
                if (SetStartPosAndSize_Size[wnd_full_name].Y > 100)
                {
                  wnd.SizeToContent = SizeToContent.Manual;
                  wnd.Height = SetStartPosAndSize_Size[wnd_full_name].Y;
                  wnd.Width = SetStartPosAndSize_Size[wnd_full_name].X;
                }
          }
      }
      catch
      {
      }

      // On close, the entries for this key are replaced with the current state and the file is
      // rewritten. Left, Top, Width and Height are truncated to int. A maximized window stores
      // false, so the next open skips the restore.
      wnd.Closed += (oo, ee) =>
      {
        try
        {
          // Old entries are removed so the Add calls below do not throw on an existing key.
          while (SetStartPosAndSize_IsNormalState.ContainsKey(wnd_full_name))
            SetStartPosAndSize_IsNormalState.Remove(wnd_full_name);
          while (SetStartPosAndSize_Pos.ContainsKey(wnd_full_name))
            SetStartPosAndSize_Pos.Remove(wnd_full_name);
          while (SetStartPosAndSize_Size.ContainsKey(wnd_full_name))
            SetStartPosAndSize_Size.Remove(wnd_full_name);
          SetStartPosAndSize_IsNormalState.Add(wnd_full_name, wnd.WindowState == WindowState.Normal);
          SetStartPosAndSize_Pos.Add(wnd_full_name, new Point((int)wnd.Left, (int)wnd.Top));
          SetStartPosAndSize_Size.Add(wnd_full_name, new Point((int)wnd.Width, (int)wnd.Height));
          SetStartPosAndSize_Save();
        }
        catch
        {
        }
      };
    }

    #endregion

    #region Запоминание ширин колонок

    /// <summary>
    /// Keyed by the window type plus grid name. Each value holds one (caption key, width) pair per
    /// column.
    /// </summary>
    private static Dictionary<string, KeyValuePair<string, int>[]> SetColWidths_Width =
      new Dictionary<string, KeyValuePair<string, int>[]>();

    private static bool SetColWidths_IsLoaded = false;

    private static void SetColWidths_Loaded()
    {
      SetColWidths_IsLoaded = true;
      if (!Directory.Exists("Params"))
        Directory.CreateDirectory("Params");
      if (!File.Exists("Params\\SetColWidths.xml"))
        return;
      try
      {
        var xml = new XmlDocument();
        xml.Load("params\\SetColWidths.xml");
        int version = 0;
        if (xml.DocumentElement.HasAttribute("version"))
          version = int.Parse(xml.DocumentElement.GetAttribute("version"));

        foreach (XmlElement xmlel in xml.DocumentElement.ChildNodes)
        {
          string wndname = xmlel.Name;
          // Only files with version 1, the version SetColWidths_Save writes, are read. A file with
          // no version or another version loads nothing.
          if (version == 1)
            if (!SetColWidths_Width.ContainsKey(wndname))
            {
              var hh = new List<KeyValuePair<string, int>>();
              foreach (XmlElement xmlel2 in xmlel.ChildNodes)
              {
                // A column whose Width attribute does not parse as int is skipped.
                int ttotal = -1;
                if (int.TryParse(xmlel2.GetAttribute("Width"), out ttotal))
                  hh.Add(new KeyValuePair<string, int>(xmlel2.Name, ttotal));
              }

              SetColWidths_Width.Add(wndname, hh.ToArray());
            }
        }
      }
      catch
      {
      }
    }

    private static void SetColWidths_Save()
    {
      try
      {
        var xml = new XmlDocument();
        xml.AppendChild(xml.CreateElement("root"));
        xml.DocumentElement.Attributes.Append(CreateAttrib(xml.DocumentElement, "version", "1"));
        foreach (var x in SetColWidths_Width.Keys)
        {
          var xmlel = xml.CreateElement(x);
          xml.DocumentElement.AppendChild(xmlel);
          if (SetColWidths_Width[x].Length > 0)
            foreach (var key in SetColWidths_Width[x])
            {
              // Null keys come from columns that had no text caption when their window closed;
              // they are left out of the file.
              if (key.Key == null)
                continue;
              var edrp = xml.CreateElement(key.Key);
              xmlel.AppendChild(edrp);
              edrp.Attributes.Append(CreateAttrib(edrp, "Width", key.Value.ToString()));
            }
        }

        if (!Directory.Exists("params"))
          Directory.CreateDirectory("params");
        xml.Save("Params\\SetColWidths.xml");
      }
      catch
      {
      }
    }

    /// <summary>
    /// Does nothing for a grid without a Name. Columns are matched by the key of their caption
    /// rather than by index, so reordered columns keep their widths.
    /// </summary>
    public static void SetColWidths(Window wnd, GridControl grid)
    {
      if (!SetColWidths_IsLoaded)
        SetColWidths_Loaded();

      if (string.IsNullOrWhiteSpace(grid.Name))
        return;
      var wnd_full_name = "obj_" + myGetHash(wnd.GetType().ToString()) + "_" + myGetHash(grid.Name.ToString());

      try
      {
        if (SetColWidths_Width.ContainsKey(wnd_full_name))
          for (int i = 0; i < grid.Columns.Count; i++)
          {
            string HeaderCap_name;
            if (!string.IsNullOrWhiteSpace(grid.Columns[i].HeaderCaption as string))
            {
              HeaderCap_name = "obj_" + myGetHash(grid.Columns[i].HeaderCaption as string);
              if (SetColWidths_Width[wnd_full_name].Any(x => x.Key == HeaderCap_name))
              {
                // When two columns share a caption, both get the first stored width. Widths
                // outside 15..700 are ignored and the column keeps its current width.
                var ww = SetColWidths_Width[wnd_full_name].First(x => x.Key == HeaderCap_name).Value;
                if (ww >= 15)
                  if (ww <= 700)
                    grid.Columns[i].Width = ww;
              }
            }
          }
      }
      catch
      {
      }

      // On close, the array is rebuilt with one slot per column. Columns without a text caption
      // keep the default pair with a null key, which the save skips. ActualHeaderWidth is
      // truncated to int.
      wnd.Closed += (oo, ee) =>
      {
        try
        {
          while (SetColWidths_Width.ContainsKey(wnd_full_name))
            SetColWidths_Width.Remove(wnd_full_name);
          SetColWidths_Width.Add(wnd_full_name, new KeyValuePair<string, int>[grid.Columns.Count]);
          for (int i = 0; i < grid.Columns.Count; i++)
          {
            if (!string.IsNullOrWhiteSpace(grid.Columns[i].HeaderCaption as string))
              SetColWidths_Width[wnd_full_name][i] =
                new KeyValuePair<string, int>("obj_" + myGetHash(grid.Columns[i].HeaderCaption as string),
                  (int)grid.Columns[i].ActualHeaderWidth);
          }

          SetColWidths_Save();
        }
        catch
        {
        }
      };
    }

    #endregion

    /// <summary>
    /// Returns null when no register data is loaded or no register matches. The name comparison
    /// uses string Equals, which is exact and case-sensitive.
    /// </summary>
    public static RegisterDataClass GetRegisterData(string registerName)
    {
      var reg = RegistersData;
      if (reg == null)
        return null;
      return reg.FirstOrDefault(registerData => registerData.RegisterName.Equals(registerName));
    }
  }
}
