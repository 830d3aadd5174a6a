/*
 * Shows certificate data from three string dictionaries (main, subject, issuer) as read-only
 * two-column lists of field and value. SetDataSource stores the dictionaries and rebuilds the
 * lists at once only if the form is visible; otherwise the Load handler builds them. Two
 * checkboxes are tied to the DisplayAllFields and DisplayOriginalFieldName properties, and every
 * change rebuilds the lists. When those flags are off, only keys in the field list are shown, and
 * keys with a known display name show that name. The parameterless constructor shows every field
 * under its raw name, while the two-argument constructor starts with both flags off.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Velvotra.Controls
{
	public class CertificateDetailsForm : Form
	{
		/// <summary>
		/// These back the two public properties, and RefreshForm reads them to choose which rows
		/// appear and how names are shown.
		/// </summary>
		private bool		_displayOriginalFieldName	;
		private bool		_displayAllFields			;
		/// <summary>
		/// Display names keyed by field, used only when original names are off, and the keys shown
		/// when not all fields are shown.
		/// </summary>
		private StringDictionary	_fieldsNames		;
		private StringCollection	_fieldsList			;

		/// <summary>
		/// Sources for the three lists. Each stays null until SetDataSource, and a null source
		/// leaves its list untouched.
		/// </summary>
		private StringDictionary	_main				;
		private StringDictionary	_subject			;
		private StringDictionary	_issuer				;
		
		private GlacialList mainInfoGlacialList;
		private GlacialList subjectGlacialList;
		private GlacialList issuerGlacialList;
		private CheckBox displayOriginalFieldNameCheckBox;
		private CheckBox displayAllFieldsCheckBox;
		private Panel bottomPanel;
		private Button closeButton;
		private Label subjectTitleLabel;
		private Label mainTitleLabel;
		private Label issuerTitleLabel;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private Container components = null;

		public CertificateDetailsForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			mainInfoGlacialList.Columns.Add( new GLColumn( "fieldNameColumn", "Поле", 150, ContentAlignment.MiddleLeft ) );
			mainInfoGlacialList.Columns.Add( new GLColumn( "valueNameColumn", "Значение", 350, ContentAlignment.MiddleLeft ) );
			mainInfoGlacialList.Columns[0].ActivatedEmbeddedType = GLActivatedEmbeddedTypes.TextBox;
			mainInfoGlacialList.Columns[1].ActivatedEmbeddedType = GLActivatedEmbeddedTypes.TextBox;
			mainInfoGlacialList.ReadOnly = true;

			subjectGlacialList.Columns.Add( new GLColumn( "fieldNameColumn", "Поле", 150, ContentAlignment.MiddleLeft ) );
			subjectGlacialList.Columns.Add( new GLColumn( "valueNameColumn", "Значение", 350, ContentAlignment.MiddleLeft ) );
			subjectGlacialList.Columns[0].ActivatedEmbeddedType = GLActivatedEmbeddedTypes.TextBox;
			subjectGlacialList.Columns[1].ActivatedEmbeddedType = GLActivatedEmbeddedTypes.TextBox;
			subjectGlacialList.ReadOnly = true;

			issuerGlacialList.Columns.Add( new GLColumn( "fieldNameColumn", "Поле", 150, ContentAlignment.MiddleLeft ) );
			issuerGlacialList.Columns.Add( new GLColumn( "valueNameColumn", "Значение", 350, ContentAlignment.MiddleLeft ) );
			issuerGlacialList.Columns[0].ActivatedEmbeddedType = GLActivatedEmbeddedTypes.TextBox;
			issuerGlacialList.Columns[1].ActivatedEmbeddedType = GLActivatedEmbeddedTypes.TextBox;
			issuerGlacialList.ReadOnly = true;

			// Each assignment sets a checkbox, whose handler calls RefreshForm. With no source set
			// yet, that only repaints the lists, and RefreshForm reads the collections below only
			// when a source is non-null.
			DisplayAllFields			= true;
			DisplayOriginalFieldName	= true;

			_fieldsNames	= new StringDictionary()	;
			_fieldsList		= new StringCollection()	;
		}
		
		/// <summary>
		/// this() runs first, so the flags start true with empty collections before these lines
		/// replace them. The caller's collections are kept by reference.
		/// </summary>
		public CertificateDetailsForm( StringDictionary fieldsNames, StringCollection fieldsList ) : this()
		{
			_fieldsNames	= fieldsNames	;
			_fieldsList		= fieldsList	;

			// Turning the flags off unchecks both boxes, so the form opens with only listed fields
			// under their display names.
			DisplayAllFields			= false	;
			DisplayOriginalFieldName	= false	;
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Designer generated code

		public bool DisplayOriginalFieldName
		{
			get 
			{ 
				return _displayOriginalFieldName;
			}
			set 
			{
				_displayOriginalFieldName = value;
				// The comparison skips a redundant set. When the change comes from the checkbox
				// handler the values already match, so CheckedChanged is not raised again.
				if( displayOriginalFieldNameCheckBox.Checked != _displayOriginalFieldName)
					displayOriginalFieldNameCheckBox.Checked = _displayOriginalFieldName;
			}
		}

		public bool DisplayAllFields 
		{
			get 
			{ 
				return _displayAllFields;
			}
			set 
			{ 
				_displayAllFields = value;
				// Same guard as in DisplayOriginalFieldName, so the handler does not re-enter.
				if( displayAllFieldsCheckBox.Checked != _displayAllFields)
					displayAllFieldsCheckBox.Checked = _displayAllFields;
			}
		}

		public void SetDataSource( StringDictionary main, StringDictionary subject, StringDictionary issuer )
		{
			_main		= main		;
			_subject	= subject	;
			_issuer		= issuer	;

			// A hidden form is filled later by the Load handler, so data can be set before the
			// form is shown.
			if( Visible )
				RefreshForm();
		}

		/// <summary>
		/// Rebuilds from scratch each list whose source is set, filtering and naming rows by the
		/// two flags, then resumes layout and repaints all three lists.
		/// </summary>
		private void RefreshForm()
		{
			SuspendLayout();

			if( _main != null )
			{
				mainInfoGlacialList.Items.Clear();
				foreach( string key in _main.Keys )
				{
					// StringDictionary hands back its keys in lower case, so entries in the field
					// list must be lower case to match.
					if( _displayAllFields || _fieldsList.Contains( key ) )
					{
						GLItem item = new GLItem();
						// A key with no display name falls back to the upper-cased raw key, so a
						// key cn shows as CN.
						if( !_displayOriginalFieldName && _fieldsNames.ContainsKey( key ) )
							item.SubItems[0].Text = _fieldsNames[ key ];
						else
							item.SubItems[0].Text = key.ToUpper();
						item.SubItems[1].Text = _main[ key ];
						mainInfoGlacialList.Items.Add( item );
					}
				}
				// An empty list is hidden so the docked controls below move up. A visible list is
				// sized to its rows, so 4 rows give 4*18+22 plus twice BorderPadding with the
				// designer heights.
				mainInfoGlacialList.Visible = mainInfoGlacialList.Items.Count > 0 ;
				if( mainInfoGlacialList.Visible )
					mainInfoGlacialList.Size = new Size( mainInfoGlacialList.Size.Width,
						mainInfoGlacialList.Items.Count * mainInfoGlacialList.ItemHeight 
						+ mainInfoGlacialList.HeaderHeight
						+ mainInfoGlacialList.BorderPadding * 2);
			}

			if( _subject != null )
			{
				subjectGlacialList.Items.Clear();
				foreach( string key in _subject.Keys )
				{
					if( _displayAllFields || _fieldsList.Contains( key ) )
					{
						GLItem item = new GLItem();
						if( !_displayOriginalFieldName && _fieldsNames.ContainsKey( key ) )
							item.SubItems[0].Text = _fieldsNames[ key ];
						else
							item.SubItems[0].Text = key.ToUpper();
						item.SubItems[1].Text = _subject[ key ];
						subjectGlacialList.Items.Add( item );
					}
				}
				subjectGlacialList.Visible = subjectGlacialList.Items.Count > 0;
				if( subjectGlacialList.Visible )
					subjectGlacialList.Size = new Size( subjectGlacialList.Size.Width,  
						subjectGlacialList.Items.Count * subjectGlacialList.ItemHeight 
						+ subjectGlacialList.HeaderHeight
						+ subjectGlacialList.BorderPadding * 2);
			}

			if( _issuer != null )
			{
				issuerGlacialList.Items.Clear();
				foreach( string key in _issuer.Keys )
				{
					if( _displayAllFields || _fieldsList.Contains( key ) )
					{
						GLItem item = new GLItem();
						if( !_displayOriginalFieldName && _fieldsNames.ContainsKey( key ) )
							item.SubItems[0].Text = _fieldsNames[ key ];
						else
							item.SubItems[0].Text = key.ToUpper();
						item.SubItems[1].Text = _issuer[ key ];
						issuerGlacialList.Items.Add( item );
					}
				}
				// The issuer list docks Fill, so it takes the remaining height and is not resized
				// here.
				issuerGlacialList.Visible = issuerGlacialList.Items.Count > 0;
			}

			// The lists are repainted after layout resumes, so they draw at their new sizes.
			ResumeLayout(true);
			mainInfoGlacialList.Refresh()	;
			subjectGlacialList.Refresh()	;
			issuerGlacialList.Refresh()		;
		}


		/// <summary>
		/// Copies the box state into the property and rebuilds. This also runs when a constructor
		/// changes the property.
		/// </summary>
		private void displayOriginalFieldNameCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			DisplayOriginalFieldName = displayOriginalFieldNameCheckBox.Checked;
			RefreshForm();
		}

		private void displayAllFieldsCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			DisplayAllFields = displayAllFieldsCheckBox.Checked;
			RefreshForm();
		}

		private void CertificateInfoForm_Load(object sender, EventArgs e)
		{
			RefreshForm();
		}

		private void closeButton_Click(object sender, EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Stretches the value column to fill each list: width minus the 150-pixel name column
		/// minus both borders, so 527 pixels wide leaves 377 less twice BorderPadding.
		/// </summary>
		private void CertificateInfoForm_SizeChanged(object sender, EventArgs e)
		{
			mainInfoGlacialList.Columns[1].Width = mainInfoGlacialList.Size.Width
				- mainInfoGlacialList.Columns[0].Width
				- mainInfoGlacialList.BorderPadding * 2;
			subjectGlacialList.Columns[1].Width = subjectGlacialList.Size.Width
				- subjectGlacialList.Columns[0].Width
				- subjectGlacialList.BorderPadding * 2;
			issuerGlacialList.Columns[1].Width = issuerGlacialList.Size.Width
				- issuerGlacialList.Columns[0].Width
				- issuerGlacialList.BorderPadding * 2;
		}

		/// <summary>
		/// Controls are added in reverse order because docking places the last-added control first:
		/// title and main list on top, then the subject title and list, the bottom panel, the
		/// issuer title, and finally the issuer list filling the rest. The close button is also
		/// CancelButton, so Escape closes the form.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CertificateDetailsForm));
			this.mainInfoGlacialList = new Velvotra.Controls.GlacialList();
			this.displayAllFieldsCheckBox = new System.Windows.Forms.CheckBox();
			this.subjectGlacialList = new Velvotra.Controls.GlacialList();
			this.issuerGlacialList = new Velvotra.Controls.GlacialList();
			this.displayOriginalFieldNameCheckBox = new System.Windows.Forms.CheckBox();
			this.bottomPanel = new System.Windows.Forms.Panel();
			this.closeButton = new System.Windows.Forms.Button();
			this.mainTitleLabel = new Label();
			this.subjectTitleLabel = new Label();
			this.issuerTitleLabel = new Label();
			this.bottomPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// mainInfoGlacialList
			// 
			this.mainInfoGlacialList.AllowColumnResize = false;
			this.mainInfoGlacialList.AlternateBackground = System.Drawing.Color.DarkGreen;
			this.mainInfoGlacialList.AutoHeight = false;
			this.mainInfoGlacialList.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.mainInfoGlacialList.Dock = System.Windows.Forms.DockStyle.Top;
			this.mainInfoGlacialList.FullRowSelect = false;
			this.mainInfoGlacialList.GridColor = System.Drawing.Color.LightGray;
			this.mainInfoGlacialList.GridLines = Velvotra.Controls.GLGridLines.gridBoth;
			this.mainInfoGlacialList.GridLineStyle = Velvotra.Controls.GLGridLineStyles.gridSolid;
			this.mainInfoGlacialList.GridTypes = Velvotra.Controls.GLGridTypes.gridOnExists;
			this.mainInfoGlacialList.HeaderHeight = 22;
			this.mainInfoGlacialList.HotTrackingColor = System.Drawing.Color.LightGray;
			this.mainInfoGlacialList.HoverTime = 1;
			this.mainInfoGlacialList.ImageList = null;
			this.mainInfoGlacialList.ItemHeight = 18;
			this.mainInfoGlacialList.Location = new System.Drawing.Point( 0, 23 );
			this.mainInfoGlacialList.Name = "mainInfoGlacialList";
			this.mainInfoGlacialList.SelectedTextColor = System.Drawing.Color.White;
			this.mainInfoGlacialList.SelectionColor = System.Drawing.Color.DarkBlue;
			this.mainInfoGlacialList.Size = new System.Drawing.Size( 527, 120 );
			this.mainInfoGlacialList.SuperFlatHeaderColor = System.Drawing.Color.White;
			this.mainInfoGlacialList.TabIndex = 0;
			this.mainInfoGlacialList.Text = "glacialList1";
			// 
			// displayAllFieldsCheckBox
			// 
			this.displayAllFieldsCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles) ( (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) ) );
			this.displayAllFieldsCheckBox.Location = new System.Drawing.Point( 8, 8 );
			this.displayAllFieldsCheckBox.Name = "displayAllFieldsCheckBox";
			this.displayAllFieldsCheckBox.Size = new System.Drawing.Size( 264, 16 );
			this.displayAllFieldsCheckBox.TabIndex = 1;
			this.displayAllFieldsCheckBox.Text = "Отображать все поля";
			this.displayAllFieldsCheckBox.CheckedChanged += new System.EventHandler( this.displayAllFieldsCheckBox_CheckedChanged );
			// 
			// subjectGlacialList
			// 
			this.subjectGlacialList.AllowColumnResize = false;
			this.subjectGlacialList.AlternateBackground = System.Drawing.Color.DarkGreen;
			this.subjectGlacialList.AutoHeight = false;
			this.subjectGlacialList.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.subjectGlacialList.Dock = System.Windows.Forms.DockStyle.Top;
			this.subjectGlacialList.FullRowSelect = false;
			this.subjectGlacialList.GridColor = System.Drawing.Color.LightGray;
			this.subjectGlacialList.GridLines = Velvotra.Controls.GLGridLines.gridBoth;
			this.subjectGlacialList.GridLineStyle = Velvotra.Controls.GLGridLineStyles.gridSolid;
			this.subjectGlacialList.GridTypes = Velvotra.Controls.GLGridTypes.gridOnExists;
			this.subjectGlacialList.HeaderHeight = 22;
			this.subjectGlacialList.HotTrackingColor = System.Drawing.Color.LightGray;
			this.subjectGlacialList.HoverTime = 1;
			this.subjectGlacialList.ImageList = null;
			this.subjectGlacialList.ItemHeight = 18;
			this.subjectGlacialList.Location = new System.Drawing.Point( 0, 166 );
			this.subjectGlacialList.Name = "subjectGlacialList";
			this.subjectGlacialList.SelectedTextColor = System.Drawing.Color.White;
			this.subjectGlacialList.SelectionColor = System.Drawing.Color.DarkBlue;
			this.subjectGlacialList.Size = new System.Drawing.Size( 527, 152 );
			this.subjectGlacialList.SuperFlatHeaderColor = System.Drawing.Color.White;
			this.subjectGlacialList.TabIndex = 2;
			this.subjectGlacialList.Text = "glacialList1";
			// 
			// issuerGlacialList
			// 
			this.issuerGlacialList.AllowColumnResize = false;
			this.issuerGlacialList.AlternateBackground = System.Drawing.Color.DarkGreen;
			this.issuerGlacialList.AutoHeight = false;
			this.issuerGlacialList.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.issuerGlacialList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.issuerGlacialList.Font = new System.Drawing.Font( "Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)( 204 ) ) );
			this.issuerGlacialList.FullRowSelect = false;
			this.issuerGlacialList.GridColor = System.Drawing.Color.LightGray;
			this.issuerGlacialList.GridLines = Velvotra.Controls.GLGridLines.gridBoth;
			this.issuerGlacialList.GridLineStyle = Velvotra.Controls.GLGridLineStyles.gridSolid;
			this.issuerGlacialList.GridTypes = Velvotra.Controls.GLGridTypes.gridOnExists;
			this.issuerGlacialList.HeaderHeight = 22;
			this.issuerGlacialList.HotTrackingColor = System.Drawing.Color.LightGray;
			this.issuerGlacialList.HoverTime = 1;
			this.issuerGlacialList.ImageList = null;
			this.issuerGlacialList.ItemHeight = 18;
			this.issuerGlacialList.Location = new System.Drawing.Point( 0, 341 );
			this.issuerGlacialList.Name = "issuerGlacialList";
			this.issuerGlacialList.SelectedTextColor = System.Drawing.Color.White;
			this.issuerGlacialList.SelectionColor = System.Drawing.Color.DarkBlue;
			this.issuerGlacialList.Size = new System.Drawing.Size( 527, 87 );
			this.issuerGlacialList.SuperFlatHeaderColor = System.Drawing.Color.White;
			this.issuerGlacialList.TabIndex = 3;
			this.issuerGlacialList.Text = "glacialList1";
			// 
			// displayOriginalFieldNameCheckBox
			// 
			this.displayOriginalFieldNameCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles) ( (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) ) );
			this.displayOriginalFieldNameCheckBox.Location = new System.Drawing.Point( 8, 24 );
			this.displayOriginalFieldNameCheckBox.Name = "displayOriginalFieldNameCheckBox";
			this.displayOriginalFieldNameCheckBox.Size = new System.Drawing.Size( 272, 24 );
			this.displayOriginalFieldNameCheckBox.TabIndex = 4;
			this.displayOriginalFieldNameCheckBox.Text = "Отображать оригинальные названия полей";
			this.displayOriginalFieldNameCheckBox.CheckedChanged += new System.EventHandler( this.displayOriginalFieldNameCheckBox_CheckedChanged );
			// 
			// bottomPanel
			// 
			this.bottomPanel.Controls.Add( this.closeButton );
			this.bottomPanel.Controls.Add( this.displayOriginalFieldNameCheckBox );
			this.bottomPanel.Controls.Add( this.displayAllFieldsCheckBox );
			this.bottomPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.bottomPanel.Location = new System.Drawing.Point( 0, 428 );
			this.bottomPanel.Name = "bottomPanel";
			this.bottomPanel.Size = new System.Drawing.Size( 527, 48 );
			this.bottomPanel.TabIndex = 5;
			// 
			// closeButton
			// 
			this.closeButton.Anchor = ((System.Windows.Forms.AnchorStyles) ( (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right) ) );
			this.closeButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.closeButton.Location = new System.Drawing.Point( 427, 13 );
			this.closeButton.Name = "closeButton";
			this.closeButton.Size = new System.Drawing.Size( 88, 23 );
			this.closeButton.TabIndex = 0;
			this.closeButton.Text = "Закрыть";
			this.closeButton.Click += new System.EventHandler( this.closeButton_Click );
			// 
			// mainTitleLabel
			// 
			this.mainTitleLabel.Dock = System.Windows.Forms.DockStyle.Top;
			this.mainTitleLabel.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ( (byte)( 204 ) ));
			this.mainTitleLabel.ForeColor = System.Drawing.SystemColors.ControlText;
			this.mainTitleLabel.Location = new System.Drawing.Point(0, 0);
			this.mainTitleLabel.Name = "mainTitleLabel";
			this.mainTitleLabel.Size = new System.Drawing.Size(527, 23);
			this.mainTitleLabel.TabIndex = 7;
			this.mainTitleLabel.Text = "Основные свойства:";
			this.mainTitleLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// subjectTitleLabel
			// 
			this.subjectTitleLabel.BackColor = System.Drawing.SystemColors.Control;
			this.subjectTitleLabel.Dock = System.Windows.Forms.DockStyle.Top;
			this.subjectTitleLabel.Font = new System.Drawing.Font( "Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte) ( 204 ) ) );
			this.subjectTitleLabel.ForeColor = System.Drawing.SystemColors.ControlText;
			this.subjectTitleLabel.Location = new System.Drawing.Point( 0, 143 );
			this.subjectTitleLabel.Name = "subjectTitleLabel";
			this.subjectTitleLabel.Size = new System.Drawing.Size( 527, 23 );
			this.subjectTitleLabel.TabIndex = 7;
			this.subjectTitleLabel.Text = "Субъект:";
			this.subjectTitleLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// issuerTitleLabel
			// 
			this.issuerTitleLabel.Dock = System.Windows.Forms.DockStyle.Top;
			this.issuerTitleLabel.Font = new System.Drawing.Font( "Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ( (byte)( 204 ) ) );
			this.issuerTitleLabel.ForeColor = System.Drawing.SystemColors.ControlText;
			this.issuerTitleLabel.Location = new System.Drawing.Point( 0, 318 );
			this.issuerTitleLabel.Name = "issuerTitleLabel";
			this.issuerTitleLabel.Size = new System.Drawing.Size( 527, 23 );
			this.issuerTitleLabel.TabIndex = 8;
			this.issuerTitleLabel.Text = "Поставщик:";
			this.issuerTitleLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// CertificateDetailsForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size( 5, 13 );
			this.CancelButton = this.closeButton;
			this.ClientSize = new System.Drawing.Size( 527, 476 );
			this.Controls.Add( this.issuerGlacialList );
			this.Controls.Add( this.issuerTitleLabel );
			this.Controls.Add( this.bottomPanel );
			this.Controls.Add( this.subjectGlacialList );
			this.Controls.Add( this.subjectTitleLabel );
			this.Controls.Add( this.mainInfoGlacialList );
			this.Controls.Add( this.mainTitleLabel );
			this.Icon = ( (System.Drawing.Icon)( resources.GetObject( "$this.Icon" ) ) );
			this.Name = "CertificateDetailsForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Информация о сертификате";
			this.Load += new System.EventHandler( this.CertificateInfoForm_Load );
			this.SizeChanged += new System.EventHandler( this.CertificateInfoForm_SizeChanged );
			this.bottomPanel.ResumeLayout( false );
			this.ResumeLayout( false );

		}

		#endregion
	}
}
