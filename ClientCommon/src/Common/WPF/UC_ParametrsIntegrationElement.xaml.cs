/*
 * Shows one integration parameter, found by name in a shared array of ParametrsIntegration loaded
 * from the server, and fills its text or checkbox state according to that parameter's calc type.
 * The callbacks for the name, the edit flag, the customer id, the head attributes and Finger all
 * lead into UpdateByDocument_Attrib, which recomputes Value and Value_IsChecked through
 * ParametrsIntegration helpers. Read-only state, background and tooltips are computed getters that
 * update when PropertyChanged is raised, often with a null name so every binding re-reads. All
 * instances share the static cache, which reloads when it is empty or more than ten minutes old.
 */
namespace Velvotra.Common.WPF
{
    using Velvotra.Common;
    using Velvotra.Common.WPF.Tools;
    using Velvotra.Messages.Entities;
    using Velvotra.Security;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    /// <summary>
    /// Логика взаимодействия для UC_ParametrsIntegrationElement.xaml
    /// </summary>
    public partial class UC_ParametrsIntegrationElement : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Time of the last cache load, shared by every instance. MinValue means nothing has been
        /// loaded yet, so the first read of parametrsIntegration goes to the server.
        /// </summary>
        public static DateTime parametrsIntegration_LastLoadedDateTime = DateTime.MinValue;
        /// <summary>
        /// Shared parameter array. Null makes the next read of parametrsIntegration fetch it from
        /// the server.
        /// </summary>
        private static ParametrsIntegration[] _parametrsIntegration = null;

        /// <summary>
        /// Copy of the last value passed to the IsCanEditableByUser setter. The getter reads the
        /// dependency property, not this field.
        /// </summary>
        private bool _IsCanEditableByUser;

        /// <summary>
        /// Copy of the last name passed to the ParametrName setter. It is read only by the
        /// tooltip's "not found" message.
        /// </summary>
        private string _parametrName;
        private string _ValueTextBox;

        private bool? _Value_IsCheckedCheckBox;

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// A null name tells WPF bindings that every property on the control has changed. Several
        /// setters below rely on this to refresh all derived getters at once.
        /// </summary>
        private void OnPropertyChanged(string name)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        public UC_ParametrsIntegrationElement() : base()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Replaces the shared cache and stamps it with the current time, so reads over the next
        /// ten minutes use this array without a server call. Passing null makes the next read fetch
        /// from the server.
        /// </summary>
        public static void _parametrsIntegration_Set(ParametrsIntegration[] parametrs)
        {
            parametrsIntegration_LastLoadedDateTime = DateTime.Now;
            _parametrsIntegration = parametrs;
        }

        /// <summary>
        /// Every instance reads this, and so does the static GetValue, so a reload here changes the
        /// parameters seen by all controls.
        /// </summary>
        public static ParametrsIntegration[] parametrsIntegration
        {
            get
            {
                // The age check is strictly greater than 10 minutes. For example, data loaded at
                // minute 0 and read at minute 11 is 11 minutes old and is fetched again, while a
                // read at exactly minute 10 reuses the cache.
                if (_parametrsIntegration == null
                    || (DateTime.Now - parametrsIntegration_LastLoadedDateTime).TotalMinutes > 10)
                {
                    _parametrsIntegration = ServerProxyCommon.Instance.GetParametrsIntegration();
                    parametrsIntegration_LastLoadedDateTime = DateTime.Now;
                }

                return _parametrsIntegration;
            }
        }

        /// <summary>
        /// Asks the parameter itself, passing the current edit flag, so the answer can depend on
        /// whether the window is locked. It is false when no parameter matches the name.
        /// </summary>
        public bool IsConstantText
        {
            get
            {
                return this.Parametr?.IsConstantText(this.IsCanEditableByUser) ?? false;
            }
        }
        /// <summary>
        /// This and the next IsOnly getters compare CalcType with a fixed key, ignoring case under
        /// the current culture. Unlike the Is getters, they ignore the edit flag. They are false
        /// when there is no parameter.
        /// </summary>
        public bool IsOnlyConstantText
        {
            get
            {
                return this.Parametr?.CalcType.Equals("constanttext", StringComparison.CurrentCultureIgnoreCase) ?? false;
            }
        }
        public bool IsOnlyUserFreeEditText
        {
            get
            {
                return this.Parametr?.CalcType.Equals("userfreeedittext", StringComparison.CurrentCultureIgnoreCase) ?? false;
            }
        }
        public bool IsOnlyAttribSequence
        {
            get
            {
                return this.Parametr?.CalcType.Equals("document_attribsequence", StringComparison.CurrentCultureIgnoreCase) ?? false;
            }
        }
        public bool IsOnlyCalc
        {
            get
            {
                return this.Parametr?.CalcType.Equals("calc", StringComparison.CurrentCultureIgnoreCase) ?? false;
            }
        }

