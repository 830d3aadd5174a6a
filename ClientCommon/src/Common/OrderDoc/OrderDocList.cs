/*
 * Shows the attached documents of one order in a list and lets the user add, delete, view,
 * download, lock, sign, mark as current and attach a generated change protocol. All data comes
 * from the OrderDocumentsManager passed in. RefreshDocumentsList rebuilds the rows from its
 * non-deleted documents, and each row's Tag holds the OrderDocument that the toolbar handlers act
 * on. Changes reach the server through SaveData, which first uploads pending files in parts
 * through InvokeFileSending and then saves every changed document in one call before reloading the
 * manager and the list. Downloads run on background threads that reach the form through Invoke,
 * and the selection handler turns buttons on by selection count, view mode and local permissions.
 */
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Collections.Generic;
using DevExpress.Xpf.Core;
using Velvotra.Client.Common.WPF;
using Velvotra.Common.WPF.Customer;
using Velvotra.Common.WPF.OrderDoc;
using Velvotra.Common.WPF.Tools;
using Velvotra.Controls;
using Velvotra.Cryptography.Providers;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Orders;
using Velvotra.Security;
using Velvotra.Transport.Client;

namespace Velvotra.Common.OrderDoc
{
	/// <summary>
	/// The form is bound to one OrderDocumentsManager for its whole life. Apart from the ListView
	/// rows and their Tags it keeps no copy of the document data, so every action reads the current
	/// OrderDocument from the selected row.
	/// </summary>
	public class OrderDocList : Form
	{
		private ToolStrip mainToolStrip;
		private ToolStripButton addToolStripButton;
		private ToolStripButton delToolStripButton;
        private ConcurrentQueue<OrderDocument> _queue;
        /// <summary>
        /// Guards the check-and-save step in DownloadSelectedDocument, so several background
        /// downloads started together do not each save the same changed document.
        /// </summary>
        private Object _lock;
        /// <summary>
        /// Read only by the selection handler, where a true value keeps the delete button off for
        /// the selected document.
        /// </summary>
        private Boolean _filesSending;

        #region IsViewMode
        bool _isViewMode = false;
        /// <summary>
        /// OnDeleteDocument and the selection handler also read this flag and keep edit actions off
        /// while it is true. Only viewing stays enabled for a single selected row.
        /// </summary>
        public bool IsViewMode
        {
            set
            {
                _isViewMode = value;
                // Entering view mode disables every toolbar item. Leaving it does not re-enable
                // them; the selection handler turns buttons back on one by one.
                if (_isViewMode)
                {
                    foreach (var item in mainToolStrip.Items)
                    {
                        (item as ToolStripItem).Enabled = false;
                    }
                }
            }
            get
            {
                return _isViewMode;
            }
        }
        #endregion

        /// <summary>
        /// Supplies the document collection, order id, order status, CompType and ReadOnly flag.
        /// Every refresh, add, delete and save goes through this instance.
        /// </summary>
        OrderDocumentsManager _documentsManager;
		private ColumnHeader documentNameCoulmn;
		private ListView documentsList;
		private ToolStripButton saveAsButton;
		private SaveFileDialog saveDocumentDialog;
		private ToolStripSeparator toolStripSeparator1;
		private ColumnHeader numberColumn;
		private StatusStrip statusStrip;
		private ToolStripStatusLabel hintStatusStripLabel;
		private ToolStripSeparator toolStripSeparator2;
        private ToolStripButton lockDocumentButton;
		private System.ComponentModel.IContainer components;
		private ImageList documentStatusImageList;
        private ColumnHeader documentType;
        private ColumnHeader addDate;
        private ToolStripButton saveAllbutton;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripButton tsb_ViewDocSigns;
        private ToolStripButton tsb_SignDocument;
        private ToolStripButton tsb_DetachSignature;
        private ToolStripButton tsb_AddFromMail;
        private ColumnHeader actualColumn;
        private ToolStripButton setActualButton;
        private ToolStripButton tsbFormedChangesProtokol;
        private ToolStripButton tsb_History;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripButton viewButton;
        private ToolStripButton saveSelectedButton;
        private ColumnHeader documentCreator;
        private ColumnHeader documentSigned;
        private ColumnHeader fileSizeColumn;
        private ToolStripSeparator toolStripSeparator5;
        private ToolStripSeparator toolStripSeparator6;
        private ToolStripButton spreadToIncludedOrdersButton;
        private ColumnHeader FromMaster;

        /// <summary>
        /// A single comparer is reused for the default date sort and for every column click. Only
        /// its ColumnIndex changes between sorts.
        /// </summary>
        private ListViewItemComparer _itemComparer = new ListViewItemComparer();

		/// <summary>
		/// Order matters here. The layout is built first, then column and button visibility come
		/// from parameters and permissions, then the list is filled and the first row selected, and
		/// sorting is set up last.
		/// </summary>
		public OrderDocList(OrderDocumentsManager documentsManager)
		{
            _documentsManager = documentsManager;
			// Must run before any control field is touched, because the lines below read
			// FromMaster, the toolbar buttons and documentsList.
			InitializeComponent();
            // The "from master" column is collapsed to zero width when UseCreateOrderMaster is
            // off. AdjustColumnsWidths then gives that space to the name column.
            FromMaster.Width = Parameters.Instance["UseCreateOrderMaster"]
                                   ? FromMaster.Width
                                   : 0;
		    
            // Visibility of these two buttons comes from static manager flags, so it is the same
            // for every document and is set once per form.
            lockDocumentButton.Visible = OrderDocumentsManager.CanLockDocuments;
            tsb_AddFromMail.Visible = OrderDocumentsManager.CanTransgerSignedDocFromMail;
			
			// Column widths and the first refresh run before _lock, _queue and the sorter are
			// assigned below, so nothing in the refresh path may depend on them.
			AdjustColumnsWidths();
			RefreshDocumentsList();
			// The form opens with the first row selected, so SelectedItems[0] is there for any
			// toolbar handler the user clicks first.
			if (documentsList.Items.Count > 0)
                documentsList.Items[0].Selected = true;

		    Config.VelvotraHelpProvider.AddHelpProvider(this, "OrderDocList");
			ReadOnlyCheck();

            _lock = new Object();
            _queue = new ConcurrentQueue<OrderDocument>();
            // Runs after the first fill so there are rows to sort. It also needs _itemComparer,
            // which is assigned at field initialization.
            SetDefaultSort();
            // The spread handler checks this same permission again before calling the server.
            spreadToIncludedOrdersButton.Visible = PermissionSet.LocalPermissions["OrderDoc", "CanSpreadDocumentToIncludedOrders"];
            documentsList.Refresh();
		}

        private void SetDefaultSort()
        {
            // Sorting by attachment date on open applies only when IsValdarixRepublic is set.
            // Otherwise the list keeps the manager's order.
            if (!SystemUUID.IsValdarixRepublic) return;
            // The comparer is attached only on the first sort, and later sorts reuse the one
            // already set.
            if (documentsList.ListViewItemSorter == null) documentsList.ListViewItemSorter = _itemComparer;
            // ColumnIndex is set before Sort so the sort uses the attachment date column's
            // position, here 4.
            _itemComparer.ColumnIndex = addDate.Index;
            documentsList.Sort();
            RenumerateItems();
        }

        /// <summary>
        /// Returns true when changes are blocked: the manager is read-only and the user lacks the
        /// IgnoreOrderDocumentsCanChangeDocuments override.
        /// </summary>
        private Boolean ReadOnlyCheck()
        {
            // Worked cases: ReadOnly false gives false, so changes are allowed. ReadOnly true with
            // the override also gives false. ReadOnly true without the override gives true, so
            // changes are blocked.
            return !(_documentsManager.ReadOnly == false || PermissionSet.LocalPermissions["OrderDoc", "IgnoreOrderDocumentsCanChangeDocuments"]);
        }

