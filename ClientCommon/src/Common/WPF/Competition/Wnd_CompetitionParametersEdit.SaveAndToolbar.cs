/*
 * Handles saving and the toolbar actions of the competition parameters window, working on the
 * shared DataSet _data, its competition row _competitionRow and the lots in Lots_data. Loader
 * helpers fill form controls from the row and lookup tables, and ChangeTradeTypeView with the
 * type-selection handler keeps controls in step with the chosen competition type. Save validates
 * the register numbers and automatic breaks, writes control values back into the row, then sends
 * competition, lot, lot card and provision change sets to the server in one background action, and
 * can reload everything afterwards. Toolbar buttons open documents, calendar, history, commission
 * and lot windows after owner or permission checks.
 */
using DevExpress.Xpf.Grid;
using System.ComponentModel;
using System.Windows.Controls;
using Velvotra.Common.WPF.Customer;
using Velvotra.Common.WPF.CompetitionDocuments;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Core.Native;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.LayoutControl;
using Velvotra.Client.Common.WPF.Competition.ViewModel;
using Velvotra.Client.Common.WPF.Competition.Factory;
using DevExpress.Xpf.Editors;
using Velvotra.Client.Common.WPF.Competition;
using DevExpress.XtraSpreadsheet;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Forms; // For BindingSource
using System.Windows.Input;
using Velvotra.Security;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Lots;

namespace Velvotra.Common.WPF.Competition
{
    /// <summary>
    /// Interaction logic for Wnd_CompetitionParametersEdit.xaml
    /// </summary>
    public partial class Wnd_CompetitionParametersEdit : DXWindow, INotifyPropertyChanged
    {
        /// <summary>
        /// Groups the CardTypeMapping rows by Competition_Type into lists of name and placing-way
        /// pairs, kept in row order. ChangeTradeTypeView reads this map and matches an item's Value
        /// against PlacingWay_Id as a string. Entries are only appended and never replaced, so each
        /// call adds the rows again to any lists already present.
        /// </summary>
        private void SetCardTypeMapping()
        {
            foreach (DataRow dr in _data.Tables["CardTypeMapping"].Rows)
            {
                int type = (int)dr["Competition_Type"];
                long placingWayId = (long)dr["PlacingWay_Id"];
                string name = (string)dr["Name"];
                // The first row of a type creates its list; later rows of the same type are
                // appended to it.
                if (_cardTypeMapping.ContainsKey(type))
                {
                    _cardTypeMapping[type].Add(new MyItems(name, placingWayId.ToString()));
                }
                else
                {
                    _cardTypeMapping.Add(type, new List<MyItems> { new MyItems(name, placingWayId.ToString()) });
                }
            }
        }
        
        /// <summary>
        /// The group box is enabled only when CompetitionGroups has rows. When the UseGroupForOrder
        /// parameter is off it is Hidden, which keeps its layout space, rather than Collapsed.
        /// </summary>
        private void SetCompetitionGroupIsEnableVisibility()
        {
            competitionGroupTextBox.IsEnabled = _data.Tables["CompetitionGroups"].Rows.Count > 0;
            competitionGroupTextBox.Visibility = Parameters.Instance["UseGroupForOrder"]
                                                     ? Visibility.Visible
                                                     : Visibility.Hidden;
        }

        /// <summary>
        /// Loads the register-number editor from the row. The stored mask holds the mask and the
        /// separators joined by a backtick: for text M`S, Mask becomes M and Separates becomes S.
        /// Without a backtick the mask is cleared and Separates is left as it was. A null mask
        /// column leaves both unchanged.
        /// </summary>
        private void ReesterNumber()
        {
            if(_competitionRow["ReesterNumberMask"] != DBNull.Value)
            {
                string reesterMask = (string) _competitionRow["ReesterNumberMask"];
                int i = reesterMask.IndexOf('`');
                if (i >= 0)
                {
                    uC_MaskEditor.Separates = reesterMask.Substring(i + 1, reesterMask.Length - i - 1);
                    uC_MaskEditor.Mask = reesterMask.Substring(0, i);
                }
                else
                {
                    uC_MaskEditor.Mask = string.Empty;
                }
            }

            // A null ReesterNumber leaves the editor text as it was.
            if (_competitionRow["ReesterNumber"] != DBNull.Value)
            {
                uC_MaskEditor.Text = (string) _competitionRow["ReesterNumber"];
            }
        }

