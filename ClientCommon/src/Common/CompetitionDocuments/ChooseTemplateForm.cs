// Written from its caller (CompDocParamsForm): выбор источника "Из шаблона" -
// шаблон документа по типам шаблонов или отчет торгов (как в Wnd_CompDocParams: "Из шаблона" и "Из отчета").
namespace Velvotra.Common.CompetitionDocuments
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Windows.Forms;

	using Velvotra.CompetitionDocuments;

	/// <summary>
	/// Выбор шаблона документа торгов или отчета-шаблона: отчет формируется для торгов сразу при выборе,
	/// его файл - в ReportSelectedResult.
	/// </summary>
	public class ChooseTemplateForm : Form
	{
		/// <summary>
		/// Returned when a report is chosen: the file that CreateReport produced and the menu text
		/// shown to the user.
		/// </summary>
		public class ReportSelectResult
		{
			public string ReportFileName { get; set; }

			public string ReportHumanableName { get; set; }
		}

		private readonly int _compId;
		private readonly TreeView _tree = new TreeView { Dock = DockStyle.Fill, HideSelection = false };

		/// <summary>
		/// Tells the caller which result to read after OK: true means ReportSelectedResult is set,
		/// false means PatternInfo is set.
		/// </summary>
		public bool ReportSelected { get; private set; }

		public ReportSelectResult ReportSelectedResult { get; private set; }

		public DocumentPatternInfo PatternInfo { get; private set; }

		public ChooseTemplateForm(List<DocumentPatternTypeInfo> patternTypes, List<DocumentPatternInfo> patterns, int compId, int compType)
		{
			this._compId = compId;
			this.Text = "Выбор шаблона";
			this.Width = 450;
			this.Height = 450;
			this.StartPosition = FormStartPosition.CenterParent;

			// Each pattern type becomes a top-level node holding the patterns whose PatternType
			// equals its ID; a pattern whose type is not in patternTypes is not shown.
			foreach (DocumentPatternTypeInfo patternType in patternTypes)
			{
				TreeNode typeNode = this._tree.Nodes.Add(patternType.Name);
				foreach (DocumentPatternInfo pattern in patterns.Where(p => p.PatternType == patternType.ID))
					typeNode.Nodes.Add(new TreeNode(pattern.Name) { Tag = pattern });
			}

			// Отчеты раздела торгов; папки пути отчета - узлы без Tag.
			TreeNode reportsNode = this._tree.Nodes.Add("Отчеты");
			// Maps a report item's Id to its node so that later items can attach under their
			// parent. An item whose parent has not been added yet lands under "Отчеты", and a
			// repeated Id makes Dictionary.Add throw.
			var reportNodes = new Dictionary<int, TreeNode>();
			foreach (ReportMenuItem item in ReportMenu.GetByCompTypeAndRelation(compType, "competitions"))
			{
				// Items without a Name are folders: their null Tag makes OkButtonClick ignore
				// them.
				var node = new TreeNode(item.MenuItem.Text) { Tag = string.IsNullOrEmpty(item.Name) ? null : item };
				reportNodes.Add(item.Id, node);
				(item.Parent != null && reportNodes.ContainsKey(item.Parent.Id) ? reportNodes[item.Parent.Id] : reportsNode).Nodes.Add(node);
			}

			// DialogResult.None keeps the button from closing the form by itself, so only
			// OkButtonClick closes it, and only on a valid choice.
			var okButton = new Button { Text = "Выбрать", DialogResult = DialogResult.None, Anchor = AnchorStyles.Right | AnchorStyles.Top, Left = 270, Top = 8 };
			var cancelButton = new Button { Text = "Отмена", DialogResult = DialogResult.Cancel, Anchor = AnchorStyles.Right | AnchorStyles.Top, Left = 355, Top = 8 };
			okButton.Click += this.OkButtonClick;
			// Double-clicking a node goes through the same check as the button.
			this._tree.NodeMouseDoubleClick += (s, e) => this.OkButtonClick(s, e);
			var buttonsPanel = new Panel { Dock = DockStyle.Bottom, Height = 40 };
			buttonsPanel.Controls.Add(okButton);
			buttonsPanel.Controls.Add(cancelButton);
			this.Controls.Add(this._tree);
			this.Controls.Add(buttonsPanel);
			this.AcceptButton = okButton;
			this.CancelButton = cancelButton;
		}

		private void OkButtonClick(object sender, EventArgs e)
		{
			// With no node selected nothing is chosen and the click is ignored.
			object selected = this._tree.SelectedNode == null ? null : this._tree.SelectedNode.Tag;
			var pattern = selected as DocumentPatternInfo;
			if (pattern != null)
			{
				this.PatternInfo = pattern;
				this.ReportSelected = false;
				this.DialogResult = DialogResult.OK;
				return;
			}
			var report = selected as ReportMenuItem;
			if (report == null)
				return;
			// Отчет формируется для торгов; не сформирован (null) - выбор остается открытым.
			object fileName = report.CreateReport(this._compId.ToString());
			if (fileName == null)
				return;
			// The result of CreateReport is turned into the file name with ToString; the display
			// name is the menu item text.
			this.ReportSelectedResult = new ReportSelectResult { ReportFileName = fileName.ToString(), ReportHumanableName = report.MenuItem.Text };
			this.ReportSelected = true;
			this.DialogResult = DialogResult.OK;
		}
	}
}