        public bool IsOnlyCalcSewedCode
        {
            get
            {
                return this.Parametr?.CalcType.Equals("calcsewedcode", StringComparison.CurrentCultureIgnoreCase) ?? false;
            }
        }

        /// <summary>
        /// Like IsConstantText, this and the next two getters call the parameter's own test with
        /// the current edit flag and fall back to false.
        /// </summary>
        public bool IsUserFreeEditText
        {
            get
            {
                return this.Parametr?.IsUserFreeEditText(this.IsCanEditableByUser) ?? false;
            }
        }
        public bool IsDocument_AttribSequence
        {
            get
            {
                return this.Parametr?.IsDocument_AttribSequence(this.IsCanEditableByUser) ?? false;
            }
        }
        public bool IsCalc
        {
            get
            {
                return this.Parametr?.IsCalc(this.IsCanEditableByUser) ?? false;
            }
        }

        public bool IsCalcSewedCode
        {
            get
            {
                return this.Parametr?.IsCalcSewedCode(this.IsCanEditableByUser) ?? false;
            }
        }
        /// <summary>
        /// Used only by the constant-text branch of ValueIsReadOnly to decide whether a constant
        /// value may still be edited.
        /// </summary>
        private bool IsReadOnlySpecialParametrIntegration
        {
            get
            {
                return ParametrsIntegration.IsReadOnlySpecialRequirements(this.Parametr);
            }
        }
        /// <summary>
        /// Searches the shared array on every read. It goes through the parametrsIntegration
        /// getter, so any read can trigger a server reload. Names must match exactly, the first
        /// match wins, and null means no match.
        /// </summary>
        public ParametrsIntegration Parametr
        {
            get
            {
                return parametrsIntegration.FirstOrDefault(x => x.Name == this.ParametrName);
            }
        }


        #region ==========  IsCanEditableByUser  ==========
        /// <summary>
        /// The setter stores the value, recomputes the shown value and then refreshes all bindings.
        /// The recompute must come first so that the refreshed getters see the new value.
        /// </summary>
        public bool IsCanEditableByUser
        {
            get
            {
                return (bool)this.GetValue(UC_ParametrsIntegrationElement.IsCanEditableByUserProperty);
            }
            set
            {
                _IsCanEditableByUser = value;
                this.SetValue(UC_ParametrsIntegrationElement.IsCanEditableByUserProperty, value);
                this.UpdateByDocument_Attrib();

                this.OnPropertyChanged(null);
            }
        }
        /// <summary>
        /// Defaults to false, so a new control is locked and read-only until the flag is set.
        /// </summary>
        public static readonly DependencyProperty IsCanEditableByUserProperty = DependencyProperty.Register(
            "IsCanEditableByUser",
            typeof(bool),
            typeof(UC_ParametrsIntegrationElement),
            new FrameworkPropertyMetadata(
                false,
                new PropertyChangedCallback(IsCanEditableByUserPropertyChanged)
                ));
        /// <summary>
        /// Forwards to the CLR setter, so a change made through a binding or a style also runs the
        /// update and notifications, not only a direct assignment.
        /// </summary>
        private static void IsCanEditableByUserPropertyChanged(DependencyObject depObj,
            DependencyPropertyChangedEventArgs e)
        {
            UC_ParametrsIntegrationElement control = (UC_ParametrsIntegrationElement)depObj;
            control.IsCanEditableByUser = (bool)e.NewValue;
        }
        #endregion ==========  IsCanEditableByUser  ==========


