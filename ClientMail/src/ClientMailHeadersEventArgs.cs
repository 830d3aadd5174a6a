/*
 * Holds a mailbox name, an array of POP3 list items and a success flag. Unlike ClientMailEventArgs
 * it does not derive from EventArgs, and its items come in as a whole array through a setter
 * rather than a prebuilt collection.
 */
using System;

namespace Velvotra.ClientMail {
    //=========================================
    public class ClientMailHeadersEventArgs {
        #region Constructors
        public ClientMailHeadersEventArgs(string mailBox) {
            // Rejecting null here means Mailbox is never null once an instance exists.
            if (mailBox == null) {
                throw new ArgumentNullException("mailbox");
            }

            _mailBox = mailBox;
        }
        #endregion
        //=========================================
        #region Fields
        private string _mailBox;
        private MailCore.Pop3ListItem[] _items;
        private bool _success; 
        #endregion
        //=========================================
        #region Properties

        public string Mailbox {
            get {
                return _mailBox;
            }
        }

        /// <summary>
        /// Stays null until assigned, and the setter stores the array reference itself.
        /// </summary>
        public MailCore.Pop3ListItem[] Items {
            get {
                return _items;
            }
            set {
                _items = value;
            }
        }

        /// <summary>
        /// Defaults to false until set.
        /// </summary>
        public bool Success {
            get {
                return _success;
            }
            set {
                _success = value;
            }
        }
        #endregion
        //=========================================
    }
}
