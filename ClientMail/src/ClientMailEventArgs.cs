/*
 * Carries the name of a mailbox together with two lists of strings and a success flag, as event
 * data. Both public ways to build it go through the protected constructor, so the lists always
 * exist. The name is fixed once built, while the flag can be set afterwards.
 */
using System;
using System.Collections.Specialized;

namespace Velvotra.ClientMail {
    //===========================================
    public class ClientMailEventArgs : EventArgs {
        //===========================================
        #region Constructors
        protected ClientMailEventArgs() {
            // Because the public constructor chains here first, Receivers and Mails are never null
            // and start out empty.
            _mails = new StringCollection();
            _receivers = new StringCollection();
        }
        //===========================================
        public ClientMailEventArgs(string mailbox): this(){
            // The name is not checked, so a null mailbox is stored as given.
            _mailbox = mailbox;
        }
        #endregion
        //===========================================
        #region Fields
        private bool _success;
        private string _mailbox;
        private StringCollection _receivers;
        private StringCollection _mails; 
        #endregion
        //===========================================
        #region Properties
        public StringCollection Receivers {
            get {
                return _receivers;
            }
        }

        public StringCollection Mails {
            get {
                return _mails;
            }
        }

        public string Mailbox {
            get {
                return _mailbox;
            }
        }
        
        /// <summary>
        /// Starts false and stays so until some code sets it.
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
        //===========================================
    }
}