        /// <summary>
        /// Picks the agency shown in the combo: the row's AuthorizedAgencyId when
        /// AuthorizedAgencies contains it, otherwise the first listed agency, otherwise nothing. A
        /// null column becomes -1 for the lookup, so it falls through to the first agency unless -1
        /// is itself a listed CustomerId.
        /// </summary>
        private void AuthorizedAgencies()
        {
            int authorizedAgencyId = 
                (_competitionRow["AuthorizedAgencyId"] == DBNull.Value)
                    ? -1 
                    : (int) _competitionRow["AuthorizedAgencyId"];
            if (_data.Tables["AuthorizedAgencies"].Select($"CustomerId = {authorizedAgencyId}").Length != 0)
            {
                authorizedAgencyComboBox.SelectedValue = authorizedAgencyId;
            }
            else if (_data.Tables["AuthorizedAgencies"].Rows.Count > 0)
            {
                authorizedAgencyComboBox.SelectedValue = _data.Tables["AuthorizedAgencies"].Rows[0]["CustomerId"];    
            }
            else
            {
                authorizedAgencyComboBox.SelectedValue = null;
            }

            // Without ViewAllAuthorizedAgencies the panel is collapsed, but the selection above is
            // made either way, so Save still writes it back.
            authorizedAgencyPanel.Visibility =
                PermissionSet.LocalPermissions["Operators", "ViewAllAuthorizedAgencies"]
                    ? Visibility.Visible
                    : Visibility.Collapsed;
        }

