/*
 * Event data carrying a duplex reply object, which handlers can read or replace.
 */
using System;

namespace Velvotra.Transport.Client {
    public class ServerDuplexReplyEventArgs : EventArgs {
        public object Reply { get; set; }

        public ServerDuplexReplyEventArgs(object reply) {
            Reply = reply;
        }
    }
}
