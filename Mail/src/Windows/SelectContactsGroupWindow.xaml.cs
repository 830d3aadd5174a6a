/*
 * Modal picker that lets the user choose a ContactsGroup from a tree or, when allowed, tick a
 * checkbox meaning the root instead. The constructor binds the caller's own collection, marks the
 * preselected group, and shows or hides the checkbox. The caller reads RootSelected and
 * SelectedContactsGroup after ShowDialog returns true; the latter is the tree's current
 * SelectedItem cast to ContactsGroup, so it is null when nothing is selected. Checking the box
 * disables the tree and unchecking enables it again.
 */
using System;
using System.Collections.ObjectModel;

using System.Windows.Controls;
using System.Windows;

using Velvotra.Messages.Entities.MailObjects;

namespace Velvotra.Mail.Windows
{
	/// <summary>
	/// Логика взаимодействия для SelectContactsGroupWindow.xaml
	/// </summary>
	public partial class SelectContactsGroupWindow : Window
	{
        #region Поля.

        private ObservableCollection<ContactsGroup> _contactsGroups;

        private bool _allowSelectRoot;

        #endregion

        /// <summary>
        /// contactsGroups and selectedContactsGroup must not be null; a null or empty title or
        /// checkbox text falls back to the built-in Russian default.
        /// </summary>
        public SelectContactsGroupWindow(ObservableCollection<ContactsGroup> contactsGroups, ContactsGroup selectedContactsGroup, 
                                         bool allowSelectNothing, string textOnNothingSelected, string title)
        {
            InitializeComponent();

            if (String.IsNullOrEmpty(title))
                this.Title = "Выбор группы";
            else
                this.Title = title;

            _contactsGroups = contactsGroups;
            // Stored under the root name: allowing nothing to be selected is offered to the user
            // as choosing the root.
            _allowSelectRoot = allowSelectNothing;

            // The caller's collection is bound as is, so the IsSelected changes below land on the
            // caller's objects.
            treeViewContacts.ItemsSource = _contactsGroups;

            // Only items directly in the collection are reset here.
            foreach (var item in _contactsGroups)
                item.IsSelected = false;//foreach - сбрасываем выделение старого

            // Runs after the reset so the given group is the one left marked, even when it is one
            // of the items just cleared.
            selectedContactsGroup.IsSelected = true;//выделяем новый

            if (String.IsNullOrEmpty(textOnNothingSelected))
                CheckBoxSelectRoot.Content = "Выбрать корень";
            else
                CheckBoxSelectRoot.Content = textOnNothingSelected;

            // When not allowed the box is collapsed, and since it is also unchecked on the next
            // line, RootSelected stays false.
            CheckBoxSelectRoot.Visibility = _allowSelectRoot ? Visibility.Visible : Visibility.Collapsed;
            CheckBoxSelectRoot.IsChecked = false;//всегда по умолчанию не выбрано.

        }//SelectContactsGroupWindow()
        /*---------------------------------------------------------------------------------------------------------------*/

        #region Свойства.

        public ContactsGroup SelectedContactsGroup
        { get { return (ContactsGroup)treeViewContacts.SelectedItem; } }
        /*---------------------------------------------------------------------------------------------------------------*/


        public bool AllowSelectNothing
        { get { return _allowSelectRoot; } }
        /*---------------------------------------------------------------------------------------------------------------*/

        public bool RootSelected
        { get { return CheckBoxSelectRoot.IsChecked == true; } }
        /*---------------------------------------------------------------------------------------------------------------*/

        #endregion

        private void ButtonAccept_Click(object sender, RoutedEventArgs e)
        { DialogResult = true; }//ButtonAccept_Click()
        /*---------------------------------------------------------------------------------------------------------------*/

        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        { DialogResult = false; }//ButtonClose_Click()
        /*---------------------------------------------------------------------------------------------------------------*/

        private void CheckBoxSelectRoot_Checked(object sender, RoutedEventArgs e)
        { treeViewContacts.IsEnabled = false; }//CheckBoxSelectRoot_Checked()
        /*---------------------------------------------------------------------------------------------------------------*/

        private void CheckBoxSelectRoot_Unchecked(object sender, RoutedEventArgs e)
        { treeViewContacts.IsEnabled = true; }//CheckBoxSelectRoot_Unchecked()
        /*---------------------------------------------------------------------------------------------------------------*/

    }//class SelectContactsGroupWindow
}//Velvotra.Mail.Windows