        #region ==========  ParametrName  ==========
        /// <summary>
        /// Changing the name switches which parameter the control shows. The setter recomputes the
        /// value and then refreshes every binding.
        /// </summary>
        public string ParametrName
        {
            get
            {
                return (string)this.GetValue(UC_ParametrsIntegrationElement.ParametrNameProperty);
            }
            set
            {
                _parametrName = value;
                this.SetValue(UC_ParametrsIntegrationElement.ParametrNameProperty, value);
                this.UpdateByDocument_Attrib();

                this.OnPropertyChanged(null);
            }
        }
        /// <summary>
        /// Defaults to null, so Parametr is null and UpdateByDocument_Attrib returns at once until
        /// a name is assigned.
        /// </summary>
        public static readonly DependencyProperty ParametrNameProperty = DependencyProperty.Register(
            "ParametrName",
            typeof(string),
            typeof(UC_ParametrsIntegrationElement),
            new FrameworkPropertyMetadata(
                default(string),
                new PropertyChangedCallback(ParametrNamePropertyChanged)
                ));
        private static void ParametrNamePropertyChanged(DependencyObject depObj,
            DependencyPropertyChangedEventArgs e)
        {
            UC_ParametrsIntegrationElement control = (UC_ParametrsIntegrationElement)depObj;
            control.ParametrName = e.NewValue?.ToString();
        }
        #endregion ==========  ParametrName  ==========

        /// <summary>
        /// Builds the tooltip in up to four parts: a length counter for text fields, a lock notice,
        /// the name and logic text for users allowed the Operators/UseDocumentsPatternDirectory
        /// permission, and the parameter's comment. For example, Value "abcd" with MaxLength 50
        /// gives "4 / 50". A null Value gives " / 50".
        /// </summary>
        public string ParametrToolTip
        {
            get
            {
                String tt = "";

                if (!this.IsCheckBox
                    && this.Parametr != null)
                {
                    tt = this.Value?.Length.ToString() + " / " + this.Parametr?.MaxLength;
                }

                // The lock notice is appended whenever editing is off, even when the counter part
                // is empty.
                if (!this.IsCanEditableByUser)
                {
                    tt += "\r\nОкно в режиме блокировки. Элемент не активен.";
                }

                if (PermissionSet.LocalPermissions["Operators", "UseDocumentsPatternDirectory"])
                {
                    tt = tt + "\r\n" + this.ParametrName + "\r\n";
                    tt = tt + this.Parametr?.LogicAsString + "\r\n";
                    if (this.Parametr == null)
                    {
                        // Reached only for permitted users when the name has no match. It reports
                        // the name from the setter's field.
                        tt = tt + "\r\n" + "не найден элемент привязки параметра системы АИС ГОСЗАКАЗ " + this._parametrName;
                    }
                }

                // Tooltip comments store line breaks as literal backslash sequences. Replacing
                // "\\r\\n" before "\\n" keeps a stored CR-LF pair whole. In the other order, the
                // "\\n" inside it would be replaced first and leave a stray backslash-r.
                tt = tt + "\r\n" + this.Parametr?.ToolTipComment?.Replace("\\r\\n", "\r\n").Replace("\\n", "\n");

                // Returning null instead of an empty or blank string stops WPF from showing an
                // empty tooltip box.
                if (String.IsNullOrWhiteSpace(tt))
                {
                    return null;
                }
                else
                {
                    return tt.Trim();
                }
            }
        }

        #region ==========  ValueToolTip  ==========
        public string ValueToolTip
        {
            get
            {
                // A blank value gives null so that no empty tooltip appears. Otherwise the full
                // value is shown, which helps with long text cut off in the field.
                if (String.IsNullOrWhiteSpace(this.Value))
                {
                    return null;
                }
                else
                {
                    return this.Value;
                }
            }
        }
        #endregion ==========  ValueToolTip  ==========

        #region ==========  ValueBackground  ==========
        public Brush ValueBackground
        {
            get
            {
                // Editable fields are white and read-only fields light grey. The grey brush is
                // created anew on each read.
                if (!this.ValueIsReadOnly)
                {
                    return Brushes.White;
                }
                else
                {
                    return new SolidColorBrush(Color.FromRgb(220, 220, 220));
                }
            }
        }
        #endregion ==========  ValueBackground  ==========

