/*
 * Shows messages as icon rows in a details list, closed with an OK button. It is filled one of two
 * ways: AddMessage adds rows tagged with a MessageType, and activating one opens
 * ExpandedMessageForm. FillMessagesForMoveToCompMode instead builds rows from a DataTable with a
 * string Tag, and activating one raises CompetitionDoubleClicked. The activation handler reads
 * MoveToCompMode to choose how to read Tag, so the caller must set that field to match the fill
 * method it used.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Velvotra.Common
{
    public class MessagesListForm : Form
    {
        /// <summary>
        /// When true, items come from FillMessagesForMoveToCompMode with a string Tag, and
        /// activating one raises CompetitionDoubleClicked. When false, every Tag must be a
        /// MessageType. Set this to match how the list was filled.
        /// </summary>
        public bool MoveToCompMode;

        /// <summary>
        /// Owns iconsList, so Dispose frees the images through it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.ListView messagesListView;
        private System.Windows.Forms.ImageList iconsList;
        /// <summary>
        /// The message column; starts 560 wide and is refitted whenever the list is resized.
        /// </summary>
        private System.Windows.Forms.ColumnHeader messageHeader;

        public MessagesListForm()
        {
            InitializeComponent();
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        public bool HasMessage()
        {
            // Counts rows from either fill method.
            return messagesListView.Items.Count > 0;
        }

        /// <summary>
        /// Tag keeps the type so ItemActivate can pass it on to ExpandedMessageForm.
        /// </summary>
        public void AddMessage(string message, MessageType type)
        {
            // The icon comes from MapMessageTypeToIconIndex, so a type with no mapping gets index
            // -1 and shows no icon.
            ListViewItem item = messagesListView.Items.Add(message, MapMessageTypeToIconIndex(type));
            item.ToolTipText = message;
            item.Tag = type;
        }

        public event EventHandler CompetitionDoubleClicked;
        /// <summary>
        /// Expects columns usr, CompCode, Comp_Id, ReestrNumberOS and reason in any casing. Rows
        /// and any user column are added to what the list already holds; nothing is cleared first.
        /// </summary>
        public void FillMessagesForMoveToCompMode(DataTable dt)
        {
            string userColName = "usr";
            string compCodeColName = "CompCode";
            string compIdColName = "Comp_Id";
            string RestrColName = "ReestrNumberOS";
            string reasonColName = "reason";

            // An empty table leaves the list unchanged and its column names are not lowered.
            if (dt.Rows.Count == 0)
            {
                return;
            }

            // Renames the caller's columns to lower case in place, so the lookups below match
            // whatever casing the source used.
            dt.Columns.Cast<DataColumn>().ToList().ForEach(x => { x.ColumnName = x.ColumnName.ToLower(); });
            // A missing column gives -1 here, and reading ItemArray at that index in the loop then
            // throws IndexOutOfRangeException.
            int userColPos = dt.Columns.IndexOf(userColName.ToLower());
            int compCodeColPos = dt.Columns.IndexOf(compCodeColName.ToLower());
            int compIdColPos = dt.Columns.IndexOf(compIdColName.ToLower());
            int restrColPos = dt.Columns.IndexOf(RestrColName.ToLower());
            int reasonColPos = dt.Columns.IndexOf(reasonColName.ToLower());
            // The user header is added only when the rows carry more than one distinct user, yet
            // the user subitem is set on every row.
            if (dt.Rows.Cast<DataRow>().Any(x => !object.Equals(x.ItemArray[userColPos], dt.Rows[0].ItemArray[userColPos])))
            {
                messagesListView.Columns.Add("Пользователь");
            }
            foreach (var row in dt.Rows)
            {
                // Every row gets the warning icon, and its text is code and reason joined by a
                // space, e.g. code "A-7" and reason "X" give "A-7 X".
                ListViewItem item = messagesListView.Items.Add((row as DataRow).ItemArray[compCodeColPos]?.ToString() + " " + (row as DataRow).ItemArray[reasonColPos]?.ToString(), MapMessageTypeToIconIndex(MessageType.Warning));
                // DBNull prints as an empty string, so a missing registry number shows as
                // "{отсутствует}". For example, reason "X" gives "X\r\nРеестровый номер
                // ЕИС:{отсутствует}".
                item.ToolTipText = (row as DataRow).ItemArray[reasonColPos]?.ToString() + "\r\nРеестровый номер ЕИС:" + (((row as DataRow).ItemArray[restrColPos].ToString() == "") 
                    ? "{отсутствует}" 
                    : (row as DataRow).ItemArray[restrColPos].ToString());
                // Tag has the form "id|code", e.g. "15|A-7". Handlers of CompetitionDoubleClicked
                // receive it as sender.
                item.Tag = (row as DataRow).ItemArray[compIdColPos].ToString() + "|" + (row as DataRow).ItemArray[compCodeColPos].ToString();
                item.SubItems.Add((row as DataRow).ItemArray[userColPos].ToString());
            }
        }
        /// <summary>
        /// Indexes follow the order of the images in iconsList (info, warning, critical). -1 shows
        /// no icon.
        /// </summary>
        private int MapMessageTypeToIconIndex(MessageType type)
        {
            switch (type)
            {
                case MessageType.Information:
                    {
                        return 0;
                    }
                case MessageType.Warning:
                    {
                        return 1;
                    }
                case MessageType.Error:
                    {
                        return 2;
                    }
                default:
                    {
                        return -1;
                    }
            }
        }

        private void messagesListView_SizeChanged(object sender, EventArgs e)
        {
            // -2 sizes the single column to fill the remaining list width each time the list is
            // resized.
            messageHeader.Width = -2;
        }

        private void messagesListView_ItemActivate(object sender, EventArgs e)
        {
            // Activation with nothing selected does nothing. MultiSelect is false, so at most one
            // row is selected and index 0 is that row.
            if (messagesListView.SelectedItems.Count == 0)
            {
                return;
            }
            ListViewItem item = messagesListView.SelectedItems[0];
            if (MoveToCompMode == false)
            {
                using (ExpandedMessageForm expandedMessageForm = new ExpandedMessageForm())
                {
                    // Text is the full message, which the expanded form shows with the type from
                    // Tag.
                    expandedMessageForm.SetMessage(item.Text, (MessageType)item.Tag);
                    expandedMessageForm.ShowDialog(this);
                }
            }
            else
            {
                // The sender is the row's "id|code" Tag string, not this form.
                CompetitionDoubleClicked(item.Tag, new EventArgs());
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Disposing the container releases iconsList before the base form disposes the
            // controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Three images load from the form's resource stream in the order info, warning, critical,
        /// matching MapMessageTypeToIconIndex. The list starts with messageHeader as its only
        /// column and anchors to all sides, so it grows with the form. The OK button stays
        /// bottom-right, and as AcceptButton it is clicked when Enter is pressed.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MessagesListForm));
            this.okButton = new System.Windows.Forms.Button();
            this.messagesListView = new System.Windows.Forms.ListView();
            this.messageHeader = new System.Windows.Forms.ColumnHeader();
            this.iconsList = new System.Windows.Forms.ImageList(this.components);
            this.SuspendLayout();
            // 
            // okButton
            // 
            this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.okButton.Location = new System.Drawing.Point(481, 256);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 0;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // messagesListView
            // 
            this.messagesListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.messagesListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.messageHeader});
            this.messagesListView.FullRowSelect = true;
            this.messagesListView.GridLines = true;
            this.messagesListView.Location = new System.Drawing.Point(0, 0);
            this.messagesListView.MultiSelect = false;
            this.messagesListView.Name = "messagesListView";
            this.messagesListView.ShowItemToolTips = true;
            this.messagesListView.Size = new System.Drawing.Size(564, 250);
            this.messagesListView.SmallImageList = this.iconsList;
            this.messagesListView.TabIndex = 1;
            this.messagesListView.UseCompatibleStateImageBehavior = false;
            this.messagesListView.View = System.Windows.Forms.View.Details;
            this.messagesListView.ItemActivate += new System.EventHandler(this.messagesListView_ItemActivate);
            this.messagesListView.SizeChanged += new System.EventHandler(this.messagesListView_SizeChanged);
            // 
            // messageHeader
            // 
            this.messageHeader.Text = "Сообщения";
            this.messageHeader.Width = 560;
            // 
            // iconsList
            // 
            this.iconsList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("iconsList.ImageStream")));
            this.iconsList.TransparentColor = System.Drawing.Color.Magenta;
            this.iconsList.Images.SetKeyName(0, "infoBubble.bmp");
            this.iconsList.Images.SetKeyName(1, "warning.bmp");
            this.iconsList.Images.SetKeyName(2, "CriticalError.bmp");
            // 
            // MessagesListForm
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(564, 285);
            this.Controls.Add(this.messagesListView);
            this.Controls.Add(this.okButton);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(262, 162);
            this.Name = "MessagesListForm";
            this.Text = "Отчет";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
