/*
 * A window that hosts a MainWindow built from the user id and parameters, stretched inside its
 * content grid, and forwards its close flag and its closing event to that hosted MainWindow.
 */
using Velvotra.Messages.Entities;
using Velvotra.Messages.Entities.MailObjects;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;

namespace Velvotra.Mail.Windows
{
    /// <summary>
    /// Interaction logic for MailPresent.xaml
    /// </summary>
    public partial class MailPresent : Window
    {
        private MainWindow mw ;

        public MailPresent( string userId, Dictionary<string, object> param )
        {
            InitializeComponent();
            mw = new MainWindow( userId, param );
            mw.HorizontalAlignment = HorizontalAlignment.Stretch;
            mw.HorizontalContentAlignment = HorizontalAlignment.Stretch;


            // The hosted MainWindow only shows once it is added to the content grid.
            gContent.Children.Add( mw );
        }

        public bool CloseMail { get { return mw.CloseMail; } set { mw.CloseMail = value; } }

        private void MailPresent_OnClosing( object sender, CancelEventArgs e )
        {
            // Passes this window's cancel arguments on, so the hosted closing logic gets the
            // chance to cancel this window's close.
            mw.MainWindow_Closing(this, e);
        }
    }
}