		/// <summary>
		/// The column order in AddRange fixes the subitem indexes that AddDocumentToList writes:
		/// name 0, № 1, size 2, type 3, date 4, current 5, creator 6, signer 7, from master 8. The
		/// toolbar buttons that act on one document start disabled until a row is selected.
		/// </summary>
		private void InitializeComponent()
		{
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OrderDocList));
            this.mainToolStrip = new System.Windows.Forms.ToolStrip();
            this.addToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.tsb_AddFromMail = new System.Windows.Forms.ToolStripButton();
            this.delToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.viewButton = new System.Windows.Forms.ToolStripButton();
            this.saveAsButton = new System.Windows.Forms.ToolStripButton();
            this.saveSelectedButton = new System.Windows.Forms.ToolStripButton();
            this.saveAllbutton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.lockDocumentButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.tsb_History = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.tsb_ViewDocSigns = new System.Windows.Forms.ToolStripButton();
            this.tsb_SignDocument = new System.Windows.Forms.ToolStripButton();
            this.tsb_DetachSignature = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.setActualButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.spreadToIncludedOrdersButton = new System.Windows.Forms.ToolStripButton();
            this.tsbFormedChangesProtokol = new System.Windows.Forms.ToolStripButton();
            this.documentNameCoulmn = new System.Windows.Forms.ColumnHeader();
            this.documentsList = new System.Windows.Forms.ListView();
            this.numberColumn = new System.Windows.Forms.ColumnHeader();
            this.fileSizeColumn = new System.Windows.Forms.ColumnHeader();
            this.documentType = new System.Windows.Forms.ColumnHeader();
            this.addDate = new System.Windows.Forms.ColumnHeader();
            this.actualColumn = new System.Windows.Forms.ColumnHeader();
            this.documentCreator = new System.Windows.Forms.ColumnHeader();
            this.documentSigned = new System.Windows.Forms.ColumnHeader();
            this.FromMaster = new System.Windows.Forms.ColumnHeader();
            this.documentStatusImageList = new System.Windows.Forms.ImageList(this.components);
            this.saveDocumentDialog = new System.Windows.Forms.SaveFileDialog();
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.hintStatusStripLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.mainToolStrip.SuspendLayout();
            this.statusStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainToolStrip
            // 
            this.mainToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.mainToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addToolStripButton,
            this.tsb_AddFromMail,
            this.delToolStripButton,
            this.toolStripSeparator1,
            this.viewButton,
            this.saveAsButton,
            this.saveSelectedButton,
            this.saveAllbutton,
            this.toolStripSeparator2,
            this.lockDocumentButton,
            this.toolStripSeparator3,
            this.tsb_History,
            this.toolStripSeparator4,
            this.tsb_ViewDocSigns,
            this.tsb_SignDocument,
            this.tsb_DetachSignature,
            this.toolStripSeparator5,
            this.setActualButton,
            this.toolStripSeparator6,
            this.spreadToIncludedOrdersButton,
            this.tsbFormedChangesProtokol});
            this.mainToolStrip.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
            this.mainToolStrip.Location = new System.Drawing.Point(0, 0);
            this.mainToolStrip.Name = "mainToolStrip";
            this.mainToolStrip.Size = new System.Drawing.Size(1343, 45);
            this.mainToolStrip.TabIndex = 3;
            this.mainToolStrip.Text = "toolStrip1";
            // 
            // addToolStripButton
            // 
            this.addToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.addToolStripButton.Image = global::Velvotra.Common.Properties.Resources.add;
            this.addToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.addToolStripButton.Name = "addToolStripButton";
            this.addToolStripButton.Size = new System.Drawing.Size(23, 20);
            this.addToolStripButton.Text = "Добавить документ";
            this.addToolStripButton.Click += new System.EventHandler(this.addToolStripButton_Click);
            // 
            // tsb_AddFromMail
            // 
            this.tsb_AddFromMail.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsb_AddFromMail.Image = global::Velvotra.Common.Properties.Resources.Send_Button;
            this.tsb_AddFromMail.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsb_AddFromMail.Name = "tsb_AddFromMail";
            this.tsb_AddFromMail.Size = new System.Drawing.Size(23, 20);
            this.tsb_AddFromMail.Text = "Импортировать документ из почты";
            this.tsb_AddFromMail.Click += new System.EventHandler(this.tsb_AddFromMail_Click);
            // 
            // delToolStripButton
            // 
            this.delToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.delToolStripButton.Enabled = false;
            this.delToolStripButton.Image = global::Velvotra.Common.Properties.Resources.delete;
            this.delToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.delToolStripButton.Name = "delToolStripButton";
            this.delToolStripButton.Size = new System.Drawing.Size(23, 20);
            this.delToolStripButton.Text = "Удалить документ";
            this.delToolStripButton.ToolTipText = "Удалить документ";
            this.delToolStripButton.Click += new System.EventHandler(this.delToolStripButton_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 23);
            // 
            // viewButton
            // 
            this.viewButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.viewButton.Enabled = false;
            this.viewButton.Image = global::Velvotra.Common.Properties.Resources.search_16x16;
            this.viewButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.viewButton.Name = "viewButton";
            this.viewButton.Size = new System.Drawing.Size(23, 20);
            this.viewButton.Text = "Открыть только для чтения";
            this.viewButton.Click += new System.EventHandler(this.viewButton_Click);
            // 
            // saveAsButton
            // 
            this.saveAsButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.saveAsButton.Enabled = false;
            this.saveAsButton.Image = global::Velvotra.Common.Properties.Resources.save;
            this.saveAsButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.saveAsButton.Name = "saveAsButton";
            this.saveAsButton.Size = new System.Drawing.Size(23, 20);
            this.saveAsButton.Text = "Сохранить как...";
            this.saveAsButton.Click += new System.EventHandler(this.saveButton_Click);
            // 
            // saveSelectedButton
            // 
            this.saveSelectedButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.saveSelectedButton.Enabled = false;
            this.saveSelectedButton.Image = global::Velvotra.Common.Properties.Resources.document_save_all;
            this.saveSelectedButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.saveSelectedButton.Name = "saveSelectedButton";
            this.saveSelectedButton.Size = new System.Drawing.Size(23, 20);
            this.saveSelectedButton.Text = "Сохранить все выделенные документы в папку...";
            this.saveSelectedButton.Click += new System.EventHandler(this.saveSelectedButton_Click);
            // 
            // saveAllbutton
            // 
            this.saveAllbutton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.saveAllbutton.Enabled = false;
            this.saveAllbutton.Image = global::Velvotra.Common.Properties.Resources.document_save_all;
            this.saveAllbutton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.saveAllbutton.Name = "saveAllbutton";
            this.saveAllbutton.Size = new System.Drawing.Size(23, 20);
            this.saveAllbutton.Text = "Сохранить все актуальные документы в папку...";
            this.saveAllbutton.Click += new System.EventHandler(this.saveAllbutton_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 23);
            // 
            // lockDocumentButton
            // 
            this.lockDocumentButton.CheckOnClick = true;
            this.lockDocumentButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.lockDocumentButton.Enabled = false;
            this.lockDocumentButton.Image = global::Velvotra.Common.Properties.Resources.lock_16x16;
            this.lockDocumentButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.lockDocumentButton.Name = "lockDocumentButton";
            this.lockDocumentButton.Size = new System.Drawing.Size(23, 20);
            this.lockDocumentButton.Text = "Заблокировать документ";
            this.lockDocumentButton.CheckedChanged += new System.EventHandler(this.lockDocumentButton_CheckedChanged);
            this.lockDocumentButton.Click += new System.EventHandler(this.lockDocumentButton_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 23);
            // 
            // tsb_History
            // 
            this.tsb_History.Image = global::Velvotra.Common.Properties.Resources.utilityText_16x16;
            this.tsb_History.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsb_History.Name = "tsb_History";
            this.tsb_History.Size = new System.Drawing.Size(74, 20);
            this.tsb_History.Text = "История";
            this.tsb_History.Click += new System.EventHandler(this.tsb_History_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 23);
            // 
            // tsb_ViewDocSigns
            // 
            this.tsb_ViewDocSigns.Image = global::Velvotra.Common.Properties.Resources.certificate;
            this.tsb_ViewDocSigns.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsb_ViewDocSigns.Name = "tsb_ViewDocSigns";
            this.tsb_ViewDocSigns.Size = new System.Drawing.Size(151, 20);
            this.tsb_ViewDocSigns.Text = "Просмотреть подписи";
            this.tsb_ViewDocSigns.Click += new System.EventHandler(this.tsb_ViewDocSigns_Click);
            // 
            // tsb_SignDocument
            // 
            this.tsb_SignDocument.Image = global::Velvotra.Common.Properties.Resources.sign;
            this.tsb_SignDocument.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsb_SignDocument.Name = "tsb_SignDocument";
            this.tsb_SignDocument.Size = new System.Drawing.Size(141, 20);
            this.tsb_SignDocument.Text = "Подписать документ";
            this.tsb_SignDocument.Click += new System.EventHandler(this.tsb_SignDocument_Click);
            // 
            // tsb_DetachSignature
            // 
            this.tsb_DetachSignature.Image = global::Velvotra.Common.Properties.Resources.delete;
            this.tsb_DetachSignature.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsb_DetachSignature.Name = "tsb_DetachSignature";
            this.tsb_DetachSignature.Size = new System.Drawing.Size(108, 20);
            this.tsb_DetachSignature.Text = "Снять подпись";
            this.tsb_DetachSignature.Click += new System.EventHandler(this.tsb_DetachSignature_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(6, 23);
            // 
            // setActualButton
            // 
            this.setActualButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.setActualButton.Image = ((System.Drawing.Image)(resources.GetObject("setActualButton.Image")));
            this.setActualButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.setActualButton.Name = "setActualButton";
            this.setActualButton.Size = new System.Drawing.Size(184, 19);
            this.setActualButton.Text = "Установить\\снять актуальность";
            this.setActualButton.Click += new System.EventHandler(this.setActualButton_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(6, 23);
            // 
            // spreadToIncludedOrdersButton
            // 
            this.spreadToIncludedOrdersButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.spreadToIncludedOrdersButton.Image = ((System.Drawing.Image)(resources.GetObject("spreadToIncludedOrdersButton.Image")));
            this.spreadToIncludedOrdersButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.spreadToIncludedOrdersButton.Name = "spreadToIncludedOrdersButton";
            this.spreadToIncludedOrdersButton.Size = new System.Drawing.Size(284, 19);
            this.spreadToIncludedOrdersButton.Text = "Распространить документ на включённые заявки";
            this.spreadToIncludedOrdersButton.Click += new System.EventHandler(this.spreadToIncludedOrdersButton_Click);
            // 
            // tsbFormedChangesProtokol
            // 
            this.tsbFormedChangesProtokol.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbFormedChangesProtokol.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbFormedChangesProtokol.Name = "tsbFormedChangesProtokol";
            this.tsbFormedChangesProtokol.Size = new System.Drawing.Size(269, 19);
            this.tsbFormedChangesProtokol.Text = "Сформировать протокол внесения изменений";
            this.tsbFormedChangesProtokol.Click += new System.EventHandler(this.tsbFormedChangesProtokol_Click);
            // 
            // documentNameCoulmn
            // 
            this.documentNameCoulmn.Text = "Наименование";
            this.documentNameCoulmn.Width = 400;
            // 
            // documentsList
            // 
            this.documentsList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.documentNameCoulmn,
            this.numberColumn,
            this.fileSizeColumn,
            this.documentType,
            this.addDate,
            this.actualColumn,
            this.documentCreator,
            this.documentSigned,
            this.FromMaster});
            this.documentsList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.documentsList.FullRowSelect = true;
            this.documentsList.GridLines = true;
            this.documentsList.HideSelection = false;
            this.documentsList.Location = new System.Drawing.Point(0, 45);
            this.documentsList.Name = "documentsList";
            this.documentsList.ShowGroups = false;
            this.documentsList.Size = new System.Drawing.Size(1343, 295);
            this.documentsList.SmallImageList = this.documentStatusImageList;
            this.documentsList.TabIndex = 2;
            this.documentsList.UseCompatibleStateImageBehavior = false;
            this.documentsList.View = System.Windows.Forms.View.Details;
            this.documentsList.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.documentsList_ColumnClick);
            this.documentsList.SelectedIndexChanged += new System.EventHandler(this.documentsList_SelectedIndexChanged);
            this.documentsList.DoubleClick += new System.EventHandler(this.documentsList_DoubleClick);
            this.documentsList.KeyDown += new System.Windows.Forms.KeyEventHandler(this.documentsList_KeyDown);
            this.documentsList.Resize += new System.EventHandler(this.documentsList_Resize);
            // 
            // numberColumn
            // 
            this.numberColumn.Text = "№";
            this.numberColumn.Width = 30;
            // 
            // fileSizeColumn
            // 
            this.fileSizeColumn.Text = "Размер документа";
            this.fileSizeColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.fileSizeColumn.Width = 90;
            // 
            // documentType
            // 
            this.documentType.Text = "Тип документа";
            this.documentType.Width = 120;
            // 
            // addDate
            // 
            this.addDate.Text = "Дата прикрепления";
            this.addDate.Width = 120;
            // 
            // actualColumn
            // 
            this.actualColumn.Text = "Актуальность";
            this.actualColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.actualColumn.Width = 90;
            // 
            // documentCreator
            // 
            this.documentCreator.Text = "Пользователь, прикрепивший документ";
            this.documentCreator.Width = 140;
            // 
            // documentSigned
            // 
            this.documentSigned.Text = "Пользователь, последним подписавший документ";
            this.documentSigned.Width = 140;
            // 
            // FromMaster
            // 
            this.FromMaster.Text = "Сформировано через мастер";
            this.FromMaster.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.FromMaster.Width = 100;
            // 
            // documentStatusImageList
            // 
            this.documentStatusImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("documentStatusImageList.ImageStream")));
            this.documentStatusImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.documentStatusImageList.Images.SetKeyName(0, "edit.png");
            this.documentStatusImageList.Images.SetKeyName(1, "lock_16x16.png");
            // 
            // statusStrip
            // 
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.hintStatusStripLabel});
            this.statusStrip.Location = new System.Drawing.Point(0, 340);
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.Size = new System.Drawing.Size(1343, 22);
            this.statusStrip.TabIndex = 4;
            this.statusStrip.Text = "statusStrip1";
            // 
            // hintStatusStripLabel
            // 
            this.hintStatusStripLabel.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.hintStatusStripLabel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.hintStatusStripLabel.Name = "hintStatusStripLabel";
            this.hintStatusStripLabel.Size = new System.Drawing.Size(1328, 17);
            this.hintStatusStripLabel.Spring = true;
            // 
            // OrderDocList
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(1343, 362);
            this.Controls.Add(this.documentsList);
            this.Controls.Add(this.statusStrip);
            this.Controls.Add(this.mainToolStrip);
            this.MinimumSize = new System.Drawing.Size(700, 300);
            this.Name = "OrderDocList";
            this.ShowIcon = false;
            this.Text = "Документы к заявке";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OrderDocList_FormClosing);
            this.mainToolStrip.ResumeLayout(false);
            this.mainToolStrip.PerformLayout();
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
		}

		/// <summary>
		/// Rebuilds every row from the manager's current Documents. It does not reload the manager
		/// itself, so callers that need server changes call _documentsManager.Refresh first, as
		/// SaveData and the mail import do.
		/// </summary>
		private void RefreshDocumentsList()
		{
            // int.MaxValue stands for "nothing selected". It always fails the bound check below,
            // so no row is reselected.
            int selectedItemIndex = documentsList.SelectedItems.Count > 0 ? documentsList.SelectedItems[0].Index : int.MaxValue;
		    documentsList.Items.Clear();
            // Documents whose state is Deleted stay in the manager's collection but get no row, so
            // they vanish from view at once.
            foreach (OrderDocument document in _documentsManager.Documents.Where(d => d.State != UnitState.Deleted))
            {
                AddDocumentToList(document);
            }
            // Numbering runs after the whole fill because the clear wiped the previous numbers.
            RenumerateItems();
		    // The row at the old index is reselected only if it still exists. After sorting or a
		    // deletion this may be a different document.
		    if (selectedItemIndex < documentsList.Items.Count) documentsList.Items[selectedItemIndex].Selected = true;
		}

		/// <summary>
		/// The row's Tag holds the OrderDocument itself, and every handler casts it back to act on
		/// that instance.
		/// </summary>
		private void AddDocumentToList(OrderDocument document)
		{
            // The name goes into the item's Text, which is subitem 0 and the first column.
            var item = new ListViewItem { Tag = document, Text = document.Name };
			// This empty subitem holds the "№" column. RenumerateItems fills it by position, and
			// every subitem index after it depends on it being here.
			item.SubItems.Add(string.Empty);
		    // The size is divided by 1024 and formatted with N0, which shows no decimals and uses
		    // group separators. A value of 2621440 therefore shows as 2,560 Кб in a culture that
		    // groups with commas.
		    item.SubItems.Add(document.FileSize.HasValue
		                          ? (document.FileSize.Value/1024).ToString("N0") + " Кб"
		                          : string.Empty);
			// Index 1 in documentStatusImageList is the lock image. Unlocked rows keep the default
			// index and show no icon.
			if (document.IsLocked)
				item.ImageIndex = 1;
            item.SubItems.Add(document.Type);
		    // With no DateAdd no subitem is added, so every later value shifts one column left for
		    // that row.
		    if (document.DateAdd != null)
		        item.SubItems.Add(document.DateAdd.Value.ToString());
		    // The current flag is stored as the text "Да" or "Нет", and the toolbar reads the flag
		    // from the document, not from this text.
		    item.SubItems.Add(document.Actual?"Да":"Нет");
		    item.SubItems.Add(String.IsNullOrWhiteSpace(document.CreatorName) ? String.Empty : document.CreatorName);
		    item.SubItems.Add(String.IsNullOrWhiteSpace(document.SignedBy) ? String.Empty : document.SignedBy);
            // The last subitem fills the "from master" column, which may be zero wide when
            // UseCreateOrderMaster is off.
            item.SubItems.Add(document.FromMaster?"Да":"Нет");
            documentsList.Items.Add(item);
		}

		/// <summary>
		/// Flow: check the status-keyed permission, let the user pick a file in a WPF dialog, add
		/// the document to the manager, and save at once.
		/// </summary>
		private void OnAddDocument()
		{
            // The add permission is keyed by order status, for example
            // "<status>-AddOrderDocument", so the same user may add documents at one status and
            // not at another.
            if (!PermissionSet.LocalPermissions["OrderDoc", String.Format("{0}-AddOrderDocument", _documentsManager.OrderStatus)])
            {
                MessageBox.Show(this, "Недостаточно прав!", "Прикрепление документа по заявке", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return;
            }

            // With UseAllowedDocTypesInOrder the dialog is built from the order status fetched
            // from the server, not from the manager's OrderStatus.
            Wnd_OrderDocSelectFile orderDocSelectFileView = Parameters.Instance["UseAllowedDocTypesInOrder"]
                                                                ? new Wnd_OrderDocSelectFile(
                                                                      ServerProxyCommon.Instance.GetOrderStatus(
                                                                          _documentsManager.OrderId))
                                                                : new Wnd_OrderDocSelectFile();
			// CompType and OrderId are handed to the dialog before it is shown.
			orderDocSelectFileView.CompType = _documentsManager.CompType;
			orderDocSelectFileView.OrderId = _documentsManager.OrderId;

			// A WPF ShowDialog returns a nullable bool, where null or false means the user did not
			// confirm.
			bool? dialogResult = orderDocSelectFileView.ShowDialog();
			const bool true_benchmark = true;

			// Comparing with true is false for both null and false, so only a confirmed dialog
			// adds a document.
			if (dialogResult == true_benchmark)
			{
				// The name, path and type come from the dialog's properties after it closes.
				OrderDocument document = _documentsManager.AddNewDocument(
					orderDocSelectFileView.DocumentName,
                    orderDocSelectFileView.DocumentFilePath,
                    orderDocSelectFileView.DocumentType);
                // Mark flags the new document for the save that follows at once, so it reaches the
                // server without a separate save step.
                document.Mark = true;
                // Runs on the UI thread here, so the Invoke calls inside SaveData execute at once
                // on this same thread.
                SaveData();
			}
		}

		/// <summary>
		/// Guards run in order: view mode, an empty selection, then the user's confirmation. Only
		/// the first selected row is deleted.
		/// </summary>
		private void OnDeleteDocument()
		{
            if (IsViewMode)
                return;
			if (documentsList.SelectedItems.Count == 0)
				return;

			if (!ConfirmDeletingDocument())
				return;
			ListViewItem item = documentsList.SelectedItems[0];
			// The document is handed to the manager first, and the row is removed after.
			_documentsManager.DeleteDocument((OrderDocument)item.Tag);
			// The row is removed from the list directly instead of refreshing, so the rest of the
			// list and its sort order stay as they are.
			documentsList.Items.Remove(item);
            RenumerateItems();
			// After a deletion the selection moves to the first row, not to the neighbour of the
			// deleted one.
			if (documentsList.Items.Count > 0)
                documentsList.Items[0].Selected = true;
		}

	    /// <summary>
	    /// Numbers rows 1..n in their current display order. It must run after every clear, sort or
	    /// removal, or the "№" column goes stale.
	    /// </summary>
	    private void RenumerateItems()
	    {
            // Subitem 1 is the "№" column that AddDocumentToList left empty. For three rows the
            // numbers are 1, 2 and 3, top to bottom.
            for (Int32 i = 0; i < documentsList.Items.Count; i++)
            {
                documentsList.Items[i].SubItems[1].Text = (i + 1).ToString();
            }
	    }

		/// <summary>
		/// Runs on a background thread. The parameter is an Object[] holding the document and a
		/// progress bar that is already shown. An empty path from the download means it failed, and
		/// nothing is opened.
		/// </summary>
		private void EditDocument(Object parameters)
		{
            // The casts throw if the array does not hold an OrderDocument at 0 and a
            // FileDownloadStateBar at 1.
            var document = (OrderDocument)(((Object[])parameters)[0]);
            var progressBar = (FileDownloadStateBar)(((Object[])parameters)[1]);
            // The file is written to the document's default file name, and that same path is
            // opened afterwards.
            String filePath = document.GetDefaultFileName();

            filePath = DownloadDocument(document, progressBar, filePath);
            // The bar is closed on both success and failure. On failure DownloadDocument has
            // already shown its message through it.
            progressBar.Close();

            if (filePath != String.Empty)
            {
                // Reached only when the download returned the path, so a failed download opens
                // nothing.
                Process.Start(filePath);
            }
		}

        /// <summary>
        /// Writes each part to the path in order, where part i is fetched by index. A null part
        /// ends the download, removes the partial file and returns an empty path.
        /// </summary>
        private String DownloadDocument(OrderDocument document, FileDownloadStateBar progressBar, String path)
        {
            // The bar shows the "getting information" stage while the part list is fetched.
            progressBar.DownloadName("Получение информации");

            // The file info carries the list of parts, and a null result is treated as a failed
            // download.
            DownloadFileInfo info = ServerProxyCommon.Instance.GetOrderDocumentFileInfo(document.Id);

            if (info != null)
            {
                // The bar's maximum is the number of parts, and each fetched part moves it one
                // step.
                progressBar.MaximumValue(info.Parts.Count);

                String directory;
                // Missing folders on the target path are created, including nested ones.
                directory = Path.GetDirectoryName(path);
                if (!Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }

                progressBar.DownloadName("Загрузка файла");

                Int32 i = 0;
                // FileMode.Create truncates any existing file at the path, so a previous download
                // is overwritten.
                using (var fileStream = new FileStream(path, FileMode.Create))
                {
                    foreach (DownloadFileInfo part in info.Parts)
                    {
                        // The postfix increment fetches index 0 first and then reports 1 to the
                        // bar. Three parts are fetched at indexes 0, 1 and 2 and reported as 1, 2
                        // and 3. The loop uses only the count of parts, not their contents.
                        Byte[] fileData = ServerProxyCommon.Instance.GetOrderDocumentFilePart(document.Id, i++);
                        progressBar.Percent(i);
                        
                        if (fileData == null)
                        {
                            // The stream is closed before File.Delete, because an open handle on
                            // the same file would make the delete fail.
                            fileStream.Close();
                            File.Delete(path);
                            progressBar.Message("Ошибка при приёме файла!", "Приём файла");
                            return String.Empty;
                        }
                        fileStream.Write(fileData, 0, fileData.Length);
                    }
                    fileStream.Close();
                }
                // The caller gets back the path it passed in, which signals success.
                return path;
            }
            else
            {
                // The same message as a failed part, so the user cannot tell the two failures
                // apart.
                progressBar.Message("Ошибка при приёме файла!", "Приём файла");
                return String.Empty;
            }
        }

		/// <summary>
		/// Locks the first selected document and rebuilds the list, so the lock icon and the button
		/// state follow the new value.
		/// </summary>
		private void LockSelectedDocument()
		{
			if (documentsList.SelectedItems.Count == 0)
				return;

			OrderDocument document = (OrderDocument)documentsList.SelectedItems[0].Tag;
            // Locking needs the saved server state. A document with unsaved edits is refused
            // rather than saved here.
            if (document.State == UnitState.Changed)
            {
                MessageBox.Show(this,
                                "Документ не был сохранен!",
                                "Подпись документа по заявке",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Stop);
                return;
            }

			// The list is rebuilt afterwards, so the row shows the lock image.
			document.Lock();
			RefreshDocumentsList();
		}

		/// <summary>
		/// Same guards as LockSelectedDocument, in reverse: it refuses unsaved documents and
		/// unlocks the first selected one.
		/// </summary>
		private void UnlockSelectedDocument()
		{
			if (documentsList.SelectedItems.Count == 0)
				return;

			OrderDocument document = (OrderDocument)documentsList.SelectedItems[0].Tag;
            if (document.State == UnitState.Changed)
            {
                MessageBox.Show(this,
                                "Документ не был сохранен!",
                                "Подпись документа по заявке",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Stop);
                return;
            }

			// The rebuild clears the lock image from the row.
			document.Unlock();
			RefreshDocumentsList();
		}

        /// <summary>
        /// Asks for a target file on the UI thread, then downloads on a worker so the dialog result
        /// does not wait for the transfer.
        /// </summary>
        private void OnDownloadSelectedDocument()
        {
            if (documentsList.SelectedItems.Count == 0) return;
            OrderDocument document = (OrderDocument)documentsList.SelectedItems[0].Tag;
            // The suggested name is the document name, and the filter limits the dialog to its
            // extension.
            saveDocumentDialog.FileName = document.Name;
            // With an Extension of ".pdf" the filter is "*.pdf|*.pdf", so the display text and the
            // pattern are the same.
            saveDocumentDialog.Filter = String.Format("*{0}|*{0}", document.Extension);
            if (saveDocumentDialog.ShowDialog() == DialogResult.OK)
            {
                // The download runs on a background thread so the form stays responsive. Being
                // background, it does not keep the process alive after close.
                var thread = new Thread(DownloadSelectedDocument) {IsBackground = true};
                // The document and the chosen path are handed over as an Object[] that
                // DownloadSelectedDocument unpacks by position.
                thread.Start(new Object[] {document, saveDocumentDialog.FileName});
            }
        }

        /// <summary>
        /// Runs on a background thread. It saves the document first if it has unsaved changes, then
        /// downloads it to the given path with its own progress bar.
        /// </summary>
        private void DownloadSelectedDocument(Object parameters)
        {
            var document = (OrderDocument)(((Object[])parameters)[0]);
            var path = (String)(((Object[])parameters)[1]);

            if (document == null) return;
            // An unsaved document is saved first, and the download uses the saved instance
            // SaveData returns.
            lock (_lock)
            {
                // A document that another download saved meanwhile is taken from the refreshed list.
                if (document.State == UnitState.Changed)
                    document = _documentsManager.Documents.FirstOrDefault(d => d.Id == document.Id) ?? document;
                if (document.State == UnitState.Changed)
                {
                    document.Mark = true;
                    document = SaveData();
                    // A null result from SaveData ends the download without a message.
                    if (document == null) return;
                }
            }
            FileDownloadStateBar progressBar;
            progressBar = new FileDownloadStateBar();
            // Show is marshalled to the UI thread with this form as owner, because this method
            // runs on a worker.
            Invoke(new Action<Form>(progressBar.Show), this);
            // The returned path is ignored. A failure is shown only through the bar's message.
            DownloadDocument(document, progressBar, path);
            progressBar.Close();
        }

        /// <summary>
        /// Each file gets a running index in its name, such as "Name(3).pdf", so documents with
        /// equal names do not overwrite each other. In the all-documents mode, non-current ones get
        /// a "(неактуален)" prefix.
        /// </summary>
        private void DownloadAllDocs(Boolean onlyActual, List<ListViewItem> items)
        {
            // A folder is asked for once, and the documents are then named and started one by one.
            FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();
            if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
            {
                // For onlyActual false with rows A (current) and B (not current), the files are
                // "A(1).pdf" and "(неактуален)B(2).pdf".
                Int32 savedItemsIndex = 1;
                foreach (ListViewItem item in items)
                {
                    OrderDocument document = (OrderDocument)item.Tag;
                    // The path stays null for rows this mode skips, and the check below then
                    // starts no thread.
                    String path = null;
                    // In current-only mode non-current documents are skipped and do not use up an
                    // index, so the numbering stays continuous.
                    if (onlyActual && document.Actual)
                    {
                        // The path is joined with a backslash. Only the file name part goes
                        // through ToFileName, and the chosen folder is used as given.
                        path = String.Format("{0}\\{1}", folderBrowserDialog.SelectedPath,
                                                         ToFileName(String.Format("{0}({1}){2}",
                                                                                  document.Name, 
                                                                                  savedItemsIndex++, 
                                                                                  document.Extension)));
                    }
                    else if (!onlyActual)
                    {
                        path = String.Format("{0}\\{1}", folderBrowserDialog.SelectedPath,
                                                         ToFileName(String.Format("{0}{1}({2}){3}",
                                                                                  document.Actual ? String.Empty : "(неактуален)", 
                                                                                  document.Name, 
                                                                                  savedItemsIndex++, 
                                                                                  document.Extension)));
                    }

                    if (!String.IsNullOrWhiteSpace(path))
                    {
                        // One background thread is started per document, so the downloads run at
                        // the same time.
                        var thread = new Thread(DownloadSelectedDocument) {IsBackground = true};
                        thread.Start(new Object[] {document, path});
                    }
                }
            }
        }

        /// <summary>
        /// Swaps every character that Path.GetInvalidFileNameChars rejects for '_'. A null name
        /// gives an empty string.
        /// </summary>
        private static String ToFileName(String name)
        {
            // On Windows, "a/b:c.pdf" becomes "a_b_c.pdf", because '/' and ':' are invalid in file
            // names there.
            if (name == null) return String.Empty;
            Char[] invalidChars = Path.GetInvalidFileNameChars();
            // Each character is checked against the invalid set, so the length of the name never
            // changes.
            return new String(name.Select(c => invalidChars.Contains(c) ? '_' : c).ToArray());
        }

		/// <summary>
		/// Opens the first selected document. Work that touches the server or disk runs on a
		/// background thread.
		/// </summary>
		private void DownloadAndOpenSelectedDocument()
		{
			if (documentsList.SelectedItems.Count == 0)
				return;

			var document = (OrderDocument)documentsList.SelectedItems[0].Tag;
            var thread = new Thread(DownloadAndOpenDocument){IsBackground = true};
            thread.Start(document);
		}

        /// <summary>
        /// Runs on a background thread. A changed document is saved first, then any stale copy at
        /// the default path is cleared, and the file is downloaded and opened through EditDocument.
        /// </summary>
        private void DownloadAndOpenDocument(Object Document)
        {
            OrderDocument document = Document as OrderDocument;

            if (document == null) return;
            // A changed document is marked and saved first. The open then uses the instance
            // SaveData returns.
            if (document.State == UnitState.Changed)
            {
                document.Mark = true;
                document = SaveData();
                if (document == null) return;
            }

            // This call must come before GetDefaultFileName, which reads the path it prepares.
            document.PrepareDefaultDownloadPath();
            String filePath = document.GetDefaultFileName();

            // An empty default path stops the open. The message has no owner window because this
            // code runs on a worker thread.
            if (filePath == String.Empty)
            {
                MessageBox.Show("Файл не найден", "Ошибка чтения файла", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // A stale copy at the default path is deleted first so the freshly downloaded file is
            // the one that opens. An IOException while deleting usually means the file is still
            // open elsewhere.
            if (File.Exists(filePath))
            {
                try
                {
                    File.Delete(filePath);
                }
                catch (IOException)
                {
                    MessageBox.Show(
                        "Ошибка при открытии файла. Убедитесь, что загружаемый файл не открыт.",
                        "Ошибка",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                    return;
                }
                // The file can still exist after Delete returns without an exception, so existence
                // is checked again before downloading.
                if (File.Exists(filePath))
                {
                    MessageBox.Show("Ошибка удаления предыдущей версии. Файл используется другой программой.", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    return;
                }
            }
            if (!File.Exists(filePath))
            {
                FileDownloadStateBar progressBar;
                progressBar = new FileDownloadStateBar();
                // The bar is shown on the UI thread, while EditDocument runs right here on the
                // same worker instead of a new thread.
                Invoke(new Action<Form>(progressBar.Show), this);
                EditDocument(new Object[] { document, progressBar });
            }
        }

		/// <summary>
		/// The second button, No, is the default, so pressing Enter does not delete.
		/// </summary>
		private bool ConfirmDeletingDocument()
		{
			DialogResult dialogResult = MessageBox.Show(
				"Вы действительно хотите удалить выбранный документ?",
				"Удаление документа",
				MessageBoxButtons.YesNo,
				MessageBoxIcon.Question,
				MessageBoxDefaultButton.Button2);
			return dialogResult == DialogResult.Yes;
		}

        /// <summary>
        /// The fixed columns add up to 830 pixels, plus 5, so a 1343-pixel list leaves 508 for the
        /// name. With FromMaster collapsed to 0 it leaves 608.
        /// </summary>
        private void AdjustColumnsWidths()
        {
            // The name column takes whatever width the other columns leave, less 5 pixels. It can
            // go negative when the list is narrower than the fixed columns.
            documentNameCoulmn.Width = documentsList.Width - numberColumn.Width -
                                       fileSizeColumn.Width - documentType.Width -
                                       addDate.Width - actualColumn.Width - documentCreator.Width - 
                                       documentSigned.Width - FromMaster.Width- 5;
        }

        #region DocumentsList

        /// <summary>
        /// A double-click does the same as the view button: download to the default path and open.
        /// </summary>
        private void documentsList_DoubleClick(object sender, EventArgs e)
        {
            DownloadAndOpenSelectedDocument();
        }

        #endregion

        #region SaveButton

        /// <summary>
        /// "Save as" downloads the selected document to a path the user picks.
        /// </summary>
        private void saveButton_Click(object sender, EventArgs e)
        {
            OnDownloadSelectedDocument();
        }
        #endregion

        #region AddToolStripButton

        private void addToolStripButton_Click(object sender, EventArgs e)
        {
            OnAddDocument();
        }
        #endregion

        #region ViewButton

        private void viewButton_Click(object sender, EventArgs e)
        {
            DownloadAndOpenSelectedDocument();
        }
        #endregion

        #region DelToolStripButton

        /// <summary>
        /// A read-only check runs before the other delete guards.
        /// </summary>
        private void delToolStripButton_Click(object sender, EventArgs e)
        {
            if (ReadOnlyCheck()) return;
            OnDeleteDocument();
        }
        #endregion

        #region LockDocumentButton

        /// <summary>
        /// CheckOnClick toggles Checked before Click is raised, so Checked here is the state the
        /// user asked for. True locks and false unlocks.
        /// </summary>
        private void lockDocumentButton_Click(object sender, EventArgs e)
        {
            if (ReadOnlyCheck()) return;
            if (lockDocumentButton.Checked)
            {
                LockSelectedDocument();
            }
            else
            {
                UnlockSelectedDocument();
            }
        }

        private void lockDocumentButton_CheckedChanged(object sender, EventArgs e)
        {
            // The tooltip names the action a click will take, the opposite of the current state.
            lockDocumentButton.ToolTipText = lockDocumentButton.Checked ? "Разблокировать документ" : "Заблокировать документ";
        }
        #endregion

        #region DocumentsList

        /// <summary>
        /// Sets every toolbar button from the selection: none, several, or one. Bulk save stays
        /// available with several rows.
        /// </summary>
        private void documentsList_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (documentsList.SelectedItems.Count == 0)
            {
                viewButton.Enabled = false;
                saveAsButton.Enabled = false;
                saveAllbutton.Enabled = false;
                saveSelectedButton.Enabled = false;
                delToolStripButton.Enabled = false;
                lockDocumentButton.Enabled = false;
                // Setting Checked raises CheckedChanged, which updates the tooltip, but not Click,
                // so no lock or unlock call is made.
                lockDocumentButton.Checked = false;
                setActualButton.Enabled = false;
                return;
            }
            // With several rows selected only bulk save stays available. Single-document actions
            // are disabled because they act on SelectedItems[0] only.
            if (documentsList.SelectedItems.Count > 1)
            {
                viewButton.Enabled = false;
                saveAsButton.Enabled = false;
                delToolStripButton.Enabled = false;
                lockDocumentButton.Enabled = false;
                lockDocumentButton.Checked = false;
                setActualButton.Enabled = false;
                if (!IsViewMode)
                {
                    saveAllbutton.Enabled = true;
                    saveSelectedButton.Enabled = true;
                }
                return;
            }
            if (!IsViewMode)
            {
                viewButton.Enabled = true;
                saveAsButton.Enabled = true;
                saveAllbutton.Enabled = true;
                saveSelectedButton.Enabled = true;

                var document = (OrderDocument)documentsList.SelectedItems[0].Tag;
                // Deletion is also blocked while _filesSending is set.
                delToolStripButton.Enabled = document.CanDelete && !_filesSending;

                // Enabling uses the Order/LockDocuments permission, separate from the manager flag
                // that decides whether the button is visible at all.
                lockDocumentButton.Enabled = PermissionSet.LocalPermissions["Order", "LockDocuments"];
                // The check mark mirrors the document's lock state. Setting it here does not lock
                // anything, because only Click does.
                lockDocumentButton.Checked = document.IsLocked;

                // Either permission is enough to enable the button. The click handler then checks
                // the stricter status-keyed one for the chosen direction.
                setActualButton.Enabled = PermissionSet.LocalPermissions["OrderDoc", "RemoveActualOrderDocument"] ||
                                          PermissionSet.LocalPermissions["OrderDoc", "SetActualOrderDocument"];
            }
            else
            {
                // In view mode only viewing stays on for a single row. Every other button keeps
                // the state the IsViewMode setter gave it.
                viewButton.Enabled = true;
            }

        }

        private void documentsList_Resize(object sender, EventArgs e)
        {
            // The name column is recomputed on every resize so the columns keep filling the list's
            // width.
            AdjustColumnsWidths();
        }

        private void documentsList_KeyDown(object sender, KeyEventArgs e)
        {
            // The Delete key needs the same conditions as the button: the button enabled and no
            // read-only block.
            if (e.KeyCode == Keys.Delete && delToolStripButton.Enabled && !ReadOnlyCheck())
                OnDeleteDocument();
        }
        #endregion

        /// <summary>
        /// The second button is the default in the prompt, so pressing Enter keeps the form open.
        /// </summary>
        private void OrderDocList_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing prompts only when the current user is the editor of a document still in
            // editing. Answering anything but Yes cancels the close.
            if (_documentsManager.Documents.Any(doc => doc.InEditing && doc.CurrentUserIsEditor) &&
                MessageBox.Show("По некоторым документам не завершено редактирование. Все равно закрыть?", 
                                "Внимание!", 
                                MessageBoxButtons.YesNo, 
                                MessageBoxIcon.Warning, 
                                MessageBoxDefaultButton.Button2) != DialogResult.Yes)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Blocked entirely when ReadOnlyCheck reports that changes are blocked.
        /// </summary>
        private void saveAllbutton_Click(object sender, EventArgs e)
        {
            if (ReadOnlyCheck()) return;
            // This passes every row, and DownloadAllDocs in current-only mode keeps the current
            // ones.
            DownloadAllDocs(true, documentsList.Items.Cast<ListViewItem>().ToList());
        }

        private void saveSelectedButton_Click(object sender, EventArgs e)
        {
            // Only the selected rows are passed, in their selection order, and all of them are
            // saved, current or not.
            DownloadAllDocs(false, documentsList.SelectedItems.Cast<ListViewItem>().ToList());
        }

        /// <summary>
        /// Checks run in order: the permission, a selection, and saved state. The signatures window
        /// opens modal and is disposed on return.
        /// </summary>
        private void tsb_ViewDocSigns_Click(object sender, EventArgs e)
        {
            if (!PermissionSet.LocalPermissions["OrderDoc", "ViewOrderDocSigns"])
            {
                MessageBox.Show(this,
                                "Недостаточно прав!",
                                "Подпись документа по заявке",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Stop);
                return;
            }

            if (documentsList.SelectedItems.Count == 0)
                return;

            OrderDocument document = (OrderDocument)documentsList.SelectedItems[0].Tag;
            if (document.State == UnitState.Changed)
            {
                MessageBox.Show(this,
                                "Документ не был сохранен!",
                                "Подпись документа по заявке",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Stop);
                return;
            }

            using (var wnd = new OrderDocSigns(document.Id, document.Name))
            {
                wnd.ShowDialog(this);
            }
        }

        /// <summary>
        /// Refuses unsaved documents and asks for confirmation. SignDocument then does its own
        /// permission and server checks.
        /// </summary>
        private void tsb_SignDocument_Click(object sender, EventArgs e)
        {
            if (documentsList.SelectedItems.Count == 0)
                return;

            var document = (OrderDocument)documentsList.SelectedItems[0].Tag;
            if (document.State == UnitState.Changed)
            {
                MessageBox.Show(this,
                                "Документ не был сохранен!",
                                "Подпись документа по заявке",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Stop);
                return;
            }

            // Cancel stops here, and nothing is sent to the server.
            if (MessageBox.Show(this,
                                "Вы действительно хотите подписать документ?",
                                "Подпись документа по заявке",
                                MessageBoxButtons.OKCancel,
                                MessageBoxIcon.Question) == DialogResult.OK)
            {
                SignDocument(document.Id);
            }
        }

        /// <summary>
        /// Removes the current user's own signature after confirmation, then rebuilds the list so
        /// the signer column refreshes.
        /// </summary>
        private void tsb_DetachSignature_Click(object sender, EventArgs e)
        {
            if (documentsList.SelectedItems.Count == 0)
                return;

            var document = (OrderDocument) documentsList.SelectedItems[0].Tag;
            if (document.State == UnitState.Changed)
            {
                MessageBox.Show(this,
                                "Документ не был сохранен!",
                                "Подпись документа по заявке",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Stop);
                return;
            }

            if (MessageBox.Show(this,
                                "Вы действительно хотите снять свою подпись с документа?",
                                "Снятие подписи с документа по заявке",
                                MessageBoxButtons.OKCancel,
                                MessageBoxIcon.Question) != DialogResult.OK)
                return;
            // The permission check comes after the confirmation, so a user without rights is asked
            // first and refused after.
            if (!PermissionSet.LocalPermissions["OrderDoc", "SignOrderDocument"])
            {
                MessageBox.Show(this, "Недостаточно прав!", "Подпись документа по заявке", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return;
            }
            // A false result is reported as "your signature is absent". No other cause of failure
            // is told apart here.
            if (ServerProxyCommon.Instance.DetachOrderDocSign(document.Id))
            {
                RefreshDocumentsList();
                MessageBox.Show(this, "Подпись успешно снята.", "Снятие подписи документа");
                    
            }
            else
            {
                MessageBox.Show(this, "На документе отсутствует ваша подпись.", "Снятие подписи документа", MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
            
        }

        /// <summary>
        /// Checks run in order: the permission, whether the server allows another signature, and a
        /// notice if signing is not needed. Then the user picks a key container, the certificate is
        /// validated, and a detached signature over the server copy is uploaded.
        /// </summary>
        private void SignDocument(Int32 selectedDocumentId)
        {
            if (!PermissionSet.LocalPermissions["OrderDoc", "SignOrderDocument"])
            {
                MessageBox.Show(this, "Недостаточно прав!", "Подпись документа по заявке", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return;
            }
            // A false result is shown as "the document already has your signature", and signing
            // stops.
            if (!ServerProxyCommon.Instance.CanSign(selectedDocumentId))
            {
                MessageBox.Show(this, "На документе уже имеется ваша подпись.", "Подпись документа по заявке", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return;
            }
            // When the document type needs no signature, the user is only informed and signing
            // continues. The two SystemUUID flags suppress even this notice.
            if (!ServerProxyCommon.Instance.IsItHaveToSign(selectedDocumentId) && !SystemUUID.IsRalrolioKrai && !SystemUUID.IsRalrorex)
            {
                MessageBox.Show(this, "Данный тип документа не требует выполнения процедуры подписания.", "Подпись документа по заявке", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            // A null container name means the user cancelled container selection, and signing
            // stops without a message.
            var containerName = CryptoProProvider.ShowSelectContainerDialog();
            if (containerName == null)
                return;

            // The provider is opened on the chosen container and disposed when signing ends, on
            // every exit path of the block.
            using (var cryptoProvider = new CryptoProProvider(containerName, false))
            {
                // The certificate's validity window is checked by the server rather than against
                // the local clock.
                if (!ServerProxyCommon.Instance.SatisfyCertificateTimeAction(
                    cryptoProvider.GetProviderCertificate().NotBefore,
                    cryptoProvider.GetProviderCertificate().NotAfter))
                {
                    MessageBox.Show(this, "Время действия сертификата уже кончилось, или ещё не наступило.", "Подпись документа по заявке");
                    return;
                }

                // The check that the certificate belongs to the current user runs only when
                // IsRalrolioKrai is set.
                if (SystemUUID.IsRalrolioKrai && 
                    !ServerProxyCommon.Instance.CheckCertificateUser(
                        cryptoProvider.GetProviderCertificate().SerialNumber,
                        ClientTransportConfig.Instance.UserId))
                {
                    DXMessageBox.Show("Процедура подписания была отменена!" + Environment.NewLine +
                        "Выбранный сертификат не привязан к пользователю.", "Подписание документов", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Stop);
                    return;
                }

                // A null file from the server ends signing silently, with no message.
                var data = ServerProxyCommon.Instance.GetOrderDocumentFile(selectedDocumentId, false);
                if (data == null)
                    return;

                // A detached signature is built over the bytes fetched from the server, not a
                // local copy, so it covers the stored file.
                var signature = CryptoProProvider.CreateDetachedMessageSignature(data,
                                                                                 cryptoProvider.GetProviderCertificate());

                // The certificate's raw bytes are sent along with the signature. The list is
                // rebuilt afterwards so the signer column shows the new value.
                ServerProxyCommon.Instance.AddOrderDocSign(selectedDocumentId,
                                                           cryptoProvider.GetProviderCertificate().RawData,
                                                           signature);
                RefreshDocumentsList();
                MessageBox.Show(this, "Документ успешно подписан.", "Подпись документа");
            }
        }

        /// <summary>
        /// After the mail import dialog closes, the manager is reloaded and the list rebuilt,
        /// whatever the dialog's result.
        /// </summary>
        private void tsb_AddFromMail_Click(object sender, EventArgs e)
        {
            var wnd = new Wnd_SignDocumentsFromMail {orderId = _documentsManager.OrderId};
            wnd.ShowDialog();

            _documentsManager.Refresh();
            RefreshDocumentsList();
        }

        /// <summary>
        /// Toggles the current mark of the first selected document, after a saved-state check, the
        /// status-keyed permission for that direction and the user's confirmation.
        /// </summary>
        private void setActualButton_Click(object sender, EventArgs e)
        {
            if (documentsList.SelectedItems.Count == 0)
                return;
            var document = (OrderDocument) documentsList.SelectedItems[0].Tag;
            if (document.State == UnitState.Changed)
            {
                MessageBox.Show(this,
                                "Документ не был сохранен!",
                                "Актуальность документа по заявке",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Stop);
                return;
            }
            // Removing and setting the current mark each need their own status-keyed permission.
            // The toolbar enables the button on the status-free permissions, so a user can still
            // get "Недостаточно прав" here.
            if (document.Actual && PermissionSet.LocalPermissions["OrderDoc", String.Format("{0}-RemoveActualOrderDocument", _documentsManager.OrderStatus)])
            {
                if (MessageBox.Show(this,
                                    "Вы действительно хотите снять отметку об актуальности с документа?",
                                    "Актуальность документа по заявке",
                                    MessageBoxButtons.OKCancel,
                                    MessageBoxIcon.Question) != DialogResult.OK) return;
                // The rebuilt row shows the new "Да" or "Нет" in the current column.
                document.RemoveActual();
                RefreshDocumentsList();
            }
            else if (!document.Actual && PermissionSet.LocalPermissions["OrderDoc", String.Format("{0}-SetActualOrderDocument", _documentsManager.OrderStatus)])
            {
                if (MessageBox.Show(this,
                                    "Вы действительно хотите установить отметку об актуальности документа?",
                                    "Актуальность документа по заявке",
                                    MessageBoxButtons.OKCancel,
                                    MessageBoxIcon.Question) != DialogResult.OK) return;
                document.SetActual();
                RefreshDocumentsList();
            }
            else
            {
                MessageBox.Show(this,
                                "Недостаточно прав!",
                                "Актуальность документа по заявке",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Stop); 
            }
        }

        /// <summary>
        /// Uploads pending files for every non-Unchanged document, then saves all of those
        /// documents in one server call. It is called both from the UI thread and from background
        /// threads, which is why the form is reached through Invoke.
        /// </summary>
        private OrderDocument SaveData()
        {
            // Only documents with a local TempFilePath need uploading. A successful upload swaps
            // the path for the server Guid, so a later SaveData does not send the same file again.
            foreach (OrderDocument doc in _documentsManager.Documents.Where(d => d.State != UnitState.Unchanged))
                if (doc.TempFilePath != String.Empty)
                {
                    // Each file gets its own progress window, shown on the UI thread with this
                    // form as owner.
                    var progress = new FileDownloadStateBar { Text = "Выгрузка документа" };
                    progress.DownloadName("Начинаем выгрузку документа...");
                    Invoke(new Action<Form>(progress.Show), this);
                
                    // A null Guid leaves TempFilePath set, so the next SaveData tries to upload
                    // that file again.
                    doc.TempFileGuid = InvokeFileSending(doc.TempFilePath, "Order", progress);
                
                    progress.Close();
                    if (doc.TempFileGuid != null)
                        doc.TempFilePath = String.Empty;
                }
            // The returned document is built from the server's answer to this save. Download and
            // open use it instead of the stale unsaved instance.
            var res = new OrderDocument(
                ServerProxyCommon.Instance.SaveOrderDocuments(
                    _documentsManager.Documents.Where(d => d.State != UnitState.Unchanged).Select(m => m.Message).ToArray()), _documentsManager)
                   ;
            // The form may be closed while a background download is still saving. Refreshing a
            // disposed form through Invoke would throw, so the refresh is skipped.
            if (!IsDisposed)
            {
                // The manager is reloaded before the list is rebuilt, so the rows show the
                // server's state after the save.
                _documentsManager.Refresh();
                Invoke(new Action(RefreshDocumentsList));
            }
            // Callers that do not need the saved document, such as OnAddDocument, ignore this
            // value.
            return res;
        }

        /// <summary>
        /// Uploads a local file in FilePartLength-sized parts. It returns the server Guid on
        /// success and null on failure, in which case the error goes to
        /// GlobalOperatorInfo.ReturnedException or the progress bar.
        /// </summary>
        private Guid? InvokeFileSending(String filepath, String belongsTo, FileDownloadStateBar progressBar)
        {
            // The server gets the bare file name with ".tmp" appended, so "act.pdf" is sent as
            // "act.pdf.tmp".
            String fileName = Path.GetFileName(filepath);
            FileStream fs = null;

            try
            {
                // A file that cannot be opened fails the upload before any server call, with the
                // reason added to ReturnedException.
                fs = new FileStream(filepath, FileMode.Open, FileAccess.Read);
            }
            catch (Exception e)
            {
                GlobalOperatorInfo.ReturnedException.Add(
                    "Не удалось отрыть файл, возможно, его не существует или он занят другим процессом(уже открыт)\r\n" + e.Message);
                return null;
            }

            // FilePartLength and FilePartSendingAttempts are parsed with Int32.Parse, so a missing
            // or non-numeric parameter throws here before any part is sent.
            Int32 filePartLength = Int32.Parse(Parameters.Instance.GetValue("FilePartLength"));
            // Part count is the length divided by the part size, rounded up: with 1000-byte parts,
            // a 2000-byte file gives 2 and an empty file still 1. The count is sent to the server
            // with the first part and drives the progress maximum.
            Int32 filePartsCount = Math.Max(1, (Int32)((fs.Length + filePartLength - 1) / filePartLength));

            var buffer = new Byte[filePartLength];
            Int32 defaultSendingAttempts = Int32.Parse(Parameters.Instance.GetValue("FilePartSendingAttempts"));

            // A single-part file gets a buffer sized exactly to the file, so the first part
            // carries no trailing zero padding. Multi-part files keep a full FilePartLength buffer
            // for the first part.
            if (filePartsCount == 1)
            {
                buffer = new Byte[fs.Length];
            }

            // The first read starts at offset 0, which leaves the stream positioned at part 2 for
            // the loop below.
            fs.Read(buffer, 0, buffer.Length);

            Int32 currentAttempt = 0;
            progressBar.MaximumValue(filePartsCount);
            Guid? fileGuid = null;
            // The first part is retried until the server returns a Guid or the attempt limit is
            // reached. With a limit of zero or less the loop never runs and the upload fails.
            while (fileGuid == null && currentAttempt < defaultSendingAttempts)
            {
                // The first call creates the upload on the server and returns its Guid. It also
                // tells the server how many parts to expect.
                fileGuid = ServerProxyCommon.Instance.SendDocumentFirstPart(belongsTo, fileName + ".tmp", buffer,
                                                                            filePartsCount);
                currentAttempt++;
            }
            if (fileGuid == null)
            {
                progressBar.DownloadName("Ошибка. Не удалось сохранить документ.");
                fs.Close();
                return null;
            }

            // The shared GlobalOperatorInfo progress fields are updated alongside the bar, with
            // the same maximum and the current part.
            GlobalOperatorInfo.MaxForProgress = filePartsCount;
            progressBar.DownloadName("Cохранение документа...");
            // Part 1 is already on the server, so the bar starts at 1.
            progressBar.Percent(1);

            // Part 1 is already sent, so the loop starts at 2 and continues while the bytes before
            // part i are fewer than the file length. For a 2500-byte file with 1000-byte parts it
            // sends parts 2 and 3.
            for (Int32 i = 2; filePartLength * (i - 1) < fs.Length; i++)
            {
                GlobalOperatorInfo.CurForProgress = i;
                buffer = new Byte[filePartLength];
                // Each read continues from where the previous one stopped, so the parts follow the
                // file in order.
                Int32 length = fs.Read(buffer, 0, filePartLength);
                // The last chunk is trimmed to the bytes actually read so the server never
                // receives padding past the end of the file.
                if (length < filePartLength)
                {
                    var copy = new Byte[length];
                    Array.Copy(buffer, copy, length);
                    buffer = copy;
                }

                // Attempt counting restarts at 1 for each part because the first SendDocumentPart
                // call below counts as attempt one.
                currentAttempt = 1;

                // Parts after the first are sent under the Guid from the first part, with no part
                // index, so their order is the order of these calls.
                Boolean result = ServerProxyCommon.Instance.SendDocumentPart(fileGuid.Value, buffer);
                while (!result && currentAttempt < defaultSendingAttempts)
                {
                    currentAttempt++;
                    result = ServerProxyCommon.Instance.SendDocumentPart(fileGuid.Value, buffer);
                }
                // After a part fails every attempt, the file is closed and the server-side temp
                // data under this Guid is discarded, so no partial upload stays behind.
                if (!result)
                {
                    GlobalOperatorInfo.ReturnedException.Add("При пересылке файла возникли проблемы");
                    fs.Close();
                    ServerProxyCommon.Instance.CleanTempFileData(fileGuid.Value);
                    return null;
                }

                // The bar steps to the number of the part just sent.
                progressBar.Percent(i);
            }

            fs.Close();
            progressBar.DownloadName("Документ успешно выгружен.");
            // Returns the Guid under which the server holds the uploaded temp data. SaveData
            // stores it in TempFileGuid.
            return fileGuid;
        }

        private void tsbFormedChangesProtokol_Click(object sender, EventArgs e)
        {
            AddChangesProtocol();
        }

        /// <summary>
        /// Holds the path of the last rendered protocol file. AddChangesProtocol sets it, and the
        /// public getter lets other code read it.
        /// </summary>
        public String FilePathResult { get; private set; }

        /// <summary>
        /// Renders the OrderCompare report for this order as PDF and attaches the result as a new
        /// document, saved at once.
        /// </summary>
        private void AddChangesProtocol()
        {
            // The same status-keyed permission as a manual add, since the protocol becomes an
            // attached document.
            if (!PermissionSet.LocalPermissions["OrderDoc", String.Format("{0}-AddOrderDocument", _documentsManager.OrderStatus)])
            {
                MessageBox.Show(this, "Недостаточно прав!", "Прикрепление документа по заявке", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return;
            }
            // A null description means the report was not found or the user may not run it, and
            // nothing is attached.
            var reportDescription = ClientReport.List.GetReportByMappingCatalog("OrderCompare");
            if (reportDescription == null)
            {
                MessageBox.Show("Отчет не найден или у вас недостаточно прав для его выполнения.",
                                "Печать заявки",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Stop);
                return;
            }

            // The report's Order_Id parameter is filled from the manager's order id before
            // rendering.
            reportDescription.Parameters["Order_Id"].Value = _documentsManager.OrderId;
            var report = new Report(reportDescription);

            var reportFormat = new ReportFormat("PDF", ".pdf", "Adobe Acrobat Reader");
            var ptc = new ClientReport(report);
            // The render timeout is 80% of the transport timeout, truncated, so 1001 gives 800.
            ReportRenderResult reportRenderResult = ptc.Render(reportFormat.Name,
                                                               (Int32)
                                                               (0.8*Config.ClientConfig.Instance.Transport.Timeout));
            // Only NoError, Timeout and Unknown are handled. Any other error value falls through
            // and attaches a document using the previous FilePathResult.
            if (reportRenderResult.Error == ReportRenderResult.RenderError.NoError)
            {
                if (Parameters.Instance["UseReadableReportNameForRender"])
                {
                    // With UseReadableReportNameForRender the report title is also passed to
                    // ViewReport.
                    FilePathResult = ClientUtils.ViewReport(reportRenderResult.ReportBody, reportFormat.Extension, false, report.Title);
                }
                else
                {
                    FilePathResult = ClientUtils.ViewReport(reportRenderResult.ReportBody, reportFormat.Extension, false);
                }
                
            }
            else if (reportRenderResult.Error == ReportRenderResult.RenderError.Timeout)
            {
                DXMessageBox.Show("Превышено максимальное время формирование протокола внесения изменений",
                                  "Внимание",
                                  System.Windows.MessageBoxButton.OK,
                                  System.Windows.MessageBoxImage.Warning);
                return;
            }
            else if (reportRenderResult.Error == ReportRenderResult.RenderError.Unknown)
            {
                DXMessageBox.Show("Неизвестная ошибка при формировании протокола внесения изменений",
                                  "Внимание",
                                  System.Windows.MessageBoxButton.OK,
                                  System.Windows.MessageBoxImage.Warning);
                return;
            }
            // The rendered PDF is attached as a new document and saved at once through the same
            // path as a manual add.
            var document = _documentsManager.AddNewDocument(
                "Протокол внесения изменений",
                FilePathResult,
                "Протокол внесения изменений");
            // The mark and save follow the same steps as OnAddDocument, so the protocol reaches
            // the server without a separate save.
            document.Mark = true;
            SaveData();
        }

        /// <summary>
        /// Each click sorts by the clicked column through the shared comparer, then renumbers the
        /// rows.
        /// </summary>
        private void documentsList_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // The "№" column is never a sort key; it is renumbered after every sort.
            if (e.Column == numberColumn.Index) return;
            // The comparer is attached on the first sort, unless SetDefaultSort has already done
            // so.
            if (documentsList.ListViewItemSorter == null) documentsList.ListViewItemSorter = _itemComparer;
            _itemComparer.ColumnIndex = e.Column;
            ((ListView)sender).Sort();
            RenumerateItems();
        }

        /// <summary>
        /// Fetches the journal data for the first selected document and opens a history window that
        /// is not modal. A null result opens nothing.
        /// </summary>
        private void tsb_History_Click(object sender, EventArgs e)
        {
            if (documentsList.SelectedItems.Count == 0)
                return;
            OrderDocument document = (OrderDocument)documentsList.SelectedItems[0].Tag;
            var data = ServerProxyCommon.Instance.GetWebDocJournalRootData("OrderDocList", document.Id);
            if (data != null)
                new Wnd_History(data)
                {
                    ShowData = true,
                    Title = "История доп. документов заявки",
                    OwnerAny = this
                }.Show();
        }

        /// <summary>
        /// Sends the first selected document to the server to be spread over the order's included
        /// orders, after a permission check.
        /// </summary>
        private void spreadToIncludedOrdersButton_Click(object sender, EventArgs e)
        {
            if (!PermissionSet.LocalPermissions["OrderDoc", "CanSpreadDocumentToIncludedOrders"])
            {
                MessageBox.Show(this, "Недостаточно прав", "Распространение документа на заявки", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return;
            }
            if (documentsList.SelectedItems.Count == 0)
                return;
            OrderDocument document = (OrderDocument)documentsList.SelectedItems[0].Tag;

            // The call takes this order's id and the document's id, and the server does the
            // spreading.
            List<ErrorMessage> errors = ServerProxyCommon.Instance.SpreadOrderDocumentToIncludedOrders(_documentsManager.OrderId, document.Id);

            // The server returns the per-order problems as a list. Null or empty means no errors
            // to show, and no success message is displayed.
            if (errors != null && errors.Any())
            {
                // Any per-order problems are shown together in one results view.
                GeneralMethods.ShowCheckResults(errors);
            }
        }
	}
}