        /// <summary>
        /// Checked in order: a locked window is always read-only, an unknown parameter is editable,
        /// then the calc type decides. Types not listed below, such as free-edit text, are
        /// editable.
        /// </summary>
        public bool ValueIsReadOnly
        {
            get
            {
                if (!this.IsCanEditableByUser)
                {
                    return true;
                }

                if (this.Parametr == null)
                {
                    return false;
                }

                if (this.IsConstantText)
                {
                    // A constant stays editable when it is a checkbox whose parameter has no
                    // preset check state, or when the special requirements do not mark it
                    // read-only. Otherwise it is locked.
                    if ((this.IsCheckBox && !this.Parametr.Value_IsChecked.HasValue)
                        || !this.IsReadOnlySpecialParametrIntegration)
                    {
                        return false;
                    }
                    return true;
                }

                else if (this.IsDocument_AttribSequence)
                {
                    // The sequence is evaluated with the real edit flag, the customer id and the
                    // head attributes, so the answer can change when any of them changes.
                    Tuple<bool?, string>[] seq = ParametrsIntegration.UpdateByDocument_Attrib_GetSequence(
                        this.Parametr,
                        this.IsCanEditableByUser,
                        this.Document_attribsCustomerId,
                        this.Document_attribs_HeadAttributes);
                    // A null sequence always locks the field. An empty sequence unlocks it only
                    // when Document_AttribSequenceAllowEditIfEmpty is true. Any sequence with
                    // items locks it.
                    if (seq == null)
                    {
                        return true;
                    }
                    else if (seq.Length == 0)
                    {
                        if (this.Parametr?.Document_AttribSequenceAllowEditIfEmpty ?? false)
                        {
                            return false;
                        }
                    }
                    return true;
                }

                else if (this.IsCalc)
                {
                    // A computed value locks the field. Only a null result together with
                    // Document_AttribSequenceAllowEditIfEmpty leaves it editable.
                    string res = ParametrsIntegration.GetCalcResult(this.Parametr, this.IsCanEditableByUser, this.Document_attribsCustomerId, this.Document_attribs_HeadAttributes);
                    if (res == null)
                    {
                        if (this.Parametr?.Document_AttribSequenceAllowEditIfEmpty ?? false)
                        {
                            return false;
                        }
                    }
                    return true;
                }

                else if (this.IsCalcSewedCode)
                {
                    // Same rule as Calc, but the DataContext is passed too. For a checkbox, a
                    // result with no check state counts as empty.
                    Tuple<bool?, string> res = ParametrsIntegration.GetCalcSewedCodeResult(this.Parametr, this.IsCanEditableByUser, this.Document_attribsCustomerId, this.Document_attribs_HeadAttributes, this.DataContext);
                    if (res == null
                        || (res.Item1 == null && this.IsCheckBox))
                    {
                        if (this.Parametr?.Document_AttribSequenceAllowEditIfEmpty ?? false)
                        {
                            return false;
                        }
                    }
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// The setter raises a change for every property. The getter reads only the dependency
        /// property.
        /// </summary>
        public bool TextContentVisible
        {
            get
            {
                return (bool)this.GetValue(UC_ParametrsIntegrationElement.TextContentVisibleProperty);
            }
            set
            {
                this.SetValue(UC_ParametrsIntegrationElement.TextContentVisibleProperty, value);

                this.OnPropertyChanged(null);
            }
        }
        /// <summary>
        /// Defaults to true, so text content is visible unless it is turned off.
        /// </summary>
        public static readonly DependencyProperty TextContentVisibleProperty = DependencyProperty.Register(
            "TextContentVisible",
            typeof(bool),
            typeof(UC_ParametrsIntegrationElement),
            new FrameworkPropertyMetadata(
                true,
                new PropertyChangedCallback(TextContentVisiblePropertyChanged)
                ));
        private static void TextContentVisiblePropertyChanged(DependencyObject depObj,
            DependencyPropertyChangedEventArgs e)
        {
            UC_ParametrsIntegrationElement control = (UC_ParametrsIntegrationElement)depObj;
            // Convert.ToBoolean turns a null new value into false.
            control.TextContentVisible = Convert.ToBoolean(e.NewValue);
        }

        #region ==========  Value  ==========

        public string Value
        {
            get
            {
                return (string)this.GetValue(UC_ParametrsIntegrationElement.ValueProperty);
            }
            set
            {
                this.SetValue(UC_ParametrsIntegrationElement.ValueProperty, value);
            }
        }
        /// <summary>
        /// Binds two-way by default, so edits in the field flow back to the bound source without an
        /// explicit Mode.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value",
            typeof(string),
            typeof(UC_ParametrsIntegrationElement),
            new FrameworkPropertyMetadata(
                null,
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                new PropertyChangedCallback(ValuePropertyChanged)
                ));
        /// <summary>
        /// Every change of Value, from a binding or from code, goes through the ValueTextBox setter
        /// so that the tooltips are refreshed.
        /// </summary>
        private static void ValuePropertyChanged(DependencyObject depObj,
            DependencyPropertyChangedEventArgs e)
        {
            UC_ParametrsIntegrationElement control = (UC_ParametrsIntegrationElement)depObj;
            control.ValueTextBox = e.NewValue?.ToString();
        }

        public string ValueTextBox
        {
            get
            {
                return this.Value;
            }
            set
            {
                // When this runs from the Value callback, Value already holds the new text, so it
                // is not written again. That keeps the callback from calling itself, and only the
                // notifications are raised.
                if (this.Value != value)
                {
                    this.Value = value;
                }

                this.OnPropertyChanged("ValueTextBox");
                this.OnPropertyChanged("Value");
                this.OnPropertyChanged("ValueToolTip");
                this.OnPropertyChanged("ParametrToolTip");
            }
        }
        #endregion ==========  Value  ==========


        #region ==========  Value_IsChecked  ==========
        /// <summary>
        /// Three-state check value: null means unset. The getter uses "as" and so returns null for
        /// any non-bool value.
        /// </summary>
        public bool? Value_IsChecked
        {
            get
            {
                return this.GetValue(UC_ParametrsIntegrationElement.Value_IsCheckedProperty) as bool?;
            }
            set
            {
                this.SetValue(UC_ParametrsIntegrationElement.Value_IsCheckedProperty, value);
            }
        }
        /// <summary>
        /// Writes only when the state differs, then always raises the four notifications. When it
        /// arrives from the Value_IsChecked callback, the state is already equal, so Checked and
        /// Unchecked fire only when this setter itself changes the state.
        /// </summary>
        public bool? Value_IsCheckedCheckBox
        {
            get
            {
                return this.Value_IsChecked;
            }
            set
            {
                Boolean flgChecked = false;
                if (this.Value_IsChecked != value)
                {
                    this.Value_IsChecked = value;
                    flgChecked = true;
                }

                this.OnPropertyChanged("Value_IsCheckedCheckBox");
                this.OnPropertyChanged("Value_IsChecked");
                this.OnPropertyChanged("ValueToolTip");
                this.OnPropertyChanged("ParametrToolTip");

                if (flgChecked)
                {
                    // Only true raises Checked. Both false and null raise Unchecked.
                    if (this.Value_IsChecked == true)
                    {
                        this.OnChecked(this, new RoutedEventArgs());
                    }
                    else
                    {
                        this.OnUnchecked(this, new RoutedEventArgs());
                    }
                }
            }
        }
        /// <summary>
        /// Defaults to null and binds two-way, so a bound checkbox can write its state back.
        /// </summary>
        public static readonly DependencyProperty Value_IsCheckedProperty = DependencyProperty.Register(
            "Value_IsChecked",
            typeof(bool?),
            typeof(UC_ParametrsIntegrationElement),
            new FrameworkPropertyMetadata(
                default(bool?),
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                new PropertyChangedCallback(Value_IsCheckedPropertyChanged)
                ));
        private static void Value_IsCheckedPropertyChanged(DependencyObject depObj,
            DependencyPropertyChangedEventArgs e)
        {
            UC_ParametrsIntegrationElement control = (UC_ParametrsIntegrationElement)depObj;
            control.Value_IsCheckedCheckBox = e.NewValue as bool?;
        }

        /// <summary>
        /// Both events are raised with this control as sender and new empty arguments. The
        /// arguments passed to OnChecked and OnUnchecked are not forwarded.
        /// </summary>
        public event RoutedEventHandler Checked;
        private void OnChecked(object sender, RoutedEventArgs e)
        {
            this.Checked?.Invoke(this, new RoutedEventArgs());
        }
        public event RoutedEventHandler Unchecked;
        private void OnUnchecked(object sender, RoutedEventArgs e)
        {
            this.Unchecked?.Invoke(this, new RoutedEventArgs());
        }

        #endregion ==========  Value_IsChecked  ==========


        #region ==========  CheckBoxTitle  ==========
        /// <summary>
        /// A non-empty title switches the control to checkbox mode. A later empty or null title
        /// does not switch it back. The setter raises changes for the properties that depend on
        /// IsCheckBox.
        /// </summary>
        public string CheckBoxTitle
        {
            get
            {
                return (string)this.GetValue(UC_ParametrsIntegrationElement.CheckBoxTitleProperty);
            }
            set
            {
                this.SetValue(UC_ParametrsIntegrationElement.CheckBoxTitleProperty, value);
                if (value?.Length > 0)
                {
                    this.IsCheckBox = true;
                }

                this.OnPropertyChanged("CheckBoxTitle");
                this.OnPropertyChanged("IsCheckBox");
                this.OnPropertyChanged("ValueIsReadOnly");
                this.OnPropertyChanged("ValueBackground");
                this.OnPropertyChanged("ParametrToolTip");
            }
        }
        public static readonly DependencyProperty CheckBoxTitleProperty = DependencyProperty.Register(
            "CheckBoxTitle",
            typeof(string),
            typeof(UC_ParametrsIntegrationElement),
            new FrameworkPropertyMetadata(
                default(string),
                new PropertyChangedCallback(CheckBoxTitlePropertyChanged)
                ));
        private static void CheckBoxTitlePropertyChanged(DependencyObject depObj,
            DependencyPropertyChangedEventArgs e)
        {
            UC_ParametrsIntegrationElement control = (UC_ParametrsIntegrationElement)depObj;
            control.CheckBoxTitle = (string)e.NewValue;
        }

        /// <summary>
        /// Plain property with no notification of its own. Bindings learn of its change only
        /// through the CheckBoxTitle setter.
        /// </summary>
        public bool IsCheckBox { get; set; }

        #endregion ==========  CheckBoxTitle  ==========


        #region ==========  Finger  ==========
        /// <summary>
        /// Its value is not read here. Setting it only recomputes the shown value, which lets a
        /// binding force a refresh.
        /// </summary>
        public Object Finger
        {
            get
            {
                return this.GetValue(UC_ParametrsIntegrationElement.FingerProperty);
            }
            set
            {
                this.SetValue(UC_ParametrsIntegrationElement.FingerProperty, value);
                this.UpdateByDocument_Attrib();

                this.OnPropertyChanged("Finger");
            }
        }
        public static readonly DependencyProperty FingerProperty = DependencyProperty.Register(
            "Finger",
            typeof(object),
            typeof(UC_ParametrsIntegrationElement),
            new FrameworkPropertyMetadata(
                default(object),
                new PropertyChangedCallback(FingerPropertyChanged)
                ));
        /// <summary>
        /// The callback calls the update directly, not the CLR setter, so a binding change to
        /// Finger does not raise the "Finger" notification.
        /// </summary>
        private static void FingerPropertyChanged(DependencyObject depObj,
            DependencyPropertyChangedEventArgs e)
        {
            UC_ParametrsIntegrationElement control = (UC_ParametrsIntegrationElement)depObj;
            control.UpdateByDocument_Attrib();
        }
        #endregion ==========  Finger  ==========


        #region ==========  Document_attribsCustomerId  ==========
        /// <summary>
        /// Customer id used when evaluating sequences and calc results. The setter recomputes the
        /// value and refreshes read-only state and background.
        /// </summary>
        public int? Document_attribsCustomerId
        {
            get
            {
                return (Int32?)this.GetValue(UC_ParametrsIntegrationElement.Document_attribsCustomerIdProperty);
            }
            set
            {
                this.SetValue(UC_ParametrsIntegrationElement.Document_attribsCustomerIdProperty, value);
                this.UpdateByDocument_Attrib();

                this.OnPropertyChanged("ValueIsReadOnly");
                this.OnPropertyChanged("ValueBackground");
            }
        }
        public static readonly DependencyProperty Document_attribsCustomerIdProperty = DependencyProperty.Register(
            "Document_attribsCustomerId",
            typeof(Int32?),
            typeof(UC_ParametrsIntegrationElement),
            new FrameworkPropertyMetadata(
                default(Int32?),
                new PropertyChangedCallback(Document_attribsCustomerIdPropertyChanged)
                ));
        /// <summary>
        /// Only the update runs here. The ValueIsReadOnly and ValueBackground notifications come
        /// from the CLR setter or from the next mouse entry.
        /// </summary>
        private static void Document_attribsCustomerIdPropertyChanged(DependencyObject depObj,
            DependencyPropertyChangedEventArgs e)
        {
            UC_ParametrsIntegrationElement control = (UC_ParametrsIntegrationElement)depObj;
            control.UpdateByDocument_Attrib();
        }
        #endregion ==========  Document_attribsCustomerId  ==========


        #region ==========  Document_attribs_HeadAttributes  ==========
        /// <summary>
        /// While this is null, UpdateByDocument_Attrib leaves sequence and calc values unchanged.
        /// </summary>
        public IEnumerable<Uniform_Head> Document_attribs_HeadAttributes
        {
            get
            {
                return (IEnumerable<Uniform_Head>)this.GetValue(UC_ParametrsIntegrationElement.Document_attribs_HeadAttributesProperty);
            }
            set
            {
                this.SetValue(UC_ParametrsIntegrationElement.Document_attribs_HeadAttributesProperty, value);
            }
        }
        public static readonly DependencyProperty Document_attribs_HeadAttributesProperty = DependencyProperty.Register(
            "Document_attribs_HeadAttributes",
            typeof(IEnumerable<Uniform_Head>),
            typeof(UC_ParametrsIntegrationElement),
            new FrameworkPropertyMetadata(
                default(IEnumerable<Uniform_Head>),
                new PropertyChangedCallback(Document_attribs_HeadAttributesPropertyChanged)
                ));
        private static void Document_attribs_HeadAttributesPropertyChanged(DependencyObject depObj,
            DependencyPropertyChangedEventArgs e)
        {
            UC_ParametrsIntegrationElement control = (UC_ParametrsIntegrationElement)depObj;
            control.UpdateByDocument_Attrib();
        }
        #endregion ==========  Document_attribs_HeadAttributes  ==========

        /// <summary>
        /// Static lookup for code without a control: it searches the shared cache by name,
        /// evaluates with no DataContext and returns only the text. It returns null when the
        /// evaluation result is null.
        /// </summary>
        public static String GetValue(String parametrName, Boolean IsCanEditableByUser, Int32? Document_attribsCustomerId, IEnumerable<Uniform_Head> Document_attribs_HeadAttributes)
        {
            ParametrsIntegration p =
                parametrsIntegration.FirstOrDefault(x => x.Name == parametrName);

            return ParametrsIntegration.GetValue(p, IsCanEditableByUser, Document_attribsCustomerId, Document_attribs_HeadAttributes, null)?.Item2;
        }

        #region ==========  UpdateByDocument_Attrib  ==========

        /// <summary>
        /// Recomputes Value and, for checkboxes, Value_IsChecked from the current parameter, edit
        /// flag, customer id and head attributes. The branches are tried in order and the first one
        /// that matches returns. onMouseHover is true only on mouse entry and on the expand button.
        /// </summary>
        public void UpdateByDocument_Attrib(bool onMouseHover = false)
        {
            if (this.Parametr == null)
            {
                return;
            }

            // Free-edit text is left to the user. Only on hover is an empty field filled with the
            // parameter's default text, and existing text is never overwritten.
            if (this.Parametr.IsUserFreeEditText(this.IsCanEditableByUser) && this.IsOnlyUserFreeEditText)
            {
                if (!onMouseHover) { return; }
                // По наведению мыши - если пусто в строке и есть прототипное значение, то автоподставление
                if (String.IsNullOrWhiteSpace(this.Value) && String.IsNullOrWhiteSpace(this.ValueTextBox)
                    && !String.IsNullOrWhiteSpace(this.Parametr.Value))
                {
                    this.ValueTextBox = this.Parametr.Value;
                    this.SetValue(UC_ParametrsIntegrationElement.ValueProperty, this.Parametr.Value);
                }
                return;
            }

            else if (this.Parametr.IsConstantText(this.IsCanEditableByUser) || this.IsOnlyConstantText)
            {
                // Constant text always replaces whatever the field holds with the parameter's
                // value.
                this.ValueTextBox = this.Parametr.Value;
                this.SetValue(UC_ParametrsIntegrationElement.ValueProperty, this.Parametr.Value);
                if (this.IsCheckBox)
                {
                    // The check state is set only when the parameter has a preset check state, so
                    // a constant without one keeps the user's choice.
                    if (this.Parametr.Value_IsChecked != null)
                    {
                        bool? _IsChecked =
                            ParametrsIntegration.GetValue(this.Parametr, IsCanEditableByUser, Document_attribsCustomerId, Document_attribs_HeadAttributes, this.DataContext)?.Item1;

                        // When SystemUUID reports IsRalrolioKrai or IsRalrolioRepublic and the
                        // evaluation gives a state, the evaluated state is used. Otherwise the
                        // parameter's preset is used.
                        if ((SystemUUID.IsRalrolioKrai || SystemUUID.IsRalrolioRepublic)
                            && _IsChecked != null)
                        {
                            this.Value_IsCheckedCheckBox = _IsChecked;
                            this.SetValue(UC_ParametrsIntegrationElement.Value_IsCheckedProperty, _IsChecked);
                        }
                        else
                        {
                            this.Value_IsCheckedCheckBox = this.Parametr.Value_IsChecked;
                            this.SetValue(UC_ParametrsIntegrationElement.Value_IsCheckedProperty, this.Parametr.Value_IsChecked);
                        }
                    }
                }
                return;
            }

            else if (this.Parametr.IsDocument_AttribSequence(this.IsCanEditableByUser) || this.IsOnlyAttribSequence
                    || this.Parametr.IsCalc(this.IsCanEditableByUser) || this.IsOnlyCalc
                    || this.Parametr.IsCalcSewedCode(this.IsCanEditableByUser) || this.IsOnlyCalcSewedCode
                )
            {
                // Evaluation needs the head attributes, so without them the current value is kept
                // untouched.
                if (this.Document_attribs_HeadAttributes == null)
                {
                    return;
                }

                // Evaluated with the edit flag forced to true, so the shown value is computed even
                // in a locked window. ValueIsReadOnly passes the real flag instead.
                Tuple<bool?, string> res =
                    ParametrsIntegration.GetValue(this.Parametr, true, this.Document_attribsCustomerId, this.Document_attribs_HeadAttributes, this.DataContext);
                String text = res?.Item2;

                if (res != null)
                {
                    this.ValueTextBox = text;
                    this.Value = text;
                    // A result with no check state leaves the checkbox unchanged while the text is
                    // still updated.
                    if (this.IsCheckBox
                        && res != null && res.Item1 != null)
                    {
                        this.Value_IsCheckedCheckBox = res?.Item1;
                        this.Value_IsChecked = res?.Item1;
                    }
                    return;
                }
                else
                {
                    // When the parameter allows editing on empty, a null result keeps the user's
                    // text, which matches ValueIsReadOnly leaving the field editable.
                    if (this.Parametr?.Document_AttribSequenceAllowEditIfEmpty == true)
                    {
                        // no clean the value
                        return;
                    }
                    this.ValueTextBox = null;
                    this.Value = null;
                    if (this.IsCheckBox)
                    {
                        // After clearing, calc checkboxes become false, while attribute-sequence
                        // checkboxes become null.
                        if (this.Parametr.IsCalc(this.IsCanEditableByUser) || this.IsOnlyCalc
                            || this.Parametr.IsCalcSewedCode(this.IsCanEditableByUser) || this.IsOnlyCalcSewedCode)
                        {
                            this.Value_IsCheckedCheckBox = false;
                            this.Value_IsChecked = false;
                        }
                        else
                        {
                            this.Value_IsCheckedCheckBox = null;
                            this.Value_IsChecked = null;
                        }
                    }
                }
            }
        }
        #endregion ==========  UpdateByDocument_Attrib  ==========


        /// <summary>
        /// Refreshes in hover mode first, so an empty free-edit field gets its default before the
        /// editor opens. The text limit is MaxLength, or Parameters.Is.TextEditFormTextAmount when
        /// it is 0 or there is no parameter.
        /// </summary>
        private void btneditExpand_Click(object sender, RoutedEventArgs e)
        {
            this.UpdateByDocument_Attrib(true);
            Wnd_TextEdit wnd_edit = new Wnd_TextEdit();
            wnd_edit.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            wnd_edit.SavedTextValue = this.Value;
            wnd_edit.TextAmount = this.Parametr?.MaxLength ?? 0;
            if (wnd_edit.TextAmount == 0)
            {
                wnd_edit.TextAmount = Parameters.Is.TextEditFormTextAmount;
            }

            // The dialog allows editing exactly when the field itself is editable.
            wnd_edit.AllowEdit = !this.ValueIsReadOnly;
            // Value changes only when the dialog returns true. The write goes through the Value
            // callback, so the tooltips refresh.
            if (wnd_edit.ShowDialog() == true)
            {
                this.Value = wnd_edit.SavedTextValue;
            }
        }

        /// <summary>
        /// Read-only state and background depend on an evaluation that can change after the cache
        /// reloads or the inputs change, so both are re-raised each time the mouse enters.
        /// </summary>
        private void mainDockPanel_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.UpdateByDocument_Attrib(true);
            this.OnPropertyChanged("ValueIsReadOnly");
            this.OnPropertyChanged("ValueBackground");
        }
    }
}
