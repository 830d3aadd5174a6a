/*
 * Shows the messages of one folder in a ListView and reports user actions through three events: a
 * double-click asks for the message to be edited, a selection change publishes the current set of
 * selected messages, and a click on the importance image flips a message's Important flag.
 * Dragging with the left button held carries the selected messages and this control's folder ID as
 * a Move operation. The six column fields are taken by position from the GridView so that other
 * code can reach them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Velvotra.Messages.Entities.MailObjects;

namespace Velvotra.Mail.Controls
{
    public partial class UC_Messages
    {
        #region doublicating Data

        /// <summary>
        /// Filled in the constructor from GridView columns 0 to 5 in this order, so the column
        /// order in the markup must match.
        /// </summary>
        public GridViewColumn ColumnImportant;
        public GridViewColumn ColumnAttachment;
        public GridViewColumn ColumnFrom;
        public GridViewColumn ColumnTo;
        public GridViewColumn ColumnTitle;
        public GridViewColumn ColumnDate;

        #endregion

        /// <summary>
        /// The same collection the caller passed in; it is set as the list's DataContext, so
        /// changes the caller makes to it are what the list shows.
        /// </summary>
        private ObservableCollection<Message> _messages;
        /// <summary>
        /// Kept up to date from each SelectionChanged's removed and added items; the same instance
        /// goes into every MessagesSelectedEventArgs, so receivers see its later changes too.
        /// </summary>
        private ObservableCollection<Message> _selectedMessages;
        private Int64 _messagesFolderID;

        public UC_Messages(Int64 MessagesFolderID, ObservableCollection<Message> messages, ContextMenu contextMenu)
        {
            this.InitializeComponent();
            _messages = messages;
            _messagesFolderID = MessagesFolderID;
            // Columns are taken by index, so a GridView with fewer than six columns makes this
            // constructor throw.
            ColumnImportant = (this.GridViewData as GridView).Columns[0];
            ColumnAttachment = (this.GridViewData as GridView).Columns[1];
            ColumnFrom = (this.GridViewData as GridView).Columns[2];
            ColumnTo = (this.GridViewData as GridView).Columns[3];
            ColumnTitle = (this.GridViewData as GridView).Columns[4];
            ColumnDate = (this.GridViewData as GridView).Columns[5];

            _selectedMessages = new ObservableCollection<Message>();
            ListView.DataContext = _messages;
            // Starts with the first message selected when the folder is not empty.
            if (ListView.Items!=null)
            {
                if (ListView.Items.Count > 0)
                    ListView.SelectedItem = ListView.Items[0];
            }
            // A null menu leaves whatever context menu the ListView already has.
            if (contextMenu != null)
            {
                ListView.ContextMenu = contextMenu;
            }
        }

        public ObservableCollection<Message> Messages
        {
            get { return _messages; }
        }

        public Int64 MessagesFolderID
        {
            get { return _messagesFolderID; }
        }

        /// <summary>
        /// An index at or past the item count falls back to the first row: with 4 items,
        /// SelectMessage(10) selects index 0.
        /// </summary>
        public void SelectMessage(int number)
        {
            if (number<ListView.Items.Count)
                ListView.SelectedIndex = number;
            else
            {
                ListView.SelectedIndex = 0;
            }
        }

        #region Events
        public delegate void MessageImportanceChangedHandler(object sender, MessageImportanceChangedEventArgs e);
        public delegate void MessageToEditHandler(object sender, MessageToEditEventArgs e);
        public delegate void MessagesSelectedHandler(object sender, MessagesSelectedEventArgs e);

        public event MessageToEditHandler MessageToEditEvent;
        public event MessagesSelectedHandler MessagesSelectedEvent;
        public event MessageImportanceChangedHandler MessageImportanceChangedEvent;
        #endregion

        #region EventHandlers

        /// <summary>
        /// Hit-tests the click position to find the row under the image, flips Important on the
        /// bound message itself, then raises MessageImportanceChangedEvent carrying a new Message
        /// built from that item after the flip.
        /// </summary>
        private void Image_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                Point point = e.GetPosition(ListView);
                ListViewItem item = ListView.GetItemAt(point);
                if (item.Content is Message)
                {
                    (item.Content as Message).Important = !(item.Content as Message).Important;
                }
                if (MessageImportanceChangedEvent != null)
                {
                    MessageImportanceChangedEvent(this, new MessageImportanceChangedEventArgs(new Message((Message)item.Content)));
                }
            }
        }

        /// <summary>
        /// Passes the bound message object itself, not a new one, along with this control's folder
        /// ID.
        /// </summary>
        private void ListViewLetterItemDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if ((sender as ListViewItem).Content != null)
            {
                if ((sender as ListViewItem).Content is Message)
                {
                    MessageToEditEvent(this, new MessageToEditEventArgs(((sender as ListViewItem).Content as Message), _messagesFolderID));
                }
            }
        }

        /// <summary>
        /// Updating the set from the removed and added items keeps _selectedMessages in step with
        /// the ListView without rebuilding it.
        /// </summary>
        private void ListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            foreach (Message removedItem in e.RemovedItems)
            {
                _selectedMessages.Remove(removedItem);
            }

            foreach (Message addedItem in e.AddedItems)
            {
                _selectedMessages.Add(addedItem);
            }

            if (MessagesSelectedEvent != null)
            {
                MessagesSelectedEvent(this, new MessagesSelectedEventArgs(_selectedMessages));
            }
        }

        /// <summary>
        /// Any move with the left button down and a non-empty selection starts a drag. SetData
        /// stores each value under its own type, so a drop target reads the message collection and
        /// the Int64 folder ID by type. DoDragDrop blocks until the drop ends.
        /// </summary>
        private void ListView_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                if (_selectedMessages.Count > 0)
                {
                    DataObject dataObject = new DataObject();
                    dataObject.SetData(_selectedMessages);
                    dataObject.SetData(_messagesFolderID);
                    DragDrop.DoDragDrop(sender as ListView, dataObject, DragDropEffects.Move);
                }
            }
        }

        private void ListViewMessagesScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Integer division by 3: one wheel notch with a Delta of 120 moves the offset 40
            // units, and a positive Delta (wheel up) lowers the offset.
            ListViewMessagesScrollViewer.ScrollToVerticalOffset(ListViewMessagesScrollViewer.VerticalOffset - e.Delta / 3);
        }
        #endregion

    }

    /// <summary>
    /// Carries the message to open and the ID of the folder it was shown in.
    /// </summary>
    public class MessageToEditEventArgs : EventArgs
    {
        public Message MessageToEdit { get; set; }
        public Int64 MessagesFolderID { get; set; }

        public MessageToEditEventArgs(Message messageToEdit, Int64 messagesFolderID)
        {
            MessageToEdit = messageToEdit;
            MessagesFolderID = messagesFolderID;
        }
    }

    /// <summary>
    /// Holds the control's live selection collection rather than a snapshot.
    /// </summary>
    public class MessagesSelectedEventArgs : EventArgs
    {
        public ObservableCollection<Message> SelectedMessages;
        public MessagesSelectedEventArgs(ObservableCollection<Message> selectedMessages)
        {
            SelectedMessages = selectedMessages;
        }
    }

    /// <summary>
    /// Built by Image_MouseDown from the message after its Important flag was toggled.
    /// </summary>
    public class MessageImportanceChangedEventArgs : EventArgs
    {
        public Message Message;
        public MessageImportanceChangedEventArgs(Message message)
        {
            Message = message;
        }
    }

    internal static class Extensions
    {
        /// <summary>
        /// Hit-tests at a point relative to the list and climbs visual parents until a ListViewItem
        /// is found; returns null if the climb reaches the top without one.
        /// </summary>
        public static ListViewItem GetItemAt(this ListView listView, Point clientRelativePosition)
        {
            DependencyObject listViewHoveredItem =
                VisualTreeHelper.HitTest(listView, clientRelativePosition).VisualHit;
            while (listViewHoveredItem != null)
            {
                if (listViewHoveredItem is ListViewItem) break;
                listViewHoveredItem = VisualTreeHelper.GetParent(listViewHoveredItem);
            }
            return listViewHoveredItem as ListViewItem;
        }
    }
}
