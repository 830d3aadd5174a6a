/*
 * Shows a tree of MessageInTreeView items and, on each selection, a fresh UC_Message for the
 * chosen item's Message in the MessageViewer panel. The constructor binds the tree to an empty
 * collection, and a caller fills it later through SetMessagesToDisplay, which binds a copy of the
 * list it is given.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

using Velvotra.Mail.Objects;
using Velvotra.Mail.Controls;
using Velvotra.Mail.CommonData;

using Velvotra.Messages.Entities.MailObjects;

namespace Velvotra.Mail.Windows
{
	/// <summary>
	/// Логика взаимодействия для MessageStoryWindow.xaml
	/// </summary>
	public partial class MessageStoryWindow : Window
	{
        #region Поля.

        private CommonData.CommonData _commonData;

        private MessageInTreeView mitvInitialTest = new MessageInTreeView();
        private UC_Message uc_message = new UC_Message(new Message());

        private Message _message = new Message();

        private ObservableCollection<MessageInTreeView> _initialMessagesInTreeView = new ObservableCollection<MessageInTreeView>();

        #endregion

        public MessageStoryWindow(Message message, CommonData.CommonData commonData)
        {
            InitializeComponent();

            _commonData = commonData;

            // Only the ID of the passed message is used; the stored object is a new Message built
            // from what CommonData.GetMessage returns.
            _message = new Message(_commonData.GetMessage(message.ID));

            treeViewMessages.ItemsSource = _initialMessagesInTreeView;
        }//MessageStoryWindow()
        /*---------------------------------------------------------------------------------------------------------------*/

        #region Методы.

        public void SetMessagesToDisplay(ObservableCollection<MessageInTreeView> messagesToDisplay)
        {
            // The new collection takes the caller's items, so later adding to or removing from the
            // caller's list does not change the tree.
            _initialMessagesInTreeView = new ObservableCollection<MessageInTreeView>(messagesToDisplay);

            // Rebinding is required because ItemsSource still refers to the previous collection
            // object.
            treeViewMessages.ItemsSource = _initialMessagesInTreeView;
        }//SetMessagesToDisplay()
        /*---------------------------------------------------------------------------------------------------------------*/

        #endregion

        private void treeViewMessages_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Clearing first means a deselection leaves the viewer empty and a new selection never
            // stacks a second control.
            MessageViewer.Children.Clear();

            if (e.NewValue != null)
            {
                // Every tree item is expected to be a MessageInTreeView; any other type throws
                // InvalidCastException here.
                MessageInTreeView mitv = (MessageInTreeView)e.NewValue;

                if (uc_message == null)
                    uc_message = new UC_Message(mitv.Message);
                else
                    uc_message = new UC_Message(mitv.Message);

                MessageViewer.Children.Add(uc_message);
            }//if (e.NewValue != null)
        }//treeViewMessages_SelectedItemChanged()
        /*---------------------------------------------------------------------------------------------------------------*/

    }//class MessageStoryWindow
}//Velvotra.Mail.Windows
