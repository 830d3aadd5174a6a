/*
 * Holds client HTTP settings under the "HttpRemoteClient" config section: proxy options that
 * CreateProxy turns into a WebProxy, and a list of server units that callers walk with a cursor.
 * AddServer fills the list and reshuffles it after each add. To try servers in turn, call Reset,
 * then call NextServer until it returns false, reading Current after each true result.
 */
using Velvotra.XmlConfig;
using System;
using System.ComponentModel;
using System.Net;

namespace Velvotra.Transport.Client {
    public class HttpRemoteClientConfig:XConfig {
        int _size;
        HttpServerUnit[] _serverUnits = new HttpServerUnit[16];
        /// <summary>
        /// Cursor into _serverUnits; -1 means before the first unit, so Current throws until
        /// NextServer has been called.
        /// </summary>
        int _current = -1;
        Random _random = new Random();

        public HttpRemoteClientConfig():base("HttpRemoteClient") {
        }

        public bool Enabled { get; set; }

        [DefaultValue(false)]
        public bool NeedsAuthentication { get; set; }
        [DefaultValue(false)]
        public bool UseSystemProxy { get; set; }
        [DefaultValue("")]
        public string Address { get; set; }
        [DefaultValue(0)]
        public int Port { get; set; }
        [DefaultValue("")]
        public string UserName { get; set; }
        [DefaultValue("")]
        public string Passowrd { get; set; }

        public void SetProxySettings( bool enabled, bool useDefault, bool authentication, string address, int port, string user, string password ) {
            Enabled = enabled;
            UseSystemProxy = useDefault;
            NeedsAuthentication = authentication;
            Address = address;
            Port = port;
            UserName = user;
            Passowrd = password;
        }

        /// <summary>
        /// Прокси по настройкам (системный или заданный адресом); null, если прокси не включен.
        /// </summary>
        public WebProxy CreateProxy() {
            if ( !Enabled )
                return null;

            // With UseSystemProxy set, Address and Port are ignored and the system default proxy
            // is used instead.
            WebProxy proxy = UseSystemProxy ? WebProxy.GetDefaultProxy() : new WebProxy(Address, Port);
            if ( NeedsAuthentication )
                proxy.Credentials = new NetworkCredential(UserName, Passowrd);

            return proxy;
        }

        public HttpServerUnit Current {
            get {
                // Example: with three units, after Reset the cursor is -1 and this throws; three
                // NextServer calls give indices 0, 1, 2, and a fourth moves it to 3, which throws
                // again.
                if ( _current < 0 || _current >= _size )
                    throw new ArgumentOutOfRangeException( "http server unit out of range" );

                return _serverUnits[_current];
            }
        }
        public void AddServer(string address, string port, string uri) {
            // The array holds 16 slots, and _size counts the filled ones from the front.
            _serverUnits[_size++] = new HttpServerUnit(address, XParser.Int32Parse(port), uri);
            // With two or more units, this makes _size random swaps of two slots and skips draws
            // whose indices match; the cursor stays put, so adding during a walk changes which
            // unit Current returns.
            if ( _size > 1 ) {
                for ( int i = 0; i < _size; i++ ) {
                    int n1 = _random.Next(0, _size);
                    int n2 = _random.Next(0, _size);
                    if ( n1 == n2 )
                        continue;

                    HttpServerUnit unit = _serverUnits[n1];
                    _serverUnits[n1] = _serverUnits[n2];
                    _serverUnits[n2] = unit;
                }
            }
        }

        public int Count {
            get { return _size; }
        }
        /// <summary>
        /// Advances first, then reports whether the new index still points at a filled slot.
        /// </summary>
        public bool NextServer() {
            ++_current;
            return _current < _size;
        }
        public void Reset() {
            _current = -1;
        }

        protected override void AfterRead() {
        }

        protected override void BeforeWrite() {
        }
    }

    public class HttpServerUnit {
        /// <summary>
        /// Duplex values are optional and stay null or 0 when omitted; the DefaultValue attributes
        /// below do not assign values themselves.
        /// </summary>
        public HttpServerUnit(string address, int port, string serverName, string addressDuplex = null, int portDuplex = 0, string serverNameDuplex = null) { 
            Address = address;
            Port = port;
            ServerName = serverName;

            AddressDuplex = addressDuplex;
            PortDuplex = portDuplex;
            ServerNameDuplex = serverNameDuplex;
        }

        [DefaultValue("127.0.0.1")]
        public string AddressDuplex { get; private set; }
        [DefaultValue(6000)]
        public int PortDuplex { get; private set; }
        [DefaultValue("Transport")]
        public string ServerNameDuplex { get; private set; }

        [DefaultValue("127.0.0.1")]
        public string Address { get; private set; }
        [DefaultValue(6000)]
        public int Port { get; private set; }
        [DefaultValue("Transport")]
        public string ServerName { get; private set; }
    }
}
