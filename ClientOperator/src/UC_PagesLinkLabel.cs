/*
 * Paging strip with a page-number box, a page count and a row of bold page links built at run
 * time. It raises LinkClicked when the user picks a page. The host sets NumberOfPages and
 * SelectedPage, which only store values, then calls ReloadLinkLabels (also run on Load) to rebuild
 * the row, and reads SelectedPage after LinkClicked.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Velvotra.Client.Operator
{
	public partial class UC_PagesLinkLabel : UserControl
	{
		/// <summary>
		/// Raised once the new page is already in SelectedPage; the links are not rebuilt until
		/// ReloadLinkLabels runs again.
		/// </summary>
		public event EventHandler LinkClicked;

		private int _selectedPage = 1;
		public int SelectedPage
		{
			get { return _selectedPage; }
			set { _selectedPage = value; }
		}

		private int _numberOfPages = 0;
		public int NumberOfPages
		{
			get { return _numberOfPages; }
			set { _numberOfPages = value; }
		}
		private int _previousNumberOfPages;

		/// <summary>
		/// Dynamic controls from the last rebuild, indexed by slot rather than screen order. Links
		/// sit at 0 up to min(N-1, 11), the leading "..." at Length-2 and the trailing "..." at
		/// Length-1; unused slots stay null.
		/// </summary>
		private Control[] ControlsCollection;

		/// <summary>
		/// Layout cursor, reset to (220, 5) on each rebuild and moved right by the width of every
		/// control added.
		/// </summary>
		private Point current_point;

		public UC_PagesLinkLabel()
		{
			InitializeComponent();
		}

		private void UC_PagesLinkLabel_Load(object sender, EventArgs e)
		{
			this.ReloadLinkLabels();
		}

		public void ReloadLinkLabels()
		{
			if (this.ControlsCollection != null)
			{
				foreach (Control control in this.ControlsCollection)
				{
					this.linkLabelsPanel.Controls.Remove(control);
					if (control != null)
					{
						// Each link owns the bold Font made in AddLinkLabel, so the font is read
						// before the control is disposed and then disposed as well.
						Font font = control is LinkLabel ? control.Font : null;
						control.Dispose();
						if (font != null)
							font.Dispose();
					}
				}
				Array.Clear(this.ControlsCollection, 0, this.ControlsCollection.Length);
			}

			// Disabled only for exactly one page; zero pages leaves it enabled.
			this.nextButton.Enabled = this._numberOfPages == 1 ? false : true;
			
			// With zero pages this also resets the page to 1.
			if (this._selectedPage > this._numberOfPages || this._selectedPage < 1)
				this._selectedPage = 1;
			
			this.selectedPageUpDown.Maximum = this._numberOfPages > 1 ? this._numberOfPages : 1;
			// NumericUpDown rejects a Value outside Minimum..Maximum, so the value is checked
			// against both first.
			this.selectedPageUpDown.Value = this._selectedPage >= this.selectedPageUpDown.Minimum && this._selectedPage <= this.selectedPageUpDown.Maximum ? this._selectedPage : 1;
			this.labelNumberOfPages.Text = "из " + this._numberOfPages.ToString();

			this.ControlsCollection = new Control[Math.Min(this._numberOfPages + 2, 14)];
			this.current_point = new Point(220, 5);
			
			if(this.ControlsCollection.Length > 2)
			{
				//Добавляем первый линк
				this.ControlsCollection[0] = AddLinkLabel(1, "1");
				if (this._selectedPage == 1)
					this.ControlsCollection[0].Enabled = false;

				int current_value = 1;
				// Picks the first page of the middle window. Pages below 12 start at 2, pages
				// within 11 of the end start at N-10, and others start 5 before the selection. For
				// N = 30 and page 15 the start is 10, giving 1 … 10–19 … 30.
				if (this._selectedPage < 12)
					current_value = 2;
				else if (this._selectedPage > this._numberOfPages - 11)
					current_value = this._numberOfPages - 10;
				else
					current_value = this._selectedPage - 5;

				if (current_value != 2)
					this.ControlsCollection[this.ControlsCollection.Length - 2] = AddLabel();

				// Adds min(N-2, 10) middle links; for N = 5 that is 2, 3, 4, with no ellipsis.
				for (int i = 1; i < Math.Min(this._numberOfPages - 1, 11); i++)
				{
					this.ControlsCollection[i] = AddLinkLabel(current_value, current_value.ToString());
					if (this._selectedPage == current_value)
						this.ControlsCollection[i].Enabled = false;
					current_value++;
				}

				if (current_value != this._numberOfPages && this._numberOfPages > 1)
					this.ControlsCollection[this.ControlsCollection.Length - 1] = AddLabel();

				if (this._numberOfPages > 1)
				{
					// The last page is created last, so it appears rightmost, after any trailing
					// ellipsis.
					this.ControlsCollection[Math.Min(this._numberOfPages - 1, 11)] = AddLinkLabel(this._numberOfPages, this._numberOfPages.ToString());
					if (this._selectedPage == this._numberOfPages)
						this.ControlsCollection[Math.Min(this._numberOfPages - 1, 11)].Enabled = false;
				}
			}

			if (this._numberOfPages != this._previousNumberOfPages)
			{
				this._previousNumberOfPages = this._numberOfPages;
			}

			this.linkLabelsPanel.Refresh();
		}

		private LinkLabel AddLinkLabel(int number, string text)
		{
			LinkLabel linkLabel = new LinkLabel();
			linkLabel.Location = new Point(this.current_point.X, this.current_point.Y);
			linkLabel.Size = new Size(35, 15);
			linkLabel.TextAlign = ContentAlignment.MiddleCenter;
			linkLabel.Font = new Font(linkLabel.Font, FontStyle.Bold);
			linkLabel.Text = text;
			linkLabel.Tag = number;
			linkLabel.LinkClicked += linkLabel_LinkClicked;
			this.linkLabelsPanel.Controls.Add(linkLabel);
			this.current_point.X += linkLabel.Size.Width;
			return linkLabel;
		}

		private Label AddLabel()
		{
			Label label = new Label();
			label.Location = new Point(this.current_point.X, this.current_point.Y);
			label.Size = new Size(25, 15);
			label.TextAlign = ContentAlignment.MiddleCenter;
			label.Text = " ... ";
			this.linkLabelsPanel.Controls.Add(label);
			this.current_point.X += label.Size.Width;
			return label;
		}

		private NumericUpDown AddNumericUpDown()
		{
			this.current_point.X = this.current_point.X + 20;
			NumericUpDown numericUpDown = new NumericUpDown();
			numericUpDown.Location = new Point(this.current_point.X, this.current_point.Y);
			numericUpDown.Size = new Size(75, 20);
			numericUpDown.Minimum = 1;
			numericUpDown.Maximum = this._numberOfPages > 1 ? this._numberOfPages : 1;
			numericUpDown.Increment = 1;
			// The same range check as the designer's box, since Value must lie within
			// Minimum..Maximum.
			numericUpDown.Value = (decimal)this._selectedPage >= numericUpDown.Minimum && (decimal)this._selectedPage <= numericUpDown.Maximum ? this._selectedPage : 1;
			this.linkLabelsPanel.Controls.Add(numericUpDown);
			this.current_point.X += numericUpDown.Size.Width;
			return numericUpDown;
		}

		private Button AddButton()
		{
			Button button = new Button();
			button.Location = new Point(this.current_point.X, this.current_point.Y);
			button.Size = new Size(75, 20);
			button.Text = "Перейти";
			button.Click += button_Click;
			this.linkLabelsPanel.Controls.Add(button);
			this.current_point.X += button.Size.Width + 20;
			return button;
		}

		private void linkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// Tag holds the page number that AddLinkLabel boxed.
			_selectedPage = (int)((LinkLabel)sender).Tag;
			if(LinkClicked != null)
				this.LinkClicked(this, EventArgs.Empty);
		}

		private void button_Click(object sender, EventArgs e)
		{
			// The ">" button is wired here, so it jumps to the number in the box.
			this._selectedPage = (int)selectedPageUpDown.Value;
			if (LinkClicked != null)
				this.LinkClicked(this, EventArgs.Empty);
		}

		private void selectedPageUpDown_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyData == Keys.Return)
			{
				this._selectedPage = (int)selectedPageUpDown.Value;
				if (LinkClicked != null)
					this.LinkClicked(this, EventArgs.Empty);
			}
		}
	}
}
