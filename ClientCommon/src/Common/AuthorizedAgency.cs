/*
 * Wraps an AuthorizedAgencyMessage and exposes its id, full name, municipal type and default flag
 * as read-only properties, each read from the message on every access.
 */
using System.Windows.Forms;

using Velvotra.Common;
using Velvotra.Messages;

namespace Velvotra.Common
{
    public class AuthorizedAgency
    {
        /// <summary>
        /// Set once in the constructor. A null message makes every property throw when it is read.
        /// </summary>
        private AuthorizedAgencyMessage _message;

        public AuthorizedAgency(AuthorizedAgencyMessage message)
        {
            this._message = message;
        }

        public int Id
        {
            get { return this._message.Id; }
        }

        public string FullName
        {
            get { return this._message.FullName; }
        }

        public int MunicipalType
        {
            get { return this._message.MunicipalType; }
        }

        public bool IsDefault
        {
            get { return this._message.IsDefault; }
        }
    }
}