        /// <summary>
        /// Copies form state into _competitionRow before the change sets are taken. It recomputes
        /// default dates after a type change, stores the register number, optionally reconciles lot
        /// sums, and writes the close period, trade platform and agency values. It returns false on
        /// every path, so GetCompetitionChangedData goes on to build its change set.
        /// </summary>
        private bool OnlyUpdateAndHasChanges()
        {
            if (_competitionRow == null)
                return false;

            // A type change is detected by comparing _compType with the row's Type. When Type does
            // not parse as an integer, the fallback is _compType itself, so no change is seen and
            // no dates are touched.
            if (_compType != (_competitionRow["Type"].ToString().TryParseToInt() ?? _compType))
            {
                // The minimum date built here acts as the empty date, here and in the KOTES branch
                // below. Every schedule date is reset to it, but DatePublic only when it is null,
                // so an existing publication date survives and anchors the offsets below.
                System.DateTime minDate = new DateTime(1900, 1, 1);
                _competitionRow["Start_Date"] = minDate;
                _competitionRow["Finish_Date"] = minDate;
                _competitionRow["DateDocument"] = minDate;
                _competitionRow["DateCloseOffer"] = minDate;
                _competitionRow["DateInvitation"] = minDate;
                _competitionRow["DateOffer"] = minDate;
                _competitionRow["DateContract"] = minDate;
                _competitionRow["DatePressPublic"] = minDate;
                _competitionRow["OfferEstimatingDate"] = minDate;
                if (_competitionRow["DatePublic"] == DBNull.Value)
                    _competitionRow["DatePublic"] = minDate;
                
                // Each type sets its own dates as day offsets from DatePublic; types without a
                // case keep all the reset dates. For example, for EPK with DatePublic on day D,
                // Start_Date becomes D+10 and DateContract D+11.
                switch ((int)_competitionRow["Type"])
                {
                    case (int)Constants.CompetitionType.TEMPORARY_EPK:
                        break;
                    case (int)Constants.CompetitionType.EPK:
                        _competitionRow["DateContract"] = ((DateTime)_competitionRow["DatePublic"]).AddDays(11);
                        _competitionRow["Start_Date"] = ((DateTime)_competitionRow["DatePublic"]).AddDays(10);
                        break;
                    // With DatePublic on day D: Start_Date is D, DateCloseOffer D+1, Finish_Date
                    // D+5, DateContract D+6, DateInvitation D+7 and DateOffer D+8. Three of these
                    // then take their time of day from parameters.
                    case (int)Constants.CompetitionType.KOTES:
                        _competitionRow["DateContract"] = ((DateTime)_competitionRow["DatePublic"]).AddDays(6);
                        _competitionRow["DateInvitation"] = ((DateTime)_competitionRow["DatePublic"]).AddDays(7);
                        _competitionRow["Finish_Date"] = ((DateTime)_competitionRow["DatePublic"]).AddDays(5);
                        _competitionRow["DateOffer"] = ((DateTime)_competitionRow["DatePublic"]).AddDays(8);
                        _competitionRow["Start_Date"] = _competitionRow["DatePublic"];
                        _competitionRow["DateCloseOffer"] = ((DateTime)_competitionRow["DatePublic"]).AddDays(1);

                        // Keeps the date part and replaces hour and minute with those of the
                        // TimeBiddingStartForQuot parameter, with seconds set to zero. A value
                        // still equal to the empty date is left alone. The next two blocks do the
                        // same for DateInvitation and DateOffer, each with its own parameter.
                        var tempDate = Convert.ToDateTime(_competitionRow["DateCloseOffer"]);
                        var nullDate = new DateTime(1900, 1, 1);
                        if (tempDate != nullDate)
                        {
                            var hm = Convert.ToDateTime(Parameters.Instance.GetValue("TimeBiddingStartForQuot"));
                            _competitionRow["DateCloseOffer"] = new DateTime(tempDate.Year, tempDate.Month, tempDate.Day,
                                hm.Hour, hm.Minute, 0);
                        }

                        tempDate = Convert.ToDateTime(_competitionRow["DateInvitation"]);
                        if (tempDate != nullDate)
                        {
                            var hm = Convert.ToDateTime(Parameters.Instance.GetValue("TimeBiddingEndForQuot"));
                            _competitionRow["DateInvitation"] = new DateTime(tempDate.Year, tempDate.Month, tempDate.Day,
                                hm.Hour, hm.Minute, 0);
                        }

                        tempDate = Convert.ToDateTime(_competitionRow["DateOffer"]);
                        if (tempDate != nullDate)
                        {
                            var hm = Convert.ToDateTime(Parameters.Instance.GetValue("TimeOfferConsideringForQuot"));
                            _competitionRow["DateOffer"] = new DateTime(tempDate.Year, tempDate.Month, tempDate.Day,
                                hm.Hour, hm.Minute, 0);
                        }

                        break;
                    // With DatePublic on day D: DateInvitation is D+20, Finish_Date D+25,
                    // Start_Date D+26 and DateContract D+27.
                    case (int)Constants.CompetitionType.EF:
                        _competitionRow["DateContract"] = ((DateTime)_competitionRow["DatePublic"]).AddDays(27);
                        _competitionRow["DateInvitation"] = ((DateTime)_competitionRow["DatePublic"]).AddDays(20);
                        _competitionRow["Finish_Date"] = ((DateTime)_competitionRow["DatePublic"]).AddDays(25);
                        _competitionRow["Start_Date"] = ((DateTime)_competitionRow["DatePublic"]).AddDays(26);
                        break;
                    // DateCloseOffer and DateDocument both fall on D+30, Finish_Date on D+40 and
                    // DateContract on D+51. Start_Date keeps the reset value.
                    case (int)Constants.CompetitionType.ZPK:
                        _competitionRow["DateCloseOffer"] = ((DateTime)_competitionRow["DatePublic"]).AddDays(30);
                        _competitionRow["DateContract"] = ((DateTime)_competitionRow["DatePublic"]).AddDays(51);
                        _competitionRow["DateDocument"] = ((DateTime)_competitionRow["DatePublic"]).AddDays(30);
                        _competitionRow["Finish_Date"] = ((DateTime)_competitionRow["DatePublic"]).AddDays(40);
                        break;
                    // DatePressPublic copies DatePublic. The invitation, offer, start and
                    // offer-estimating dates follow at D+7, D+14, D+17 and D+23.
                    case (int)Constants.CompetitionType.ZPP:
                        _competitionRow["DatePressPublic"] = _competitionRow["DatePublic"];
                        _competitionRow["DateInvitation"] = ((DateTime)_competitionRow["DatePublic"]).AddDays(7);
                        _competitionRow["DateOffer"] = ((DateTime)_competitionRow["DatePublic"]).AddDays(14);
                        _competitionRow["Start_Date"] = ((DateTime)_competitionRow["DatePublic"]).AddDays(17);
                        _competitionRow["OfferEstimatingDate"] = ((DateTime)_competitionRow["DatePublic"]).AddDays(23);
                        break;
                }
            }
            
            // Stores the editor text whether or not the type changed, so edits to the register
            // number reach the change set.
            _competitionRow["ReesterNumber"] = uC_MaskEditor.Text;

            // When IsParantZMO is set, each lot's stored sum is compared with the total of its
            // positions' Summ values, which are loaded per lot. Example: positions of 100 and 50
            // give 150, so a lot holding 120 prompts, and Yes sets it to 150. A position total of
            // zero never prompts.
            if (IsParantZMO)
            {
                foreach (LotInfo li in Lots_data.Lots)
                {
                    decimal lotSum = LotCard_RefreshData(li.Id).Tables["Lot_Pos"].Select()
                        .Sum(p => (decimal) p["Summ"]);
                    if (lotSum != li.Sum && lotSum > 0)
                    {
                        if (DXMessageBox.Show(
                            "Сумма лота не совпадает с суммой позиций. Пересчитать сумму лота?",
                            "Внимание!", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                        {
                            li.Sum = lotSum;
                        }
                    }
                }
            }

            // The close period is written only when the CustomLotClosePeriod parameter allows
            // custom values; the editor value is truncated to int.
            if (Parameters.Instance["CustomLotClosePeriod"])
            {
                _competitionRow["LotClosePeriod"] = (int) lotClosePeriodNumericUpDown.Value;
            }

            // When the platform choice is active and the online auction group is shown, the
            // platform id falls back to 0 if platform names are hidden or nothing is selected.
            if (tradePlatformComboBox.IsEnabled && onlineAuction31GroupBox.Visibility == Visibility.Visible)
            {
                if (!TradePlatformNameVisibility || tradePlatformComboBox.SelectedIndex < 0)
                {
                    _competitionRow["TradePlatforms_Id"] = 0;
                }
            }

            // The combo maps to the column in a crossed way: no selection stores -1, a selected -1
            // stores null, and any other value is stored as is. SelectedValue is cast to int, so
            // when it is not null it must hold an int.
            if (authorizedAgencyComboBox.SelectedValue == null)
            {
                _competitionRow["AuthorizedAgencyId"] = -1;
            }
            else if ((int) authorizedAgencyComboBox.SelectedValue == -1)
            {
                _competitionRow["AuthorizedAgencyId"] = DBNull.Value;
            }
            else
            {
                _competitionRow["AuthorizedAgencyId"] = authorizedAgencyComboBox.SelectedValue;
            }
            return (false);
        }

        /// <summary>
        /// Returns false, after showing a message, when the save must stop. The register number
        /// counts as empty when it holds only spaces and dashes, which is what a blank masked
        /// editor can show.
        /// </summary>
        private bool checkForCorrectCompetition()
        {
            if (string.IsNullOrWhiteSpace(uC_MaskEditor.Text.Trim(' ', '-')))
            {
                DXMessageBox.Show("Реестровый номер АИС должен быть заполнен");
                return (false);
            }

            //проверка, что это ОК 
            if (_competitionType == 2)
            {
                //запись данных в таблицу о перерывах

                if (!SaveBreaksDirectory())
                {
                    return false;
                }
            }

            //тут все проверки
            return true;
        }

        /// <summary>
        /// Returns the pending changes of _data for the server call. It returns null when
        /// DataSetHasRealyChanges reports none or when GetChanges finds no changed rows. Calling it
        /// first runs OnlyUpdateAndHasChanges, which writes form values into the row, so those
        /// values are part of the changes.
        /// </summary>
        private DataSet GetCompetitionChangedData()
        {
            if (OnlyUpdateAndHasChanges())
                return null;
            if (DataSetHasRealyChanges(_data))
            {
                using (DataSet retVal = _data.GetChanges())
                {
                    if (retVal != null)
                        return retVal;
                }
            }
            return null;
        }

        //если withload==false => AIS не перезагружается
        private bool Save(bool withload)
        {
            // Returns true when the save was stopped or the window closed, and false once the data
            // was sent. Moving focus away and onto the mask editor host ends editing in the
            // focused control, so values still being typed reach their bindings before they are
            // read.
            MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            uC_MaskEditor_WFH.Focus();
            reestrNumberOSTextBox.Text = reestrNumberOSTextBox.Text.Trim();
            // The OS register number is rejected only when its length is not 19 and it also holds
            // a non-digit. An empty text has no non-digit characters, so it passes.
            if (reestrNumberOSTextBox.Text.Length != 19 && reestrNumberOSTextBox.Text.Trim().Any(c => !char.IsDigit(c)))
            {
                DXMessageBox.Show("Введённый реестровый номер содержит ошибки");
                return true;
            }
            // retVal stays true unless both validations pass, so a rejected save still triggers
            // the refresh below.
            bool retVal = true;
            if (ValidateOosNumber() && checkForCorrectCompetition())
            {
                retVal = false;
                // Calculation errors in the two uniform blocks are reported but do not stop the
                // save.
                try
                {
                    uniform_CustomerRequirement.Finger();
                    uniform_Preference.Finger();
                }
                catch (Exception ex)
                {
                    DXMessageBox.Show(this, "возникла ошибка при вычислениях\r\n" + ex.Message);
                }

                // All four change sets are computed before the background action runs and are
                // passed together. A null set stands for no changes, or, for lots, a read-only
                // form.
                GlobalOperatorInfo.ThrowNewAsyncAction(this, ThreadName_UpdateCompetitionInfo,
                    ServerProxyCommon_Instance_SetCompetitionInfo
                    , _competition, _authorizedAgency, GetCompetitionChangedData(), GetLotsChangedData(), GetLotCardsChangedData(), GetCompProvisionChangedData());

                // With withload the window reloads everything from the server. A failed load
                // reports the collected errors, closes the window and returns true.
                if (withload)
                {
                    //переоткрытие данных

                    GlobalOperatorInfo.ThrowNewAsyncAction(this, "Загрузка данных", LoadAll_Thread);
                    if (LoadAll_Thread_WasCrashed)
                    {
                        DXMessageBox.Show("При загрузке данных возникли ошибки:\r\n" + LoadAll_Thread_ErrorsList);
                        Close();
                        return true;
                    }
                    else
                    {
                        // After a good load, the form, the lot grid and the provision are rebuilt
                        // in that order.
                        LoadData();
                        Lots_RefreshData();
                        LoadCompProvision();                      
                    }
                }
            }

            // The non-short-circuit | means the view is refreshed after a reload and also after a
            // rejected save, but not after a save without reload. The notifications make bindings
            // re-read values computed from the row.
            if (withload | retVal)
            {
                //for: recalculate, and EnableVisible onPropertyChanged
                OnPropertyChanged("CompetitionData");
                OnPropertyChanged("_data");
                OnPropertyChanged("_competitionRow");
                OnPropertyChanged("self");

                ChangeTradeTypeView();

                lotsDataGridView.RefreshData();
            }

            return retVal;
        }

        private void btnSaveChanges_Click(object sender, RoutedEventArgs e)
        {
            Save(true);
            return;
        }

        /// <summary>
        /// Asks the server for a generated register number and places it in the editor. A result
        /// starting with the 7-character &lt;error&gt; tag is shown without the tag, and the editor
        /// is not changed. An empty result clears the editor, and null changes nothing.
        /// </summary>
        private void uC_MaskEditor_Create(object sender, EventArgs e)
        {
            var retVal = GlobalOperatorInfo.ThrowNewAsyncAction(this, ThreadName_GenerateCompetitionCode,
                    ServerProxyCommon_Instance_GenerateCompetitionCode, _competition) as string;

            if (retVal != null)
            {
                if (retVal.StartsWith("<error>"))
                {
                    DXMessageBox.Show(this, retVal.Substring(7), "Формирование реестрового номера");
                    return;
                }
                uC_MaskEditor.Text = retVal;
            }
        }

        /// <summary>
        /// Makes the same server call as uC_MaskEditor_Create, but writes the number straight into
        /// the ReesterNumber column, and ignores an empty result as it does null.
        /// </summary>
        private void btnSetReestrNumber_OnClick(object sender, RoutedEventArgs e)
        {
            var retVal = GlobalOperatorInfo.ThrowNewAsyncAction(this, ThreadName_GenerateCompetitionCode,
                    ServerProxyCommon_Instance_GenerateCompetitionCode, _competition) as string;

            if (!string.IsNullOrEmpty(retVal))
            {
                if (retVal.StartsWith("<error>"))
                {
                    DXMessageBox.Show(this, retVal.Substring(7), "Формирование реестрового номера");
                    return;
                }
                _competitionRow["ReesterNumber"] = retVal;
            }
        }

        /// <summary>
        /// Returns false when automatic breaks are on and the start hour is not greater than the
        /// finish hour: start 8 with finish 12 is rejected, while start 22 with finish 6 passes.
        /// Otherwise it makes sure CompetitionAutoBreaks has at least one row, adding a new default
        /// row to an empty table.
        /// </summary>
        private bool SaveBreaksDirectory()
        {
            //если указаны автоматические перерывы - надо проверить корректность указанных значений
            if (autoBreaksCheckBox.IsChecked == true && abStartHourUpDown.Value <= abFinishHourUpDown.Value)
            {
                DXMessageBox.Show(this, "Время окончания автоматических перерывов не может быть больше (или равно) времени начала, т.к. перерыв не может превышать 24 часа!", "Автоматические перерывы",MessageBoxButton.OK);

                return false;
            }

            if (_data.Tables["CompetitionAutoBreaks"].Rows.Count == 0)
            {
              _data.Tables["CompetitionAutoBreaks"].Rows.Add(_data.Tables["CompetitionAutoBreaks"].NewRow());
            }
            

            return true;
        }

        /// <summary>
        /// Brings the controls in line with _competitionType. It returns early while data is
        /// missing or the row is detached, because the row is read below.
        /// </summary>
        private void ChangeTradeTypeView()
        {
            if (_data == null)
            {
                return;
            }

            if (_competitionRow == null || _competitionRow.RowState == DataRowState.Detached)
            {
                return;
            }

            // The online trade group is shown only for competition type 2.
            onlineTradeGroupBox.Visibility = _competitionType == 2
                ? Visibility.Visible
                : Visibility.Collapsed;

            

            // For a type with placing-way items, the combo is enabled for NEW competitions, and
            // the item whose Value equals the first Competition row's PlacingWay_Id is reselected.
            // For other statuses IsEnabled is left as it was. A type without items disables the
            // combo.
            if (_cardTypeMapping.ContainsKey(_competitionType))
            {
                if ((string)_competitionRow["Status"] == "NEW")
                {
                    oosCompetitionTypeComboBox.IsEnabled = true;
                }

                OnPropertyChanged("oosCompetitionTypeComboBox_ItemsSource");

                if (_data.Tables["Competition"].Rows[0]["PlacingWay_Id"] != DBNull.Value)
                {
                    MyItems Selected_MyItems = null;
                    // If several items match, the last one wins; with no match the current
                    // selection stays.
                    foreach (MyItems mi in _cardTypeMapping[_competitionType])
                    {
                        if (mi.Value == _data.Tables["Competition"].Rows[0]["PlacingWay_Id"].ToString())
                        {
                            Selected_MyItems = mi;
                        }
                    }
                    if(Selected_MyItems != null)
                        oosCompetitionTypeComboBox.SelectedItem = Selected_MyItems;
                }
            }
            else
            {
                oosCompetitionTypeComboBox.IsEnabled = false;
            }
            Refresh_PlacementFeature_IsPermitForThatPlacingWayCode();
        }

        /// <summary>
        /// Lists the enabled and visible types for the type combo, plus the row's current type even
        /// when it is hidden or disabled, so an existing competition still shows its type. Each
        /// entry is an anonymous object holding the value and the display text.
        /// </summary>
        public object[] Competition_Types
        {
            get
            {
                var retVal = from x in Catalogs.Competition_TypesAll
                             where (x.EnableCompetition && x.Visible) || x.Competition_Type == (int?) competitionRow_Type
                             select new {Competition_Type = x.Competition_Type, Competition_Type_Text = x.Competition_Type_Text};
                return retVal.ToArray();
            }
        }

        /// <summary>
        /// Null when there is no row or when the Type text does not convert to the enum.
        /// </summary>
        public Constants.CompetitionType? competitionRow_Type
        {
            get
            {
                if (_competitionRow != null)
                    return _competitionRow["Type"].ToString().TryEnumNullable<Constants.CompetitionType>();
                return null;
            }
        }

        public int? competitionRow_AuthorizedAgencyId
        {
            get
            {
                if (_competitionRow != null)
                    return _competitionRow["AuthorizedAgencyId"].ToString().TryParseToInt();
                return null;
            }
        }
        /// <summary>
        /// Caches the row's type in _competitionType, or 0 when it does not parse, before calling
        /// ChangeTradeTypeView, which reads it. It then refreshes the dependent bindings.
        /// </summary>
        private void competitionTypeComboBox_SelectedIndexChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_data == null)
            {
                return;
            }
            _competitionType = (int)(competitionRow_Type ?? 0);
            
            ChangeTradeTypeView();

            // TradePlatforms is notified again only once the row has been added or modified, not
            // for a freshly loaded row.
            if (_competitionRow != null && _competitionRow.RowState != DataRowState.Unchanged && _competitionRow.RowState != DataRowState.Detached)
                OnPropertyChanged("TradePlatforms");

            UpdateGuaranteeVisible();
            OnPropertyChanged("TradePlatformNameVisibility");
            OnPropertyChanged("Competition_Types");

            Refresh_PlacementFeature_IsPermitForThatPlacingWayCode();
            OnPropertyChanged("KOKSEnabled");
            SetResearchWorks();
        }

