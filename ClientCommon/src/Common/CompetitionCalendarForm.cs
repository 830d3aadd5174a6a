/*
 * Shows the calendar of one competition in a dialog and lets the user edit its dates. LoadFormInfo
 * must run before the form is shown. It fetches a one-row calendar table from the server, keeps
 * only the date definitions that belong to this competition type, builds one list item per
 * definition, and puts a date picker or plain text in each item's second column. OK validates the
 * dates, warns about days off and copies changed picker values into row 0 of that table, which
 * callers get through CompetitionDates. Auto-calculation asks the server for derived dates and
 * writes them into the pickers only. The report button can validate, save and send the table to
 * the server before opening the report.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using Velvotra.Messages;
using Velvotra.Controls;
using System.Linq;

namespace Velvotra.Common
{
	public class CompetitionCalendarForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button calculateButton;
		private System.Windows.Forms.Button cancelButton;
		private Velvotra.Controls.GlacialList dateGlacialList;
		private System.Windows.Forms.CheckBox publCheckBox;
		private System.ComponentModel.Container components;
		/// <summary>
		/// Calendar table returned by the server. All reads and writes use Rows[0], and its column
		/// names must match CompetitionDateInfo.Name.
		/// </summary>
		private System.Data.DataTable _table;
		/// <summary>
		/// True when the row's IsEditable flag is set or the user has the unrestricted
		/// calendar-edit permission. Only this flag gates auto-calculation.
		/// </summary>
		private bool _isEditable;
		/// <summary>
		/// Taken from the row's IsExtended flag. Together with _isEditable it decides whether
		/// pickers are created and whether OK validates and saves.
		/// </summary>
		private bool _isExtended;
		private int _compId;
		/// <summary>
		/// Competition type code from the row's Type column. Codes 13, 0 and 3 select the
		/// validation and auto-calculation branches below.
		/// </summary>
		private int _compType;
		private System.Windows.Forms.Button reportButton;
		/// <summary>
		/// Comp_Status of the loaded row, passed on to StatusPermission and SaveData.
		/// </summary>
		private string _tradeStatus;

		/// <summary>
		/// Day-off dates shared by every instance of the form. They are fetched from the server on
		/// the first OK that gets past validation. If the server returns null, the field stays null
		/// and the next OK asks again.
		/// </summary>
		public static DateTime[] _dateOffList;

		/// <summary>
		/// Runs on first show, so LoadFormInfo must already have run. Otherwise _isEditable is
		/// still false and the auto-calculation button stays hidden.
		/// </summary>
		private void CompetitionCalendarForm_Load(object sender, System.EventArgs e)
		{
			calculateButton.Visible = _compType == 13 || _compType == 0 || _compType == 3;
			if (!_isEditable)
			{
				calculateButton.Visible = false;
			}
			reportButton.Visible = Velvotra.Security.PermissionSet.LocalPermissions["Calendar", "GetCalendarReport"];
		}

		/// <summary>
		/// Date definitions for this competition type, sorted by CompetitionDateInfo's own
		/// ordering. Each one becomes one list item, in this order.
		/// </summary>
		private readonly List<CompetitionDateInfo> _calendarInfo =
			new List<CompetitionDateInfo>();

		public CompetitionCalendarForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Registers context help for the form under its own name.
			Velvotra.Config.VelvotraHelpProvider.AddHelpProvider(this, "CompetitionCalendarForm");
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (disposing) 
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}


		// NOTE: The following procedure is required by the Windows Form Designer
		// It can be modified using the Windows Form Designer.  
		// Do not modify it using the code editor.
		private void InitializeComponent()
		{
			this.panel1 = new System.Windows.Forms.Panel();
			this.publCheckBox = new System.Windows.Forms.CheckBox();
			this.calculateButton = new System.Windows.Forms.Button();
			this.panel2 = new System.Windows.Forms.Panel();
			this.dateGlacialList = new Velvotra.Controls.GlacialList();
			this.panel3 = new System.Windows.Forms.Panel();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.reportButton = new System.Windows.Forms.Button();
			this.panel1.SuspendLayout();
			this.panel2.SuspendLayout();
			this.panel3.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.panel1.Controls.Add(this.reportButton);
			this.panel1.Controls.Add(this.publCheckBox);
			this.panel1.Controls.Add(this.calculateButton);
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(506, 24);
			this.panel1.TabIndex = 0;
			// 
			// publCheckBox
			// 
			this.publCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.publCheckBox.Location = new System.Drawing.Point(348, 0);
			this.publCheckBox.Name = "publCheckBox";
			this.publCheckBox.Size = new System.Drawing.Size(152, 23);
			this.publCheckBox.TabIndex = 2;
			this.publCheckBox.Text = "Опубликовать на сайте";
			// 
			// calculateButton
			// 
			this.calculateButton.Location = new System.Drawing.Point(0, 0);
			this.calculateButton.Name = "calculateButton";
			this.calculateButton.Size = new System.Drawing.Size(96, 23);
			this.calculateButton.TabIndex = 0;
			this.calculateButton.Text = "Авторасчёт";
			this.calculateButton.Click += new System.EventHandler(this.calculateButton_Click);
			// 
			// panel2
			// 
			this.panel2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.panel2.Controls.Add(this.dateGlacialList);
			this.panel2.Location = new System.Drawing.Point(0, 24);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(500, 300);
			this.panel2.TabIndex = 1;
			// 
			// dateGlacialList
			// 
			this.dateGlacialList.AlternateBackground = System.Drawing.Color.DarkGreen;
			this.dateGlacialList.AutoHeight = false;
			this.dateGlacialList.BackColor = System.Drawing.SystemColors.Control;
			this.dateGlacialList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dateGlacialList.GridColor = System.Drawing.Color.DimGray;
			this.dateGlacialList.GridLines = Velvotra.Controls.GLGridLines.Vertical;
			this.dateGlacialList.GridLineStyle = Velvotra.Controls.GLGridLineStyles.Solid;
			this.dateGlacialList.GridTypes = Velvotra.Controls.GLGridTypes.Columns;
			this.dateGlacialList.HeaderHeight = 22;
			this.dateGlacialList.HotTrackingColor = System.Drawing.Color.LightGray;
			this.dateGlacialList.HoverTime = 1;
			this.dateGlacialList.ImageList = null;
			this.dateGlacialList.ItemHeight = 26;
			this.dateGlacialList.Location = new System.Drawing.Point(0, 0);
			this.dateGlacialList.Name = "dateGlacialList";
			this.dateGlacialList.Selectable = false;
			this.dateGlacialList.SelectedTextColor = System.Drawing.Color.White;
			this.dateGlacialList.SelectionColor = System.Drawing.Color.DarkBlue;
			this.dateGlacialList.Size = new System.Drawing.Size(500, 300);
			this.dateGlacialList.SortType = Velvotra.Controls.SortTypes.SortByColumn;
			this.dateGlacialList.SuperFlatHeaderColor = System.Drawing.Color.White;
			this.dateGlacialList.TabIndex = 0;
			this.dateGlacialList.Text = "GlacialList1";
			// 
			// panel3
			// 
			this.panel3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.panel3.Controls.Add(this.okButton);
			this.panel3.Controls.Add(this.cancelButton);
			this.panel3.Location = new System.Drawing.Point(0, 324);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(508, 42);
			this.panel3.TabIndex = 2;
			// 
			// okButton
			// 
			this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(316, 8);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(80, 23);
			this.okButton.TabIndex = 1;
			this.okButton.Text = "ОК";
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(412, 8);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(80, 23);
			this.cancelButton.TabIndex = 0;
			this.cancelButton.Text = "Отмена";
			// 
			// reportButton
			// 
			this.reportButton.Location = new System.Drawing.Point(102, 0);
			this.reportButton.Name = "reportButton";
			this.reportButton.Size = new System.Drawing.Size(96, 23);
			this.reportButton.TabIndex = 1;
			this.reportButton.Text = "Отчет";
			this.reportButton.Click += new System.EventHandler(this.reportButton_Click);
			// 
			// CompetitionCalendarForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(496, 361);
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.panel3);
			this.Name = "CompetitionCalendarForm";
			this.ShowIcon = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Календарь торгов";
			this.Load += new System.EventHandler(this.CompetitionCalendarForm_Load);
			this.SizeChanged += new EventHandler(CompCalendarForm_SizeChanged);
			this.panel1.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.panel3.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// The getter reports only the list's state. The setter enables or disables the list, the
		/// auto-calculation button and the publish checkbox together, and leaves OK and Report as
		/// they are.
		/// </summary>
		public bool EnableEdit
		{
			get { return dateGlacialList.Enabled; }
			set
			{
				bool val = dateGlacialList.Enabled = calculateButton.Enabled = publCheckBox.Enabled = value;
			}
		}

		/// <summary>
		/// Returns the same table object that SaveData edits, so accepted changes show up here. It
		/// is null until LoadFormInfo has fetched a table.
		/// </summary>
		public System.Data.DataTable CompetitionDates
		{
			get { return _table; }
		}

		/// <summary>
		/// Returns false and builds nothing if the server returns no table or compDateInfo is null.
		/// Every value is read from Rows[0], so the returned table must have at least one row.
		/// </summary>
		public bool LoadFormInfo(int compId, CompetitionDateInfo[] compDateInfo)
		{
			_table = ServerProxyCommon.Instance.GetCompetitionCalendar(compId);

			if (_table != null && compDateInfo != null)
			{
				_compId = compId;
				_compType = Convert.ToInt32(_table.Rows[0]["Type"]);
				_tradeStatus = Convert.ToString(_table.Rows[0]["Comp_Status"]);

				// A null CompCode gives the window title a placeholder in place of the registry
				// number.
				var compCode = _table.Rows[0].IsNull("CompCode")
					? "(реестровый номер не задан)"
					: (string)_table.Rows[0]["CompCode"];
				this.Text = string.Format("Календарь торгов {0} {1}", compCode, _table.Rows[0]["Comp_Name"]);

				foreach (CompetitionDateInfo info in compDateInfo)
				{
					// Keeps only definitions flagged for calendar use whose CompetitionType equals
					// this competition's type code.
					if (info.IsUseForCalendar && info.CompetitionType == _compType)
					{
						_calendarInfo.Add(info);
					}
				}
				_calendarInfo.Sort();
                _isEditable = Convert.ToBoolean(_table.Rows[0]["IsEditable"])
                    || Security.PermissionSet.LocalPermissions["Calendar", "EditCalendarWithoutRestrictions"];
				_isExtended = Convert.ToBoolean(_table.Rows[0]["IsExtended"]);

				// The publish checkbox needs some edit right (editable, extended or unrestricted)
				// and, in addition, the SetVisibleWWW permission.
				publCheckBox.Enabled = (_isEditable || _isExtended || Security.PermissionSet.LocalPermissions["Calendar", "EditCalendarWithoutRestrictions"])
                    && Security.PermissionSet.LocalPermissions["Competition", "SetVisibleWWW"];

				// The order matters. Items need their columns, and FillList walks the items that
				// CreateItems has just added to attach pickers or text.
				CreateListColumns();
				CreateItems();
				FillList(_tradeStatus);
				// A null PublicWWW leaves the checkbox unchecked.
				publCheckBox.Checked = !_table.Rows[0].IsNull("PublicWWW") && Convert.ToBoolean(_table.Rows[0]["PublicWWW"]);
				return true;
			}
			return false;
		}

		private void CreateListColumns()
		{
			// The widths add up to 496, the form's client width. CompCalendarForm_SizeChanged
			// later resizes the second column to fill the space.
			dateGlacialList.Columns.Add("Событие", 300);
			dateGlacialList.Columns.Add("Дата", 196);
		}

		/// <summary>
		/// Fills column 1 of one item. Users with any edit right get a NullableDatePicker whose
		/// format includes hours and minutes only when the definition uses time. Everyone else gets
		/// the formatted date as plain text, or nothing if GetDate finds no date.
		/// </summary>
		private void StatusPermission(string status, GLItem item)
		{
			CompetitionDateInfo dateInfo = (CompetitionDateInfo)item.Tag;
			object date = GetDate(dateInfo.Name);

			if (_isEditable || _isExtended || Security.PermissionSet.LocalPermissions["Calendar", "EditCalendarWithoutRestrictions"])
			{
				Controls.NullableDatePicker datePicker = new Controls.NullableDatePicker();
				datePicker.BorderStyle = BorderStyle.FixedSingle;
				datePicker.BackColor = this.BackColor;
				datePicker.Format = dateInfo.IsUseTime ? "dd.MM.yyyy HH:mm" : "dd.MM.yyyy";

				// When the stored date counts as unset, the picker starts empty.
				if (date != null)
				{
					datePicker.Value = Convert.ToDateTime(date);
				}
				item.SubItems[1].Control = datePicker;
			}
			else
			{
				if (date != null)
				{
                    item.SubItems[1].Text = Convert.ToString(((DateTime)date).ToString(dateInfo.IsUseTime ? "dd.MM.yyyy HH:mm" : "dd.MM.yyyy"));
				}
			}
		}

		/// <summary>
		/// Fills column 1 for every item already in the list.
		/// </summary>
		private void FillList(string status)
		{
			foreach (GLItem item in dateGlacialList.Items)
			{
				StatusPermission(status, item);
			}

		}

		/// <summary>
		/// Returns the stored value of the named column, or null when it is DBNull or not later
		/// than 1 January 1900. The comparison is strict, so a stored 1900-01-01 00:00 also returns
		/// null. The column must hold a DateTime for the cast to work.
		/// </summary>
		private object GetDate(string nameDate)
		{
			DateTime compareDate = new DateTime(1900, 1, 1);
			if (!_table.Rows[0].IsNull(nameDate) && (DateTime) _table.Rows[0][nameDate] > compareDate)
			{
				return _table.Rows[0][nameDate];
			}
			return null;
		}

		/// <summary>
		/// Each item's Tag holds its CompetitionDateInfo, and later code casts it back to read
		/// Name, IsUseTime and Description.
		/// </summary>
		private void CreateItems()
		{
			foreach (CompetitionDateInfo item in _calendarInfo)
			{

				GLItem newItems = new GLItem();
				newItems.Tag = item;
				newItems.SubItems[0].Text = item.Description;


				dateGlacialList.Items.Add(newItems);
			}
		}

		/// <summary>
		/// Copies one picker value back into row 0. If the PublicDate picker is empty, it warns the
		/// user, sets DialogResult to None so the dialog stays open, puts the stored value back
		/// into the picker and writes nothing for that item.
		/// </summary>
		private void SaveData(string status, GLItem item)
		{
			CompetitionDateInfo dateInfo = (CompetitionDateInfo)item.Tag;

			if (_isEditable || _isExtended || Security.PermissionSet.LocalPermissions["Calendar", "EditCalendarWithoutRestrictions"])
			{
                if (dateInfo.Name == "PublicDate" && (!((Controls.NullableDatePicker)item.SubItems[1].Control).Value.HasValue))
				{
                    System.Windows.Forms.MessageBox.Show(
                        "Дата размещения является обязательной!\nБудет восстановлено начальное значение даты.", 
                        "Внимание!", 
                        System.Windows.Forms.MessageBoxButtons.OK, 
                        System.Windows.Forms.MessageBoxIcon.Warning
                        );
                    this.DialogResult = System.Windows.Forms.DialogResult.None;

                    ((Controls.NullableDatePicker)item.SubItems[1].Control).Value = _table.Rows[0].IsNull(dateInfo.Name) ? (DateTime?)null : (DateTime)_table.Rows[0][dateInfo.Name];

                    return;
				}

				// Null values on both sides are DBNull.Value, so an empty picker over an empty
				// column compares equal below.
				object oldValue = _table.Rows[0].IsNull(dateInfo.Name) ? DBNull.Value : _table.Rows[0][dateInfo.Name];
                object newValue = !((Controls.NullableDatePicker)item.SubItems[1].Control).Value.HasValue ? DBNull.Value : ((Controls.NullableDatePicker)item.SubItems[1].Control).Value;

				// если из даты убрали время, то оставляем из предыдущего значения

				if (newValue != DBNull.Value && !dateInfo.IsUseTime && oldValue != DBNull.Value)
				{
					var oldDateTime = Convert.ToDateTime(oldValue);
					var newDateTime = Convert.ToDateTime(newValue);
					newValue = new DateTime(newDateTime.Year, newDateTime.Month, newDateTime.Day, oldDateTime.Hour,
						oldDateTime.Minute, oldDateTime.Second, oldDateTime.Millisecond);
				}

                // Equals compares the boxed DateTime values, so a date that did not change is not
                // written back.
                if (!newValue.Equals(oldValue))
				{
					_table.Rows[0][dateInfo.Name] = newValue;
				}
			}
		}

		/// <summary>
		/// The OK button's DialogResult would close the dialog; setting DialogResult to None keeps
		/// it open. Without edit or extended rights the dialog closes and the table stays
		/// untouched.
		/// </summary>
		private void okButton_Click(object sender, EventArgs e)
		{
			string errors = string.Empty;
			if (_isEditable || _isExtended)
			{
				errors = CheckCalendarData();
				if (errors == string.Empty)
				{
					if (_dateOffList == null)
					{
						_dateOffList = ServerProxyCommon.Instance.GetDayOff();
					}
					if (_dateOffList != null)
					{
						string townOffDate = "";
						int dateCount = 0;
						// Counts items whose picker now differs from a stored non-null date. Dates
						// filled into columns that were empty do not count, and with a count of
						// zero the day-off warning is skipped.
						foreach (GLItem item in dateGlacialList.Items)
						{
                            if (((Controls.NullableDatePicker)item.SubItems[1].Control).Value.HasValue && _table.Rows[0][((CompetitionDateInfo)item.Tag).Name] != DBNull.Value)
							{
							    if ((DateTime)_table.Rows[0][((CompetitionDateInfo)item.Tag).Name] != ((Controls.NullableDatePicker)item.SubItems[1].Control).Value.Value)
									{
										dateCount+=1;
									}
							}
						}
						if(dateCount>0)
						{
							foreach (GLItem item in dateGlacialList.Items)
							{
                            // Uses .Date, so only day-off entries with a zero time of day can
                            // match.
                            if (((Controls.NullableDatePicker)item.SubItems[1].Control).Value.HasValue && _dateOffList.Contains(((Controls.NullableDatePicker)item.SubItems[1].Control).Value.Value.Date))
								{
									townOffDate = townOffDate + "-" + ((CompetitionDateInfo)item.Tag).Description + "\r\n";
								}
							}
						}
						if (!string.IsNullOrEmpty(townOffDate))
						{
							// Answering No cancels the close and returns before anything is saved.
							if (MessageBox.Show("Следующие даты выпадают на выходные дни:\r\n" + townOffDate + "\r\n\r\nПродолжить?", "Часть дат выпадает на выходные дни",
								MessageBoxButtons.YesNo) == DialogResult.No)
							{
								DialogResult = DialogResult.None;
							return;
							}
						}
					}
					// SaveData may cancel the close for a missing PublicDate, but the loop still
					// saves the other items and the publish flag.
					foreach (GLItem item in dateGlacialList.Items)
					{
						SaveData(_tradeStatus, item);
					}
					// Writes the flag when the column is null or differs. A non-null value must be
					// a bool for the cast.
					if (_table.Rows[0].IsNull("PublicWWW") || ((bool)_table.Rows[0]["PublicWWW"]) != publCheckBox.Checked)
					{
						_table.Rows[0]["PublicWWW"] = publCheckBox.Checked;
					}
				}
				else
				{
					MessageBox.Show(errors, "Внимание! Некорректно заполнен календарь!", MessageBoxButtons.OK, MessageBoxIcon.Stop);
					DialogResult = DialogResult.None;
				}
			}
		}

		/// <summary>
		/// Returns an empty string when no check applies or the server finds no problem. Checks run
		/// only for types 0 and 13, only when the matching parameter is on, and only for users
		/// without the unrestricted permission. A missing item or an empty picker leaves
		/// DateTime.MinValue, which produces the local message.
		/// </summary>
		private string CheckCalendarData()
		{
			string errors = string.Empty;

			if (_compType == 0 && Parameters.Instance["CheckCalendarQueryQuotation"] && !Security.PermissionSet.LocalPermissions["Calendar", "EditCalendarWithoutRestrictions"])
			{
				DateTime dateBiginning = new DateTime();
				DateTime dateEnding = new DateTime();
				foreach (GLItem item in dateGlacialList.Items)
				{
					if (((CompetitionDateInfo) item.Tag).Name == "PublicDate")
					{
					    dateBiginning = ((Controls.NullableDatePicker)item.SubItems[1].Control).Value ?? DateTime.MinValue;
					}
					else if (((CompetitionDateInfo) item.Tag).Name == "BiddingEndDate")
					{
					    dateEnding = ((Controls.NullableDatePicker)item.SubItems[1].Control).Value ?? DateTime.MinValue;
					}
				}

				if (dateBiginning != DateTime.MinValue && dateEnding != DateTime.MinValue)
				{
					errors = ServerProxyCommon.Instance.CheckDatesForQueryQuotation(_compId, dateBiginning, dateEnding);
				}
				else
				{
					errors = "Не заполнены дата публикации или дата окончания подачи заявок! Заполните даты и повторите попытку.";
				}
			}
			if (_compType == 13 && Parameters.Instance["CheckCalendarElectrAuc"] && !Security.PermissionSet.LocalPermissions["Calendar", "EditCalendarWithoutRestrictions"])
			{
				DateTime dateBiginning = new DateTime();
				DateTime dateEnding = new DateTime();
				DateTime dateConsidering = new DateTime();
				DateTime dateAuction = new DateTime();
				foreach (GLItem item in dateGlacialList.Items)
				{
					if (((CompetitionDateInfo) item.Tag).Name == "PublicDate")
					{
					    dateBiginning = ((Controls.NullableDatePicker)item.SubItems[1].Control).Value ?? DateTime.MinValue;
					}
					else if (((CompetitionDateInfo) item.Tag).Name == "BiddingEndDate")
					{
					    dateEnding = ((Controls.NullableDatePicker)item.SubItems[1].Control).Value ?? DateTime.MinValue;
					}
					else if (((CompetitionDateInfo) item.Tag).Name == "OfferConsideringDate")
					{
					    dateConsidering = ((Controls.NullableDatePicker)item.SubItems[1].Control).Value ?? DateTime.MinValue;
					}
					else if (((CompetitionDateInfo) item.Tag).Name == "AuctionStartDate")
					{
					    dateAuction = ((Controls.NullableDatePicker)item.SubItems[1].Control).Value ?? DateTime.MinValue;
					}
				}

				if (dateBiginning != DateTime.MinValue && dateEnding != DateTime.MinValue)
				{
					// Only the publication and bidding-end dates are required here. The
					// considering and auction dates may reach the server as DateTime.MinValue.
					errors = ServerProxyCommon.Instance.CheckDatesForElectrAuc(_compId, dateBiginning, dateEnding, dateConsidering, dateAuction);
				}
				else
				{
					errors = "Одно из полей осталось незаполненым! Заполните даты и повторите попытку.";
				}
			}

			return errors;
		}

		/// <summary>
		/// The second column takes the rest of the width. Example: list width 500 and first column
		/// 300 give 200 minus twice BorderPadding.
		/// </summary>
		private void CompCalendarForm_SizeChanged(object sender, EventArgs e)
		{
			dateGlacialList.Columns[1].Width = dateGlacialList.Width - dateGlacialList.Columns[0].Width - 2 * dateGlacialList.BorderPadding;
		}

		/// <summary>
		/// First collects every non-empty picker whose value differs from the stored date. Each
		/// type branch then adds the publication date, calls AutoAddDayForCalendar, and writes each
		/// returned date that is not DateTime.MinValue into the item with the matching text. The
		/// results go only into the pickers, and the table changes only when OK or Report saves.
		/// </summary>
		private void calculateButton_Click(object sender, EventArgs e)
		{
			List<CompetitionDate> compDateList = new List<CompetitionDate>();
			if (_isEditable)
			{
				if (_compType == 13 || _compType == 0 || _compType == 3)
				{
					foreach (GLItem item in dateGlacialList.Items)
					{
                        if (((Controls.NullableDatePicker)item.SubItems[1].Control).Value.HasValue)
						{
                            if (_table.Rows[0][((CompetitionDateInfo)item.Tag).Name] != DBNull.Value &&
                            (DateTime)_table.Rows[0][((CompetitionDateInfo)item.Tag).Name] == ((Controls.NullableDatePicker)item.SubItems[1].Control).Value.Value)
								continue;

                            compDateList.Add(new CompetitionDate(((CompetitionDateInfo)item.Tag).Name, ((Controls.NullableDatePicker)item.SubItems[1].Control).Value.Value));
						}
					}
				}
			}
			if (_compType == 13 && _isEditable)
			{
				bool check = true;

				foreach (GLItem item in dateGlacialList.Items)
				{
					// Items are matched by their displayed text, so this text must match the
					// definition's Description exactly.
					if (item.Text == "Дата опубликования на сайте")
					{
                        if (!((Controls.NullableDatePicker)item.SubItems[1].Control).Value.HasValue)
						{
							check = false;
						}
						else
						{
                            CompetitionDate newItem = new CompetitionDate(((CompetitionDateInfo)item.Tag).Name, ((Controls.NullableDatePicker)item.SubItems[1].Control).Value.Value);
							// Skipping duplicates depends on how CompetitionDate defines equality.
							if (!compDateList.Contains(newItem))
							{
								compDateList.Add(newItem);
							}
						}
					}
				}
				if (check)
				{
					// The result is read by position: index 0, 1 and 2 go to the three items named
					// below, so the array needs at least three entries.
					DateTime[] datesList = ServerProxyCommon.Instance.AutoAddDayForCalendar(_compId, null, _compType, compDateList.ToArray());

					foreach (GLItem item in dateGlacialList.Items)
					{
						if (item.Text == "Дата окончания подачи заявок" && datesList[0] != DateTime.MinValue)
						{
							((Controls.NullableDatePicker)item.SubItems[1].Control).Value = datesList[0];

						}
						if (item.Text == "Дата окончания срока рассмотрения первых частей" && datesList[1] != DateTime.MinValue)
						{
                            ((Controls.NullableDatePicker)item.SubItems[1].Control).Value = datesList[1];
						}
						if (item.Text == "Дата проведения аукциона" && datesList[2] != DateTime.MinValue)
						{
                            ((Controls.NullableDatePicker)item.SubItems[1].Control).Value = datesList[2];
						}
					}
				}
				else
				{
					// With no publication date the server is not called and no picker changes.
					System.Windows.Forms.MessageBox.Show("Выполнение функции авторасчета невозможно, так как дата публикации введена некорректно", "Внимание! Некорректно введены данные!", MessageBoxButtons.OK, MessageBoxIcon.Stop);
				}

			}

			if (_compType == 0 && _isEditable)
			{
				bool check = true;

				foreach (GLItem item in dateGlacialList.Items)
				{
					if (item.Text == "Дата опубликования на сайте")
					{
                        if (!((Controls.NullableDatePicker)item.SubItems[1].Control).Value.HasValue)
						{
							check = false;
						}
						else
						{
                            CompetitionDate newItem = new CompetitionDate(((CompetitionDateInfo)item.Tag).Name, ((Controls.NullableDatePicker)item.SubItems[1].Control).Value.Value);
							if (!compDateList.Contains(newItem))
							{
								compDateList.Add(newItem);
							}
						}
					}
				}
				if (check)
				{

					// For this type the positions are application start, application end and
					// application review.
					DateTime[] datesList = ServerProxyCommon.Instance.AutoAddDayForCalendar(_compId, null, _compType, compDateList.ToArray());

					foreach (GLItem item in dateGlacialList.Items)
					{
						if (item.Text == "Дата начала подачи заявок" && datesList[0] != DateTime.MinValue)
						{
                            ((Controls.NullableDatePicker)item.SubItems[1].Control).Value = datesList[0];
						}
						if (item.Text == "Дата окончания подачи заявок" && datesList[1] != DateTime.MinValue)
						{
                            ((Controls.NullableDatePicker)item.SubItems[1].Control).Value = datesList[1];
						}
						if (item.Text == "Дата рассмотрения заявок" && datesList[2] != DateTime.MinValue)
						{
                            ((Controls.NullableDatePicker)item.SubItems[1].Control).Value = datesList[2];
						}
					}

				}
				else
				{
					System.Windows.Forms.MessageBox.Show("Выполнение функции авторасчета невозможно, так как дата публикации введена некоректно", "Внимание! Некорректно введены данные!", MessageBoxButtons.OK, MessageBoxIcon.Stop);
				}
			}
			// This type also sends the documentation end date when it is filled. Inputs are
			// matched by Name, results by item text.
			if (_compType == 3 && _isEditable)
			{
				bool check = true;

				foreach (GLItem item in dateGlacialList.Items)
				{
					if (((CompetitionDateInfo) item.Tag).Name == "PublicDate")
					{
                        if (!((Controls.NullableDatePicker)item.SubItems[1].Control).Value.HasValue)
						{
							check = false;
						}
						else
						{
                            CompetitionDate newItem = new CompetitionDate(((CompetitionDateInfo)item.Tag).Name, ((Controls.NullableDatePicker)item.SubItems[1].Control).Value.Value);
							if (!compDateList.Contains(newItem))
							{
								compDateList.Add(newItem);
							}
						}
					}

					if (((CompetitionDateInfo) item.Tag).Name == "DocProvidingEndDate")
					{
                        if (((Controls.NullableDatePicker)item.SubItems[1].Control).Value.HasValue)
						{
                            CompetitionDate newItem = new CompetitionDate(((CompetitionDateInfo)item.Tag).Name, ((Controls.NullableDatePicker)item.SubItems[1].Control).Value.Value);
							if (!compDateList.Contains(newItem))
							{
								compDateList.Add(newItem);
							}
						}
					}
				}
				if (check)
				{

					DateTime[] datesList = ServerProxyCommon.Instance.AutoAddDayForCalendar(_compId, null, _compType, compDateList.ToArray());

					foreach (GLItem item in dateGlacialList.Items)
					{
						if (item.Text == "Дата начала предоставления документации" && datesList[0] != DateTime.MinValue)
						{
                            ((Controls.NullableDatePicker)item.SubItems[1].Control).Value = datesList[0];
						}

						if (item.Text == "Дата начала подачи заявок" && datesList[1] != DateTime.MinValue)
						{
                            ((Controls.NullableDatePicker)item.SubItems[1].Control).Value = datesList[1];
						}
						if (item.Text == "Дата окончания подачи заявок" && datesList[2] != DateTime.MinValue)
						{
                            ((Controls.NullableDatePicker)item.SubItems[1].Control).Value = datesList[2];
						}
						if (item.Text == "Дата вскрытия конвертов с заявками" && datesList[2] != DateTime.MinValue)
						{
                            ((Controls.NullableDatePicker)item.SubItems[1].Control).Value = datesList[2];
						}
					}

				}
				else
				{
					System.Windows.Forms.MessageBox.Show("Выполнение функции авторасчета невозможно, так как дата публикации введена некорректно", "Внимание! Некорректно введены данные!", MessageBoxButtons.OK, MessageBoxIcon.Stop);
				}
			}
		}

		/// <summary>
		/// With edit or extended rights and at least one picker changed from a stored date, the
		/// user may save first. Saving validates, runs SaveData and the publish flag, and then
		/// sends the table to the server. If validation fails, no report is shown. If the user
		/// declines to save, the report is built from the data already on the server.
		/// </summary>
		private void reportButton_Click(object sender, EventArgs e)
		{
			if (_isEditable || _isExtended)
			{
				int dateCount = 0;
				foreach (GLItem item in dateGlacialList.Items)
				{
                    if (((Controls.NullableDatePicker)item.SubItems[1].Control).Value.HasValue)
					{
						if (_table.Rows[0][((CompetitionDateInfo)item.Tag).Name] != DBNull.Value
						&& ((DateTime)_table.Rows[0][((CompetitionDateInfo)item.Tag).Name]) == ((Controls.NullableDatePicker)item.SubItems[1].Control).Value.Value)
							continue;
						dateCount += 1;
					}
				}

				if (dateCount > 0)
				{
					if (MessageBox.Show("В данные были внесены изменения. Сохранить изменения перед получением отчета?", "Отчет", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
					{
						string errors = string.Empty;
						errors = CheckCalendarData();
						if (errors == string.Empty)
						{
							foreach (GLItem item in dateGlacialList.Items)
							{
								SaveData(_tradeStatus, item);
							}
							if (_table.Rows[0].IsNull("PublicWWW") || ((bool)_table.Rows[0]["PublicWWW"]) != publCheckBox.Checked)
							{
								_table.Rows[0]["PublicWWW"] = publCheckBox.Checked;
							}
						}
						else
						{
							MessageBox.Show(errors, "Внимание! Некорректно заполнен календарь!", MessageBoxButtons.OK, MessageBoxIcon.Stop);
							return;
						}
						ServerProxyCommon.Instance.SetCompetitionCalendar(_compId, _table);
					}
				}
			}
			// Looks the report up by mapping catalog. A null result gets the same message whether
			// the report is missing or not permitted.
			var report = ClientReport.List.GetReportByMappingCatalog("Calendar");
			if (report == null)
			{
				MessageBox.Show(this, "Отчет не найден или у вас недостаточно прав для его выполнения.", "Предпросмотр плана закупок",
					MessageBoxButtons.OK, MessageBoxIcon.Stop);
				return;
			}
			report.Parameters["compId"].Value = _compId;
			// The report form is shown modally and disposed when it closes.
			using (UniversalReportForm form = new UniversalReportForm(report))
			{
				form.ShowDialog(this);
			}
		}
	}
}
