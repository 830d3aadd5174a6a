/*
 * Keeps one candidate data set filled from server searches and shows it in a grid through a
 * sorted, read-only view. The grid's table style adds a region-name column and a filter on Visible
 * that can be switched on and off. The constructor builds the controls, then the region relation
 * and its computed column, then the table style, so each step finds what the one before it
 * created. Searches by text, by activity filter, through SetForceFilter and through the show-all
 * button each replace the rows, while adding a candidate merges new rows into the list. As a
 * picker, the form shows an accept button that returns OK, and callers then read the Selected
 * properties.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Velvotra.Common.Candidates;
using Velvotra.Common.Properties;
using Velvotra.Controls;
using Velvotra.DataSets;
using Velvotra.Messages.Candidates;
using Velvotra.Messages.Entities;
using Velvotra.Security;


namespace Velvotra.Common
{
	/// <summary>
	/// Register of participants. It lists matches for a name or tax-number search, optionally
	/// narrowed by activity type, and can act as a picker when SelectMode is set.
	/// </summary>
	public class CandidatesDirForm : Form
	{
		private bool _selectMode;
		private OccupationsList _occupationList;
		/// <summary>
		/// A null value means no activity filter. Any other value holds the ids chosen in
		/// CandidateDirFilterForm, is sent to the server with the search text, and removes the
		/// 3-character minimum in RefreshList.
		/// </summary>
		private int[] _occFilter;
		/// <summary>
		/// Each of these windows is opened once and reused until it is closed. Reopening brings the
		/// existing window forward instead of creating a second one.
		/// </summary>
		private CandidateRejections cdrj;
		private CandidateFindThemAll cdfta;
		/// <summary>
		/// The grid reads from this data set through candidatesDataView, so every load, search and
		/// merge ends up here.
		/// </summary>
		private CandidateDetailDS candDS;
		private DataView candidatesDataView;
		private DataRelation relRegionWithCandidate;
		private IContainer components;
		private DataGrid dgCandidates;
		private DataGridTableStyleWithFilter dgtsCandidates;
		private DataGridTextBoxColumn tbcCandidate_Name;
		private DataGridTextBoxColumn tbcFullName;
		private DataGridTextBoxColumn tbcINN;
		private DataGridTextBoxColumn tbcRegionText;
		private DataGridTextBoxColumn tbcAddressLegal;
		private DataGridTextBoxColumn tbcAddressActual;
		private DataGridTextBoxColumn tbcAddressPost;
		private DataGridTextBoxColumn tbcBossSurname;
		private DataGridTextBoxColumn tbcTelephon;
		private DataGridBoolColumn bcVisible;
		private Panel selectModePanel;
		private MainMenu mainMenu;
		private MenuItem menuItem1;
		private MenuItem miVisible;
		private MenuItem menuItem2;
		private MenuItem compGroupsSearchMenuItem;
		private ToolStrip mainToolStrip;
		private ToolStripButton addToolStripButton;
		private ToolStripButton editToolStripButton;
		private Button acceptButton;
		private SearchStringControl searchCandidatesControl;
		private ToolStripSeparator toolStripSeparator1;
		private ToolStripButton printToolStripButton;
		private Label warningLabel;
		private MenuItem fileMenuItem;
		private MenuItem exitMenuItem;
		private ToolStripLabel filterToolStripLabel;
		private ToolStripSeparator toolStripSeparator2;
		private MenuItem menuItem_FindThemAll;
        private MenuItem menuItem3;
        private ToolStripButton ShowAlltoolStripButton;

		/// <summary>
		/// The steps run in this order because InitializeComponentAdditional needs candDS from
		/// InitializeComponent, and the table style maps columns that must already exist.
		/// </summary>
		public CandidatesDirForm()
		{
			InitializeComponent();
			InitializeComponentAdditional();
			InitializeTableStyle();

            // bNew_Click checks the same permission again, so the Enabled state only decides what
            // the user sees.
            addToolStripButton.Enabled = Velvotra.Security.PermissionSet.LocalPermissions["Candidate", "Add"];
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Adds the computed Region_Text column by linking REG.Region_Id to Candidate.Region. The
		/// relation is created with createConstraints set to false.
		/// </summary>
		private void InitializeComponentAdditional()
		{
			candDS.Candidate.Columns.Add("Region_Text", typeof(String));
			relRegionWithCandidate = new DataRelation("CandidateRegion",
                candDS.REG.Columns["Region_Id"], candDS.Candidate.Columns["Region"], false);
			candDS.Relations.Add(relRegionWithCandidate);
			// The expression names the relation, so the relation must already be in the data set
			// when this is set. Constraints are off, so a region id missing from REG does not
			// throw; it just leaves Region_Text null.
			candDS.Candidate.Columns["Region_Text"].Expression = "Parent(CandidateRegion).RegionName";
		}

		private void InitializeTableStyle()
		{
		    dgtsCandidates = new DataGridTableStyleWithFilter
			{
				DataGrid = dgCandidates
			};

            // The stored settings are looked up under the form name, and the style inside them
            // under "dgtsCandidates".
            var settings = ServerProxyCommon.Instance.GetSettings("CandidatesDirForm");
		    // The default column set is used only when there are no saved settings or they fail to
		    // apply.
		    if (settings == null || !ClientUtils.SetTableStyleFromSettings(dgtsCandidates, settings, "dgtsCandidates"))
		    {
                dgtsCandidates.GridColumnStyles.AddRange(new DataGridColumnStyle[] {
				tbcCandidate_Name,
				tbcFullName,
				tbcINN,
				tbcRegionText,
				tbcAddressLegal,
				tbcAddressActual,
				tbcAddressPost,
				tbcBossSurname,
				tbcTelephon,
				bcVisible
			    });
		    }
            
			dgtsCandidates.HeaderForeColor = SystemColors.ControlText;
			// This must match the table name behind candidatesDataView, or the grid ignores the
			// style.
			dgtsCandidates.MappingName = "Candidate";
			dgtsCandidates.ReadOnly = true;
		    
            // Adds a filter that keeps rows whose Visible is true. CandidatesDirForm_Load and
            // miVisible_Click turn it on and off later.
            dgtsCandidates.AddFilter(true, "Visible", FilterType.Boolean, "Visible", typeof(Boolean), "=", "true", 0);

			dgCandidates.TableStyles.AddRange(new DataGridTableStyle[] { dgtsCandidates });
		}

		/// <summary>
		///  Устанавливает принудительно заранее заданное условие для фильтра
		/// </summary>
		/// <param name="filterValue">Условие фильтра</param>
		public void SetForceFilter(String filterValue)
		{
		    // The text then goes through the same rules as typed input. For example, "ab " trims
		    // to 2 characters, so with no activity filter the list stays as it is.
		    searchCandidatesControl.Text = filterValue;
		    RefreshList();
		}

		private void RefreshList()
		{
            // A search needs at least 3 non-blank characters unless an activity filter is set.
            // Otherwise, and also when the server returns null, the current rows stay as they are.
            if ((searchCandidatesControl.Text.Trim().Length >= 3) || _occFilter != null)
			{
                // The untrimmed text is sent, so leading or trailing blanks reach the server.
                DataSet ds = ServerProxyCommon.Instance.GetCandidatesLikeCriteria(searchCandidatesControl.Text, _occFilter);
				if (ds != null)
				{
					// Clearing first makes the result replace the previous list rather than add to
					// it.
					candDS.Clear();
					candDS.Merge(ds);
					Utils.UpdateExpressions(candDS);
                    warningLabel.Visible = candidatesDataView.Count == 0;
                    dgCandidates.Enabled = candidatesDataView.Count > 0;
					if (candidatesDataView.Count > 0)
					{
						// The row header is widened only when rows exist. It is not narrowed again
						// when a later search comes back empty.
						dgtsCandidates.RowHeaderWidth = 50;
					}
				}
			}
            // This is recomputed even when no query ran, so the label matches whatever rows are
            // shown.
            warningLabel.Visible = candidatesDataView.Count == 0;
		}

		private void SetFilterByOccupation()
		{
			// The activity list is fetched once and cached. If the fetch fails, the dialog is not
			// shown and the fetch is retried on the next call.
			if (_occupationList == null)
			{
				_occupationList = ServerProxyCommon.Instance.GetOccupationsList();
				if (_occupationList == null)
					return;
			}

            // The dialog receives the cached activity list and the current filter. OK takes its
            // Filter, and Abort removes the filter.
            using (var cdf = new CandidateDirFilterForm(_occupationList, _occFilter))
				switch (cdf.ShowDialog(this))
				{
					case DialogResult.OK:
						compGroupsSearchMenuItem.Checked = true;
						filterToolStripLabel.Visible = true;
						// If cdf.Filter is null, the filter counts as off again in RefreshList,
						// even though the menu item stays checked.
						_occFilter = cdf.Filter;
						break;
					case DialogResult.Abort:
						_occFilter = null;
						compGroupsSearchMenuItem.Checked = false;
						filterToolStripLabel.Visible = false;
						break;
					// Any other result, such as Cancel, keeps the current filter and skips the
					// refresh.
					default:
						return;
				}
			// This runs only after OK or Abort. After Abort with fewer than 3 characters typed,
			// the rows found under the old filter stay on screen.
			RefreshList();
		}

		/// <summary>
		/// Setting this only shows or hides the accept panel. The accept button's DialogResult is
		/// OK, which closes the form with that result when it was opened with ShowDialog.
		/// </summary>
		public bool SelectMode
		{
			get { return _selectMode; }
			set
			{
				_selectMode = value;
				selectModePanel.Visible = _selectMode;
			}
		}

		public CandidateDetailDS.CandidateRow SelectedCandidate
		{
			// Casts the grid's current row to a CandidateRow from candDS.Candidate.
			get { return ((CandidateDetailDS.CandidateRow)dgCandidates.GetCurrentRow()); }
		}

		/// <summary>
		/// A row must be current. With no current row SelectedCandidate is null and this getter
		/// throws, as does SelectedValue.
		/// </summary>
		public String SelectedText
		{
			get { return SelectedCandidate.FullName; }
		}

		public int SelectedValue
		{
			get { return SelectedCandidate.Candidate_Id; }
		}

		/// <summary>
		/// Starts with the Visible filter on, so only rows with Visible true appear until the user
		/// unchecks the menu item.
		/// </summary>
		private void CandidatesDirForm_Load(object sender, EventArgs e)
		{
			miVisible.Checked = true;
			dgtsCandidates.FilterEnable("Visible", miVisible.Checked);

			miVisible.Enabled = PermissionSet.LocalPermissions["Candidate", "SetVisible"];
		    ShowAlltoolStripButton.Visible = PermissionSet.LocalPermissions["Candidate", "ViewAllCandidates"];
		}

		/// <summary>
		/// Opens the card by Candidate_Id as a modal dialog, read-only without the Edit permission.
		/// The list is not reloaded when the card closes.
		/// </summary>
		private void bCandidateDetailForm_Click(object sender, EventArgs e)
		{
			var currCandidate = (CandidateDetailDS.CandidateRow)dgCandidates.GetCurrentRow();
			if (currCandidate == null)
			{
				MessageBox.Show(this, "Не выбран соискатель.", "Ошибка!", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			else
			{
                using (var f = new CandidateDetailForm(currCandidate.Candidate_Id))
				{
					f.ReadOnly = !PermissionSet.LocalPermissions["Candidate", "Edit"];
					f.ShowDialog(this);
				}
			}
		}

		/// <summary>
		/// The permission is checked again here, not only through the button's Enabled state.
		/// </summary>
		private void bNew_Click(object sender, EventArgs e)
		{
			if (!PermissionSet.LocalPermissions["Candidate", "Add"])
			{
				MessageBox.Show(this, "Недостаточно прав!");
				return;
			}

            using (var f = new NewOrgForm(this, "Новый соискатель"))
			{
				if (f.ShowDialog(this) == DialogResult.OK)
				{
					// This stays 0 when the server returns no Candidate rows, and then no detail
					// card is opened.
					int candidateId = 0;
					// The server is asked to create the candidate from the name entered in
					// NewOrgForm.
					DataSet ds = ServerProxyCommon.Instance.NewCandidate(f.OrgName);  // возвращает выбранные новые записи
					if (ds.Tables.Contains("Candidate") && (ds.Tables["Candidate"].Rows.Count > 0))
					{
						candidateId = (int)ds.Tables["Candidate"].Rows[0]["Candidate_Id"];
					}

					// The new rows are merged without clearing, so the current search results stay
					// visible.
					candDS.Merge(ds);  // добавляем выбранных
					if (candidateId > 0)
					{
                        using (var cdf = new CandidateDetailForm(candidateId))
						{
							cdf.ReadOnly = !PermissionSet.LocalPermissions["Candidate", "Edit"];
							cdf.ShowDialog(this);
						}
					}
				}
			}
			// This runs whether or not the dialog was accepted, and it re-enables the grid once
			// any rows are present.
			if (candidatesDataView.Count > 0)
			{
				dgtsCandidates.RowHeaderWidth = 50;
				warningLabel.Visible = false;
				dgCandidates.Enabled = true;
			}
		}

		private void dgCandidates_Paint(object sender, PaintEventArgs e)
		{
			// Runs on every repaint of the grid, passing its Graphics and 0.
			DataGridUtils.NumerateRows(dgCandidates, e.Graphics, 0);
		}

		private void miReestrCandidates_Click(object sender, EventArgs e)
		{
            // The report is looked up under the mapping catalog "CandidateReestr", rendered as
            // EXCEL and opened with an .xls extension. A render error shows no message.
            Report report = ClientReport.List.GetReportByMappingCatalog("CandidateReestr");
			if (report != null)
			{
                var cr = new ClientReport(report);
				var rrr = cr.Render("EXCEL");
				if (rrr.Error == ReportRenderResult.RenderError.NoError)
				{
					ClientUtils.ViewReport(rrr.ReportBody, ".xls");
				}
			}
		    else
		    {
		        MessageBox.Show(@"Report ""Report_Reestr_Candidate"" not found");
		    }
		}
        private void ShowAlltoolStripButton_Click(object sender, EventArgs e)
        {
            DataSet dsAllCandidates = new DataSet();
            try
            {
                // This calls the server directly, so RefreshList's 3-character minimum does not
                // apply.
                dsAllCandidates = ServerProxyCommon.Instance.GetCandidatesLikeCriteria("%%%", _occFilter);
            }
            catch (OutOfMemoryException)
            {
                MessageBox.Show("К сожалению, на вашем компьютере не хватает памяти для \r\n                                    отображения полного реестра участников. \\r\\n Попробуйте использовать поиск",
                    "Недостаточно памяти!", MessageBoxButtons.OK,
                    MessageBoxIcon.Asterisk);
            }

            // After OutOfMemoryException this is still the empty set created above. The list is
            // then cleared and the warning label appears.
            if (dsAllCandidates != null)
            {
                candDS.Clear();
                candDS.Merge(dsAllCandidates);
                Utils.UpdateExpressions(candDS);
                // Unlike RefreshList, this path never sets dgCandidates.Enabled when
                // dsAllCandidates is null, so the grid keeps its earlier state.
                dgCandidates.Enabled = candidatesDataView.Count > 0;
                if (candidatesDataView.Count > 0)
                {
                    dgtsCandidates.RowHeaderWidth = 50;
                }
            }
            warningLabel.Visible = candidatesDataView.Count == 0;
        }

        /// <summary>
        /// Switches only the client-side Visible filter over rows already loaded. No server query
        /// runs.
        /// </summary>
        private void miVisible_Click(object sender, EventArgs e)
        {
            ((MenuItem)sender).Checked = !((MenuItem)sender).Checked;
            dgtsCandidates.FilterEnable("Visible", ((MenuItem)sender).Checked);
        }

        private void compGroupsSearchMenuItem_Click(object sender, EventArgs e)
        {
            SetFilterByOccupation();
        }

		private void searchCandidatesControl_Apply(object sender, EventArgs e)
		{
			RefreshList();
		}

		private void CandidatesDirForm_Resize(object sender, EventArgs e)
		{
		    // Centres the label over the grid. With the grid at (0,53), size 824x323, and the
		    // label at 154x50: x = 0 + 412 - 77 = 335 and y = 53 + 161 - 25 = 189.
		    int x = dgCandidates.Location.X + (dgCandidates.Size.Width / 2) - (warningLabel.Size.Width / 2);
		    int y = dgCandidates.Location.Y + (dgCandidates.Size.Height / 2) - (warningLabel.Size.Height / 2);
            warningLabel.Location = new Point(x, y);
		}

		private void exitMenuItem_Click(object sender, EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Binds the grid to candidatesDataView. That view reads candDS.Candidate, sorts by
		/// Candidate_Name and allows no edits, additions or deletions. The docking controls are
		/// laid out in the reverse order of their Controls.Add calls.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CandidatesDirForm));
            this.candDS = new Velvotra.DataSets.CandidateDetailDS();
            this.dgCandidates = new System.Windows.Forms.DataGrid();
            this.candidatesDataView = new System.Data.DataView();
            this.tbcCandidate_Name = new System.Windows.Forms.DataGridTextBoxColumn();
            this.tbcFullName = new System.Windows.Forms.DataGridTextBoxColumn();
            this.tbcINN = new System.Windows.Forms.DataGridTextBoxColumn();
            this.tbcRegionText = new System.Windows.Forms.DataGridTextBoxColumn();
            this.tbcAddressLegal = new System.Windows.Forms.DataGridTextBoxColumn();
            this.tbcAddressActual = new System.Windows.Forms.DataGridTextBoxColumn();
            this.tbcAddressPost = new System.Windows.Forms.DataGridTextBoxColumn();
            this.tbcBossSurname = new System.Windows.Forms.DataGridTextBoxColumn();
            this.bcVisible = new System.Windows.Forms.DataGridBoolColumn();
            this.tbcTelephon = new System.Windows.Forms.DataGridTextBoxColumn();
            this.selectModePanel = new System.Windows.Forms.Panel();
            this.acceptButton = new System.Windows.Forms.Button();
            this.mainMenu = new System.Windows.Forms.MainMenu(this.components);
            this.fileMenuItem = new System.Windows.Forms.MenuItem();
            this.exitMenuItem = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.miVisible = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.compGroupsSearchMenuItem = new System.Windows.Forms.MenuItem();
            this.menuItem_FindThemAll = new System.Windows.Forms.MenuItem();
            this.mainToolStrip = new System.Windows.Forms.ToolStrip();
            this.addToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.editToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.printToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.filterToolStripLabel = new System.Windows.Forms.ToolStripLabel();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.ShowAlltoolStripButton = new System.Windows.Forms.ToolStripButton();
            this.searchCandidatesControl = new Velvotra.Controls.SearchStringControl();
            this.warningLabel = new System.Windows.Forms.Label();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.candDS)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgCandidates)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.candidatesDataView)).BeginInit();
            this.selectModePanel.SuspendLayout();
            this.mainToolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // candDS
            // 
            this.candDS.DataSetName = "CandidatesDS";
            this.candDS.Locale = new System.Globalization.CultureInfo("ru-RU");
            this.candDS.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // dgCandidates
            // 
            this.dgCandidates.AllowNavigation = false;
            this.dgCandidates.DataMember = "";
            this.dgCandidates.DataSource = this.candidatesDataView;
            this.dgCandidates.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgCandidates.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dgCandidates.Location = new System.Drawing.Point(0, 53);
            this.dgCandidates.Name = "dgCandidates";
            this.dgCandidates.ParentRowsVisible = false;
            this.dgCandidates.Size = new System.Drawing.Size(824, 323);
            this.dgCandidates.TabIndex = 2;
            this.dgCandidates.Paint += new System.Windows.Forms.PaintEventHandler(this.dgCandidates_Paint);
            // 
            // candidatesDataView
            // 
            this.candidatesDataView.AllowDelete = false;
            this.candidatesDataView.AllowEdit = false;
            this.candidatesDataView.AllowNew = false;
            this.candidatesDataView.Sort = "Candidate_Name";
            this.candidatesDataView.Table = this.candDS.Candidate;
            // 
            // tbcCandidate_Name
            // 
            this.tbcCandidate_Name.Format = "";
            this.tbcCandidate_Name.FormatInfo = null;
            this.tbcCandidate_Name.HeaderText = "Наименование";
            this.tbcCandidate_Name.MappingName = "Candidate_Name";
            this.tbcCandidate_Name.ReadOnly = true;
            this.tbcCandidate_Name.Width = 200;
            // 
            // tbcFullName
            // 
            this.tbcFullName.Format = "";
            this.tbcFullName.FormatInfo = null;
            this.tbcFullName.HeaderText = "Полное наименование";
            this.tbcFullName.MappingName = "FullName";
            this.tbcFullName.ReadOnly = true;
            this.tbcFullName.Width = 200;
            // 
            // tbcINN
            // 
            this.tbcINN.Format = "";
            this.tbcINN.FormatInfo = null;
            this.tbcINN.HeaderText = "ИНН";
            this.tbcINN.MappingName = "INN";
            this.tbcINN.NullText = "";
            this.tbcINN.ReadOnly = true;
            this.tbcINN.Width = 75;
            // 
            // tbcRegionText
            // 
            this.tbcRegionText.Format = "";
            this.tbcRegionText.FormatInfo = null;
            this.tbcRegionText.HeaderText = "Регион";
            this.tbcRegionText.MappingName = "Region_Text";
            this.tbcRegionText.NullText = "";
            this.tbcRegionText.ReadOnly = true;
            this.tbcRegionText.Width = 175;
            // 
            // tbcAddressLegal
            // 
            this.tbcAddressLegal.Format = "";
            this.tbcAddressLegal.FormatInfo = null;
            this.tbcAddressLegal.HeaderText = "Юр. адрес";
            this.tbcAddressLegal.MappingName = "AddressLegal";
            this.tbcAddressLegal.NullText = "";
            this.tbcAddressLegal.ReadOnly = true;
            this.tbcAddressLegal.Width = 175;
            // 
            // tbcAddressActual
            // 
            this.tbcAddressActual.Format = "";
            this.tbcAddressActual.FormatInfo = null;
            this.tbcAddressActual.HeaderText = "Факт. адрес";
            this.tbcAddressActual.MappingName = "AddressActual";
            this.tbcAddressActual.NullText = "";
            this.tbcAddressActual.ReadOnly = true;
            this.tbcAddressActual.Width = 175;
            // 
            // tbcAddressPost
            // 
            this.tbcAddressPost.Format = "";
            this.tbcAddressPost.FormatInfo = null;
            this.tbcAddressPost.HeaderText = "Почт. адрес";
            this.tbcAddressPost.MappingName = "AddressPost";
            this.tbcAddressPost.NullText = "";
            this.tbcAddressPost.ReadOnly = true;
            this.tbcAddressPost.Width = 175;
            // 
            // tbcBossSurname
            // 
            this.tbcBossSurname.Format = "";
            this.tbcBossSurname.FormatInfo = null;
            this.tbcBossSurname.HeaderText = "Руководитель";
            this.tbcBossSurname.MappingName = "BossSurname";
            this.tbcBossSurname.NullText = "";
            this.tbcBossSurname.ReadOnly = true;
            this.tbcBossSurname.Width = 175;
            // 
            // bcVisible
            // 
            this.bcVisible.HeaderText = "Актуальность";
            this.bcVisible.MappingName = "Visible";
            this.bcVisible.Width = 20;
            // 
            // tbcTelephon
            // 
            this.tbcTelephon.Format = "";
            this.tbcTelephon.FormatInfo = null;
            this.tbcTelephon.HeaderText = "Телефон";
            this.tbcTelephon.MappingName = "Telephon";
            this.tbcTelephon.NullText = "";
            this.tbcTelephon.ReadOnly = true;
            this.tbcTelephon.Width = 50;
            // 
            // selectModePanel
            // 
            this.selectModePanel.Controls.Add(this.acceptButton);
            this.selectModePanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.selectModePanel.Location = new System.Drawing.Point(0, 376);
            this.selectModePanel.Name = "selectModePanel";
            this.selectModePanel.Size = new System.Drawing.Size(824, 48);
            this.selectModePanel.TabIndex = 3;
            this.selectModePanel.Visible = false;
            // 
            // acceptButton
            // 
            this.acceptButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.acceptButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.acceptButton.ForeColor = System.Drawing.SystemColors.WindowText;
            this.acceptButton.Image = global::Velvotra.Common.Properties.Resources.accept;
            this.acceptButton.Location = new System.Drawing.Point(723, 13);
            this.acceptButton.Name = "acceptButton";
            this.acceptButton.Size = new System.Drawing.Size(89, 23);
            this.acceptButton.TabIndex = 0;
            this.acceptButton.Text = "Выбрать";
            this.acceptButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            // 
            // mainMenu
            // 
            this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.fileMenuItem,
            this.menuItem1,
            this.menuItem2});
            // 
            // fileMenuItem
            // 
            this.fileMenuItem.Index = 0;
            this.fileMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.exitMenuItem});
            this.fileMenuItem.Text = "Файл";
            // 
            // exitMenuItem
            // 
            this.exitMenuItem.Index = 0;
            this.exitMenuItem.Text = "Выход";
            this.exitMenuItem.Click += new System.EventHandler(this.exitMenuItem_Click);
            // 
            // menuItem1
            // 
            this.menuItem1.Index = 1;
            this.menuItem1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.miVisible});
            this.menuItem1.Text = "Вид";
            // 
            // miVisible
            // 
            this.miVisible.Checked = true;
            this.miVisible.Index = 0;
            this.miVisible.Text = "Только актуальные";
            this.miVisible.Click += new System.EventHandler(this.miVisible_Click);
            // 
            // menuItem2
            // 
            this.menuItem2.Index = 2;
            this.menuItem2.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.compGroupsSearchMenuItem,
            this.menuItem_FindThemAll,
            this.menuItem3});
            this.menuItem2.Text = "Поиск";
            // 
            // compGroupsSearchMenuItem
            // 
            this.compGroupsSearchMenuItem.Index = 0;
            this.compGroupsSearchMenuItem.Text = "Поиск по видам деятельности...";
            this.compGroupsSearchMenuItem.Click += new System.EventHandler(this.compGroupsSearchMenuItem_Click);
            // 
            // menuItem_FindThemAll
            // 
            this.menuItem_FindThemAll.Index = 1;
            this.menuItem_FindThemAll.Text = "Поиск по ИНН выбранного участника...";
            this.menuItem_FindThemAll.Click += new System.EventHandler(this.menuItem_FindThemAll_Click);
            // 
            // mainToolStrip
            // 
            this.mainToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addToolStripButton,
            this.editToolStripButton,
            this.toolStripSeparator1,
            this.printToolStripButton,
            this.filterToolStripLabel,
            this.toolStripSeparator2,
            this.ShowAlltoolStripButton});
            this.mainToolStrip.Location = new System.Drawing.Point(0, 28);
            this.mainToolStrip.Name = "mainToolStrip";
            this.mainToolStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.mainToolStrip.Size = new System.Drawing.Size(824, 25);
            this.mainToolStrip.TabIndex = 1;
            // 
            // addToolStripButton
            // 
            this.addToolStripButton.Image = global::Velvotra.Common.Properties.Resources.add;
            this.addToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.addToolStripButton.Name = "addToolStripButton";
            this.addToolStripButton.Size = new System.Drawing.Size(79, 22);
            this.addToolStripButton.Text = "Добавить";
            this.addToolStripButton.ToolTipText = "Добавить участника";
            this.addToolStripButton.Click += new System.EventHandler(this.bNew_Click);
            // 
            // editToolStripButton
            // 
            this.editToolStripButton.Image = global::Velvotra.Common.Properties.Resources.edit;
            this.editToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.editToolStripButton.Name = "editToolStripButton";
            this.editToolStripButton.Size = new System.Drawing.Size(107, 22);
            this.editToolStripButton.Text = "Редактировать";
            this.editToolStripButton.ToolTipText = "Редактировать карточку участника";
            this.editToolStripButton.Click += new System.EventHandler(this.bCandidateDetailForm_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // printToolStripButton
            // 
            this.printToolStripButton.Image = global::Velvotra.Common.Properties.Resources.print;
            this.printToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.printToolStripButton.Name = "printToolStripButton";
            this.printToolStripButton.Size = new System.Drawing.Size(112, 22);
            this.printToolStripButton.Text = "Печать реестра";
            this.printToolStripButton.ToolTipText = "Печать реестра участников";
            this.printToolStripButton.Click += new System.EventHandler(this.miReestrCandidates_Click);
            // 
            // filterToolStripLabel
            // 
            this.filterToolStripLabel.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.filterToolStripLabel.Name = "filterToolStripLabel";
            this.filterToolStripLabel.Size = new System.Drawing.Size(240, 22);
            this.filterToolStripLabel.Text = "* Включен фильтр по видам деятельности";
            this.filterToolStripLabel.Visible = false;
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // ShowAlltoolStripButton
            // 
            this.ShowAlltoolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.ShowAlltoolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("ShowAlltoolStripButton.Image")));
            this.ShowAlltoolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.ShowAlltoolStripButton.Name = "ShowAlltoolStripButton";
            this.ShowAlltoolStripButton.Size = new System.Drawing.Size(88, 22);
            this.ShowAlltoolStripButton.Text = "Показать Всех";
            this.ShowAlltoolStripButton.ToolTipText = "Показать Всех Участников(Это может занять несколько минут)";
            this.ShowAlltoolStripButton.Visible = false;
            this.ShowAlltoolStripButton.Click += new System.EventHandler(this.ShowAlltoolStripButton_Click);
            // 
            // searchCandidatesControl
            // 
            this.searchCandidatesControl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.searchCandidatesControl.Dock = System.Windows.Forms.DockStyle.Top;
            this.searchCandidatesControl.Friend = this.dgCandidates;
            this.searchCandidatesControl.InitialText = "Введите часть наименования или ИНН участника для поиска (минимум 3 символа)";
            this.searchCandidatesControl.Location = new System.Drawing.Point(0, 0);
            this.searchCandidatesControl.Name = "searchCandidatesControl";
            this.searchCandidatesControl.Size = new System.Drawing.Size(824, 28);
            this.searchCandidatesControl.TabIndex = 0;
            this.searchCandidatesControl.Apply += new System.EventHandler(this.searchCandidatesControl_Apply);
            // 
            // warningLabel
            // 
            this.warningLabel.Location = new System.Drawing.Point(329, 181);
            this.warningLabel.Name = "warningLabel";
            this.warningLabel.Size = new System.Drawing.Size(154, 50);
            this.warningLabel.TabIndex = 4;
            this.warningLabel.Text = "По вашему запросу ничего не найдено";
            this.warningLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.warningLabel.Visible = false;
            // 
            // menuItem3
            // 
            this.menuItem3.Index = 2;
            this.menuItem3.Text = "отклонения";
            this.menuItem3.Click += new System.EventHandler(this.menuItem3_Click);
            // 
            // CandidatesDirForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(824, 424);
            this.Controls.Add(this.warningLabel);
            this.Controls.Add(this.dgCandidates);
            this.Controls.Add(this.mainToolStrip);
            this.Controls.Add(this.selectModePanel);
            this.Controls.Add(this.searchCandidatesControl);
            this.Menu = this.mainMenu;
            this.MinimumSize = new System.Drawing.Size(704, 368);
            this.Name = "CandidatesDirForm";
            this.Text = "Реестр участников";
            this.Load += new System.EventHandler(this.CandidatesDirForm_Load);
            this.Resize += new System.EventHandler(this.CandidatesDirForm_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.candDS)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgCandidates)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.candidatesDataView)).EndInit();
            this.selectModePanel.ResumeLayout(false);
            this.mainToolStrip.ResumeLayout(false);
            this.mainToolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}

        /// <summary>
        /// Needs a current row with a tax number. Each failed check shows its own error and stops
        /// before any window is opened.
        /// </summary>
        private void menuItem_FindThemAll_Click(object sender, EventArgs e)
        {
            var currCandidate = (CandidateDetailDS.CandidateRow)dgCandidates.GetCurrentRow();
            if (currCandidate == null)
            {
                MessageBox.Show(this, "Не выбран соискатель.", "Ошибка!", MessageBoxButtons.OK,MessageBoxIcon.Error);
                return;
            }
            if (currCandidate.IsINNNull()) 
            {
                MessageBox.Show(this, "Данные об ИНН участника отсутсвуют", "Ошибка!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // An already open window keeps the tax number it was opened with. Choosing another row
            // only activates that window.
            if (cdfta == null || cdfta.IsDisposed)
            {
                // The window is shown modeless, so the register stays usable while it is open.
                cdfta = new CandidateFindThemAll(currCandidate.INN);
                cdfta.Show();
            }
            cdfta.Activate();
            cdfta.Focus();
        }

        /// <summary>
        /// Uses the same checks as menuItem_FindThemAll_Click. Here the window is reused according
        /// to its IsLoaded rather than IsDisposed.
        /// </summary>
        private void menuItem3_Click(object sender, EventArgs e)
        {
            var currCandidate = (CandidateDetailDS.CandidateRow)dgCandidates.GetCurrentRow();
            if (currCandidate == null)
            {
                MessageBox.Show(this, "Не выбран соискатель.", "Ошибка!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if (currCandidate.IsINNNull())
            {
                MessageBox.Show(this, "Данные об ИНН участника отсутсвуют", "Ошибка!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // As above, an open window keeps its first tax number and is only brought forward.
            if (cdrj == null || !cdrj.IsLoaded)
            {
                // The window is shown modeless and keeps the tax number of the row that was
                // current when it was created.
                cdrj = new CandidateRejections(currCandidate.INN);
                cdrj.Show();
            }
            cdrj.Activate();
            cdrj.Focus();
        }
	}
}