        /// <summary>
        /// When the research works option is hidden for the type, the flag is cleared so a hidden
        /// value is not saved.
        /// </summary>
        private void SetResearchWorks()
        {
            if (ResearchWorksVisibility == Visibility.Collapsed)
            {
                _competitionRow["ResearchWorks"] = false;
                OnPropertyChanged("_competitionRow");
            }

            OnPropertyChanged("ResearchWorksVisibility");
        }

        /// <summary>
        /// A placing-way change affects only the placement-feature permission and KOKSEnabled.
        /// </summary>
        private void cbPlacingWay_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            Refresh_PlacementFeature_IsPermitForThatPlacingWayCode();
            OnPropertyChanged("KOKSEnabled");
        }

        /// <summary>
        /// Opens the preferences window modeless and without an owner.
        /// </summary>
        private void btnPrefs_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            var pref = new Wnd_AssociationPosWithPreferences(_competition);
            pref.Show();
        }

        /// <summary>
        /// Opens the documents window as a modal child. A null ReesterNumber is passed as an empty
        /// string, and Type is parsed from its text.
        /// </summary>
        private void btnDocs_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Window COD = new Wnd_CompetitionDocuments(
                this._competition,
                this._competitionRow["FullName"].ToString(),
                (_competitionRow.IsNull("ReesterNumber") ? string.Empty : this._competitionRow["ReesterNumber"].ToString()), int.Parse(_competitionRow["Type"].ToString()), IsParantZMO);

            COD.Owner = this;
            COD.ShowDialog();
        }

        private void btnCalendar_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The Edit permission is looked up by the enum name of the row's type.
            var competitionType = Enum.GetName(typeof(Constants.CompetitionType), _competitionRow["Type"]);

            if (IsCompetitionOwner() || PermissionSet.LocalPermissions[competitionType, "Edit"])
            {
                // The access flags are OR-ed together, each gated by its own permission check.
                // CalendarCompetition is added for types listed by GetSomeCompetitionTypes, and
                // CalendarLot for all other types.
                var accessType =
                AccessToMethod.PublicWWW.ReturnOrDefault(
                    () => PermissionSet.LocalPermissions["Competition", "SetVisibleWWW"]) |
                AccessToMethod.AvoidVerify.ReturnOrDefault(
                    () => PermissionSet.LocalPermissions["Competition", "AvoidVerify"]) |
                AccessToMethod.Report.ReturnOrDefault(
                    () => PermissionSet.LocalPermissions["Calendar", "GetCalendarReport"]) |
                AccessToMethod.EditCalendar.ReturnOrDefault(
                    () => PermissionSet.LocalPermissions["Calendar", "EditCalendarWithoutRestrictions"]) |
                (Constants.GetSomeCompetitionTypes().Contains((Constants.CompetitionType)_competitionRow["Type"])
                    ? AccessToMethod.CalendarCompetition
                    : AccessToMethod.CalendarLot);

                CalendarFactoryWnd.ShowCalendarCompetition(_competition, accessType);

            }
            else
            {
                DXMessageBox.Show("Недостаточно прав для просмотра и редактирования календаря торгов.", "Внимание!",
                  MessageBoxButton.OK, MessageBoxImage.Stop);
            }
        }

        private void btnHistory_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Uses the same owner rule as the calendar, but with ViewHistory in place of the
            // per-type Edit right. A null history from the server shows nothing.
            if (IsCompetitionOwner() || PermissionSet.LocalPermissions["Competition", "ViewHistory"])
            {
                WebJournalHistory webJournalHistory =
                    ServerProxyCommon.Instance.GetWebDocJournalRootData("Competition", _competition);
                if (webJournalHistory != null)
                    new Wnd_History(webJournalHistory) { Title = "История торгов " + _competition, ShowData = true, OwnerAny = this }
                        .ShowDialog();
            }
            else
            {
                DXMessageBox.Show("Недостаточно прав для просмотра истории торгов.", "Внимание!",
                  MessageBoxButton.OK, MessageBoxImage.Stop);
            }
        }

        /// <summary>
        /// Compares the row's Owner text with the current user's id; a null owner becomes an empty
        /// string.
        /// </summary>
        private bool IsCompetitionOwner()
        {
            return _competitionRow["Owner"].ToString() == GlobalOperatorInfo.UserInfo.UserId;
        }

        /// <summary>
        /// The UseNewCommissionWindow parameter chooses between the commission manager and the
        /// older form. Both apply the same owner or per-type Edit check.
        /// </summary>
        private void btnComission_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (Parameters.Instance["UseNewCommissionWindow"])
            {
                OpenCommissionWindow();
                return;
            }

            OpenOldCommissionWindow();
        }

        void OpenOldCommissionWindow()
        {
            var cType = Enum.GetName(typeof(Constants.CompetitionType), Convert.ToInt32(_competitionRow["Type"]));
            if (IsCompetitionOwner() || PermissionSet.LocalPermissions[cType, "Edit"])
            {
                // A missing authorized agency is passed as -1, and the trade platform id is passed
                // as null when its column is null.
                var commWindow = new Velvotra.Common.Commission.CommissionMembersForm(_competition, _authorizedAgency ?? -1,
                    Convert.ToInt32(_competitionRow["Type"]));

                if (!_competitionRow["TradePlatforms_Id"].Equals(DBNull.Value))
                {
                    commWindow.TradePlatforms_Id = Convert.ToInt32(_competitionRow["TradePlatforms_Id"]);
                }
                else
                    commWindow.TradePlatforms_Id = null;

                commWindow.ShowDialog();
            }
            else
            {
                DXMessageBox.Show("Недостаточно прав!", "Комиссия", MessageBoxButton.OK,
                    MessageBoxImage.Stop);
            }
        }

        void OpenCommissionWindow()
        {
            var cType = Enum.GetName(typeof(Constants.CompetitionType), Convert.ToInt32(_competitionRow["Type"]));
            if (IsCompetitionOwner() || PermissionSet.LocalPermissions[cType, "Edit"])
            {
                var commWindow = new Velvotra.Common.WPF.Commission.Wnd_CommissionManager(_competition, _authorizedAgency ?? -1,
                     Convert.ToInt32(_competitionRow["Type"]));

                commWindow.ShowDialog();
            }
            else
            {
                DXMessageBox.Show("Недостаточно прав!", "Комиссия", MessageBoxButton.OK,
                    MessageBoxImage.Stop);
            }
        }


        #region Работа с лотами
        /// <summary>
        /// Id of the first lot. First throws when the lot list is empty, so callers need at least
        /// one lot.
        /// </summary>
        public int Lot_Id
        {
            get
            {
                return Lots_data.Lots.First().Id;
            }
        }


        /// <summary>
        /// Setting the value raises PropertyChanged so bindings pick up the new lot set.
        /// </summary>
        public LotsData Lots_data
        {
            get { return _Lots_data; }
            set
            {
                _Lots_data = value;
                OnPropertyChanged("Lots_data");
            }
        }

        /// <summary>
        /// Blocked on read-only forms and does nothing without a selection. The grid is refreshed
        /// after the modal dialog closes so edited lot values show.
        /// </summary>
        private void Lots_editToolStripButton_Click(object sender, RoutedEventArgs e)
        {
            if (IsReadOnlyForm)
            {
                DXMessageBox.Show("Недостаточно прав"); return;
            }
            if (lotsDataGridView.SelectedItems.Count == 0) return;
            Focus();
            LotInfo LI = (LotInfo)lotsDataGridView.SelectedItem;

            using (var F = new LotResultsEditForm(Lots_data, LI))
            {
                F.ShowDialog();
            }
            lotsDataGridView.RefreshData();
        }

        /// <summary>
        /// Opens the lot card only when its RefreshData succeeds; the form is disposed after the
        /// dialog.
        /// </summary>
        private void Lots_lotCardToolStripButton_Click(object sender, ItemClickEventArgs e)
        {
            if (lotsDataGridView.SelectedItems.Count == 0) return;
            Focus();

            using (var F = new LotCardForm(
                ((LotInfo)lotsDataGridView.SelectedItem).Id))
            {
                if (F.RefreshData())
                    F.ShowDialog();
            }
        }

        /// <summary>
        /// Rebinds the lot grid. Nothing happens without Lots_data, and an empty list clears the
        /// grid. Otherwise a BindingSource over the LotsSort member becomes the source and the
        /// first row is selected.
        /// </summary>
        private void Lots_RefreshData()
        {
            if (Lots_data == null)
                return;

            if (Lots_data.Lots == null || Lots_data.Lots.Count == 0)
            {
                lotsDataGridView.ItemsSource = null;
                return;
            }

            Lots_lotsSource = new BindingSource(Lots_data, "LotsSort");

            lotsDataGridView.SelectedItem = null;
            lotsDataGridView.ItemsSource = Lots_lotsSource;
            lotsDataGridView.RefreshData();
            lotsDataGridView.SelectItem(0);
            // Each visible row that already has a visual element gets its expander content set up
            // as a lot card grid; rows without an element are skipped.
            for (int i = 0; i < lotsDataGridView.VisibleRowCount; i++)
            {
                var row = lotsDataGridView.View.FocusedView.GetRowElementByRowHandle(i);
                if (row != null)
                {
                    var c = row.VisualChildren(false).Where(x => x.GetType() == typeof(Expander)).FirstOrDefault();
                    LotCardGrid_Initialized(((Expander)c).Content, null);
                }
            }
        }


        /// <summary>
        /// Returns the whole LotsData object when it has changes and the form is editable, and null
        /// otherwise, so a read-only form never sends lot edits.
        /// </summary>
        private LotsData GetLotsChangedData()
        {
            if (!IsReadOnlyForm && Lots_data.HasChanges)
                return Lots_data;
            return null;
        }


        #endregion


        /// <summary>
        /// Constant false, so the first check in GuaranteeIsEnabled never returns early.
        /// </summary>
        public bool GuaranteeIsDevelopersBlock
        {
            get
            {
                return (false);
            }
        }

        public Visibility GuaranteeIsEnabled_Visibility
        {
            get
            {
                return (GuaranteeIsEnabled ? Visibility.Visible : Visibility.Collapsed); 
            }
        }
        /// <summary>
        /// The guarantee block shows while the row or the lots are not loaded yet, or while the row
        /// is detached. Once data is loaded, it needs the Provision View permission, at least one
        /// lot and a type other than KOTES or ZDP. For example, a KOTES competition with lots and
        /// the permission gives false.
        /// </summary>
        public bool GuaranteeIsEnabled
        {
            get
            {
                if (GuaranteeIsDevelopersBlock)
                    return (false);
                
                if (_competitionRow == null || Lots_data == null || _competitionRow.RowState == DataRowState.Detached)
                    return true;
                
                int competitionType = _competitionRow.IsNull("Type") ? 0 : Convert.ToInt32(_competitionRow["Type"]);
                if (PermissionSet.LocalPermissions["Provision", "View"] && Lots_data.Lots.Count > 0 &&
                    competitionType != (int)Constants.CompetitionType.KOTES &&
                    competitionType != (int)Constants.CompetitionType.ZDP)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Both properties are raised together because the visibility property is derived from
        /// GuaranteeIsEnabled.
        /// </summary>
        public void UpdateGuaranteeVisible()
        {
            OnPropertyChanged("GuaranteeIsEnabled");
            OnPropertyChanged("GuaranteeIsEnabled_Visibility");
        }
    }
}
