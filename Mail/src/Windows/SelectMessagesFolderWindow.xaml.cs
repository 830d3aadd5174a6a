/*
 * Modal picker for a MessagesFolder: the user chooses a folder in a tree or, when the constructor
 * allows it, ticks a checkbox that stands for the root. The constructor binds the caller's
 * collection directly, marks the preselected folder and sets up the checkbox. Once ShowDialog
 * returns true the caller reads RootSelected and SelectedMessagesFolder; the latter casts the
 * tree's SelectedItem, so it is null if nothing is selected. The checkbox handlers disable the
 * tree while the box is checked and enable it when unchecked.
 */
using System;
using System.Collections.ObjectModel;

using System.Windows.Controls;
using System.Windows;

using Velvotra.Messages.Entities.MailObjects;

namespace Velvotra.Mail.Windows
{
	/// <summary>
	/// Логика взаимодействия для SelectMessagesFolderWindow.xaml
	/// </summary>
	public partial class SelectMessagesFolderWindow : Window
	{
        #region Поля.

        private ObservableCollection<MessagesFolder> _messagesFolders;

        private bool _allowSelectRoot;

        #endregion

        /// <summary>
        /// Both messagesFolders and selectedMessagesFolder must be non-null; an empty or null title
        /// or checkbox text is replaced by a default Russian caption.
        /// </summary>
        public SelectMessagesFolderWindow(ObservableCollection<MessagesFolder> messagesFolders, MessagesFolder selectedMessagesFolder, 
                                          bool allowSelectNothing, string textOnNothingSelected, string title)
        {
            InitializeComponent();

            if (String.IsNullOrEmpty(title))
                this.Title = "Выбор папки";
            else
                this.Title = title;

            _messagesFolders = messagesFolders;
            // The flag is kept under the root name because selecting nothing is presented to the
            // user as selecting the root.
            _allowSelectRoot = allowSelectNothing;

            // No copy is made: the IsSelected writes below change the caller's own folder objects.
            treeViewMessagesFolders.ItemsSource = _messagesFolders;

            // Clears the flag only on items held directly in the collection.
            foreach (var item in _messagesFolders)
                item.IsSelected = false;//foreach - сбрасываем выделение старого

            // Must come after the reset loop, otherwise the loop would clear this folder's mark
            // too if it is one of those items.
            selectedMessagesFolder.IsSelected = true;//выделяем новый

            if (String.IsNullOrEmpty(textOnNothingSelected))
                CheckBoxSelectRoot.Content = "Выбрать корень";
            else
                CheckBoxSelectRoot.Content = textOnNothingSelected;

            // A collapsed box stays unchecked because of the next line, so RootSelected is false
            // whenever the root option is disallowed.
            CheckBoxSelectRoot.Visibility = _allowSelectRoot ? Visibility.Visible : Visibility.Collapsed;
            CheckBoxSelectRoot.IsChecked = false;//всегда по умолчанию не выбрано.

        }//SelectMessagesFolderWindow()
        /*---------------------------------------------------------------------------------------------------------------*/

        #region Свойства.

        public MessagesFolder SelectedMessagesFolder
        { get { return (MessagesFolder)treeViewMessagesFolders.SelectedItem; } }
        /*---------------------------------------------------------------------------------------------------------------*/


        public bool AllowSelectNothing
        { get { return _allowSelectRoot; } }
        /*---------------------------------------------------------------------------------------------------------------*/

        public bool RootSelected
        { get { return CheckBoxSelectRoot.IsChecked == true; } }
        /*---------------------------------------------------------------------------------------------------------------*/

        #endregion

        private void CheckBoxSelectRoot_Checked(object sender, RoutedEventArgs e)
        { treeViewMessagesFolders.IsEnabled = false; }//CheckBoxSelectRoot_Checked()
        /*---------------------------------------------------------------------------------------------------------------*/

        private void CheckBoxSelectRoot_Unchecked(object sender, RoutedEventArgs e)
        { treeViewMessagesFolders.IsEnabled = true; }//CheckBoxSelectRoot_Unchecked()
        /*---------------------------------------------------------------------------------------------------------------*/

        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        { DialogResult = false; }//ButtonClose_Click()
        /*---------------------------------------------------------------------------------------------------------------*/

        private void ButtonAccept_Click(object sender, RoutedEventArgs e)
        { DialogResult = true; }//ButtonAccept_Click()
        /*---------------------------------------------------------------------------------------------------------------*/

    }//class SelectMessagesFolderWindow
}//Velvotra.Mail.Windows
