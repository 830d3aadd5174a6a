/*
 * Client side of an encrypted request/reply transport over WCF HTTP. InitCryptoSystem picks a
 * crypto provider and a server certificate from the singleton config. Connect or ConnectDuplexMode
 * then walks the configured server list until one endpoint accepts. Send or SendDuplex serialize a
 * ServerRequest, encrypt and sign it, dispatch it with retries, and verify and decrypt the
 * ServerReply. Initialization must come before sending, since the crypto helpers read
 * _cryptoProvider and _serverCertificate. In duplex mode this object is registered as a WCF
 * callback, so server pushes arrive in BroadcastToClient, are verified like ordinary replies and
 * are posted to the synchronization context captured at construction.
 */
using Velvotra.Cryptography;
using Velvotra.Cryptography.Providers;
using Velvotra.Messages;
using Velvotra.XmlConfig.CommonConfigs;
using CryptoSystem = Velvotra.XmlConfig.CommonConfigs.CryptoSystem;
using Velvotra.Serialization;
using System;
using Velvotra.Transport.Contracts;
using System.Diagnostics;
using System.ServiceModel;
using System.Security.Cryptography.X509Certificates;
using Velvotra.Common.WcfTools;
using System.ServiceModel.Description;
using System.ServiceModel.Channels;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using System.Text;
using Velvotra.Common;
using System.ComponentModel;
using Velvotra.Transport.Client.WcfHacks;
using System.Net;
using System.Net.Sockets;

namespace Velvotra.Transport.Client
{
    /// <summary>
    /// WCF does not marshal callbacks from the duplex channel to any context; BroadcastToClient
    /// does its own marshalling through syncContext.
    /// </summary>
    [CallbackBehavior(UseSynchronizationContext = false)]
    public class ClientTransportService : IDisposable, ITransportServiceDuplexCallback
    {
        #region Fields

        /// <summary>
        /// Invoker for the plain request/reply contract. Connect sets it, and the duplex dispatch
        /// also uses it as a fallback when no duplex invoker exists, so Connect must have succeeded
        /// before that fallback runs.
        /// </summary>
        private ServiceInvoker<ITransportService> _dispatcherServiceInvoker;

        /// <summary>
        /// Invoker for the duplex contract. It stays null when ConnectDuplexMode could not set up a
        /// callback endpoint, and a null value switches DispatchRequestDuplexMode to the plain
        /// invoker.
        /// </summary>
        private ServiceInvoker<ITransportServiceDuplex> _dispatcherServiceInvokerDuplex;

        /// <summary>
        /// Set by InitCryptoSystem; it signs, encrypts, decrypts and verifies, and Dispose releases
        /// it.
        /// </summary>
        private ICryptoProvider _cryptoProvider;

        /// <summary>
        /// Certificate directory that GetServerCertificate searches by serial number.
        /// </summary>
        private CertificateStore _certStore;

        /// <summary>
        /// Peer certificate used as the encryption recipient for requests and as the verifier for
        /// every reply signature.
        /// </summary>
        private X509Certificate2 _serverCertificate;

        /// <summary>
        /// Shared singleton config. InitCryptoSystem may overwrite its UserId, and every other
        /// reader of ClientTransportConfig.Instance sees that change.
        /// </summary>
        private ClientTransportConfig _config;

        #endregion

        #region Constructors

        public ClientTransportService()
        {
            _config = ClientTransportConfig.Instance;
            // MinValue marks that no server reply has been seen yet; error replies built before
            // the first real reply carry this value.
            ServerUtcTime = DateTime.MinValue;
        }

        public DateTime ServerUtcTime
        {
            get;
            private set;
        }

        #endregion

        #region Public Methods

        public event StatusChangedEventHandler ConnectionStatusChanged;
        public event ServerDuplexReplyEventHandler ServerDuplexReplied;
        public event TransportErrorEventHandler ShowedMessage;
  
        /// <summary>
        /// Captured when the instance is created, so the constructing thread decides where
        /// ServerDuplexReplied handlers run; AsyncOperationManager supplies a default context when
        /// that thread has none.
        /// </summary>
        private SynchronizationContext syncContext = AsyncOperationManager.SynchronizationContext;

        /// <summary>
        /// Must run before Send, SendDuplex or BroadcastToClient. Returns true only when the
        /// provider type string is CryptoPro_2001_DH. Throws when the active system is unknown,
        /// when the server certificate is missing or outside its validity window, or when UserId is
        /// still empty afterwards.
        /// </summary>
        public bool InitCryptoSystem()
        {
            bool isKeyFor2012 = false;

            switch (_config.EncryptionConfig.ActiveSystem)
            {
                case CryptoSystem.CryptoPro:

                    _cryptoProvider = new CryptoProProvider(_config.EncryptionConfig.CryptoPro.ContainerName, false);

                    if (_cryptoProvider.GetProviderType() == "CryptoPro_2001_DH")
                    {
                        isKeyFor2012 = true;
                    }

                    // With UseCryptoSystemInfo set, the user identity becomes the serial number of
                    // the local certificate, replacing any configured UserId.
                    if (_config.UseCryptoSystemInfo)
                    {
                        _config.UserId = _cryptoProvider.GetProviderCertificate().SerialNumber;
                    }

                    _certStore = CertificateStore.OpenFile(_config.EncryptionConfig.CryptoPro.CertStorePath);
                    // The 2012 cases keep this default when their own serial setting is empty, so
                    // a missing 2012 serial falls back to ServerCertificateSerialNumber instead of
                    // failing. Example: provider CryptoPro_2012_512 with an empty
                    // ServerCertificateSerialNumber2012Strong looks up the plain serial.
                    string serverSerialNumber = _config.ServerCertificateSerialNumber;
                    switch (_cryptoProvider.GetProviderType())
                    {
                        case "CryptoPro_2001_DH":
                            serverSerialNumber = _config.ServerCertificateSerialNumber;
                            break;

                        case "CryptoPro_2012_256":
                            if (string.IsNullOrEmpty(_config.ServerCertificateSerialNumber2012))
                                break; 
                            serverSerialNumber = _config.ServerCertificateSerialNumber2012;
                            break;

                        case "CryptoPro_2012_512":
                            if (string.IsNullOrEmpty(_config.ServerCertificateSerialNumber2012Strong))
                                break; 
                            serverSerialNumber = _config.ServerCertificateSerialNumber2012Strong;
                            break;

                        default:
                            serverSerialNumber = _config.ServerCertificateSerialNumber;
                            break;
                    }

                    _serverCertificate = GetServerCertificate(serverSerialNumber);
                    break;

                case CryptoSystem.TestXor:

                    _cryptoProvider = new TestXorProvider();
                    _certStore = new CertificateStore(new X509Certificate2[] { _cryptoProvider.GetProviderCertificate() });

                    _serverCertificate = _cryptoProvider.GetProviderCertificate(); // в этом случае сервер и клиент имеют одинаковые ключи
                    break;

                case CryptoSystem.RSA:

                    // This branch reads the same container name and certificate store path as the
                    // CryptoPro settings section, and has no per-algorithm server serial.
                    _cryptoProvider = new RsaCryptoProvider(_config.EncryptionConfig.CryptoPro.ContainerName);
                    if (_config.UseCryptoSystemInfo)
                    {
                        _config.UserId = _cryptoProvider.GetProviderCertificate().SerialNumber;
                    }

                    _certStore = CertificateStore.OpenFile(_config.EncryptionConfig.CryptoPro.CertStorePath);

                    _serverCertificate = GetServerCertificate(_config.ServerCertificateSerialNumber);
                    break;

                default:
                    throw new ClientTransportException("Не задана система криптографии");
            }

            // Checked after whichever branch ran, so a missing identity fails initialization even
            // when the provider and certificates loaded.
            if (string.IsNullOrEmpty(_config.UserId))
            {
                throw new ClientTransportException("Не задано имя пользователя. Проверьте, пожалуйста, настройки программы.");
            }
            return isKeyFor2012;
        }

        /// <summary>
        /// Looks the serial up in _certStore and checks the validity window against local time.
        /// Each failure becomes a ClientTransportException whose text points the user to settings,
        /// program version or the clock.
        /// </summary>
        private X509Certificate2 GetServerCertificate(string serialNumber)
        {
            X509Certificate2 serverEntry = _certStore.Find(serialNumber);
            if (serverEntry == null)
            {
                throw new ClientTransportException("Не найден сертификат сервера в справочнике сертификатов. Проверьте настройки транспортной системы и убедитесь, что вы используете последнюю версию программы.");
            }
            if (serverEntry.NotBefore > DateTime.Now)
            {
                throw new ClientTransportException("Срок действия сертификата сервера еще не наступил. Убедитесь, что вы используете последнюю версию программы, и проверьте настройки даты и времени на компьютере.");
            }
            if (serverEntry.NotAfter < DateTime.Now)
            {
                throw new ClientTransportException("Истек срок действия сертификата сервера. Убедитесь, что вы используете последнюю версию программы, и проверьте настройки даты и времени на компьютере.");
            }
            return serverEntry;
        }

        private void OnConnectionStatusChanged(TransportServerStatus status, string statusText)
        {
            // Handlers run synchronously on the calling thread, which is the retrying thread when
            // DispatchRequest reports a retry.
            if (ConnectionStatusChanged != null)
            {
                ConnectionStatusChanged(new StatusChangedEventArg(status, statusText));
            }
        }

        private void OnMessageShow(string caption, string message)
        {
            if (ShowedMessage != null)
            {
                ShowedMessage(new TransportErrorEventArgs(caption,message));
            }
        }
        /// <summary>
        /// Tries each configured server in order and keeps the first whose invoker connects. A
        /// TryConnect failure, or an exception thrown after the invoker was created, is appended to
        /// errorMessage as the server name followed by the error text. An exception before the
        /// invoker exists, such as while building the factory, leaves no entry. If no server
        /// connects, the collected text becomes the ClientTransportException message.
        /// </summary>
        public void Connect()
        {
            HttpRemoteClientConfig serversConfig = (HttpRemoteClientConfig)_config.ProtocolConfig;

            StringBuilder errorMessage = new StringBuilder();

            // Reset rewinds the server cursor, so a repeated Connect starts again from the first
            // server.
            serversConfig.Reset();
            while (serversConfig.NextServer())
            {
                HttpServerUnit config = serversConfig.Current;
                try
                {
                    ChannelFactory<ITransportService> dispatcherFactory = CreateDispatcherFactory(config);

                    // The factory delegate lets the invoker create channels on demand; 3 is passed
                    // to the pooled invoker.
                    _dispatcherServiceInvoker = ServiceInvokerFactory.Pooled(() => dispatcherFactory.CreateChannel(), 3);
                    string connectError;
                    if (_dispatcherServiceInvoker.TryConnect(out connectError))
                    {
                        Trace.WriteLine(string.Format("Connected to server {0}", config.ServerName), "[System]");
                        break;
                    }

                    errorMessage.Append(config.ServerName).AppendLine().Append(connectError).AppendLine();

                    // The failed invoker is disposed and nulled, so the final null check reflects
                    // only a successful connection.
                    _dispatcherServiceInvoker.Dispose();
                    _dispatcherServiceInvoker = null;
                }
                catch (Exception ex)
                {
                    if (_dispatcherServiceInvoker != null)
                    {
                        errorMessage.Append(config.ServerName).AppendLine().Append(ex.Message).AppendLine();

                        _dispatcherServiceInvoker.Dispose();
                        _dispatcherServiceInvoker = null;
                    }
                }
            }

            if (_dispatcherServiceInvoker == null)
            {
                throw new ClientTransportException(errorMessage.ToString());
            }
        }

        private ChannelFactory<ITransportService> CreateDispatcherFactory(HttpServerUnit config)
        {
            BasicHttpBinding httpBinding = new BasicHttpBinding();
            // 104857600 bytes is 100 × 1024 × 1024, the cap for the whole message and for any
            // single array.
            httpBinding.MaxReceivedMessageSize = 104857600;
            httpBinding.ReaderQuotas.MaxArrayLength = 104857600;
            // Timeout is read as seconds and applied to all four phases.
            httpBinding.OpenTimeout = TimeSpan.FromSeconds(_config.Timeout);
            httpBinding.CloseTimeout = TimeSpan.FromSeconds(_config.Timeout);
            httpBinding.SendTimeout = TimeSpan.FromSeconds(_config.Timeout);
            httpBinding.ReceiveTimeout = TimeSpan.FromSeconds(_config.Timeout);
            // UseDefaultWebProxy makes the binding go through WebRequest.DefaultWebProxy, which
            // the block below may replace.
            httpBinding.UseDefaultWebProxy = true;

            HttpRemoteClientConfig clientConfig = (HttpRemoteClientConfig)ClientTransportConfig.Instance.ProtocolConfig;

            // Assigning WebRequest.DefaultWebProxy changes a process-wide setting that affects
            // every later request using the default proxy, not only this factory. When Enabled is
            // false the current default is left as it is.
            if (clientConfig.Enabled)
            {
                if (clientConfig.UseSystemProxy)
                {
                    WebRequest.DefaultWebProxy = WebRequest.GetSystemWebProxy();
                }
                else
                {
                    WebRequest.DefaultWebProxy = new WebProxy($"http://{clientConfig.Address}:{clientConfig.Port}");
                }

                if (clientConfig.NeedsAuthentication)
                {
                    WebRequest.DefaultWebProxy.Credentials = new NetworkCredential(clientConfig.UserName, clientConfig.Passowrd);
                }
            }

            var dispatcherUri = $"http://{config.Address}:{config.Port}/Ellelia/{config.ServerName}";

            var dispatcherService = new ServiceEndpoint(
                 ContractDescription.GetContract(typeof(ITransportService)), httpBinding, new EndpointAddress(dispatcherUri));

            // The behavior is attached to the endpoint before the factory is built, so every
            // channel the factory creates carries it.
            dispatcherService.Behaviors.Add(new HttpUserAgentBehavior());
            return new ChannelFactory<ITransportService>(dispatcherService);
        }

        /// <summary>
        /// The reply is processed with the same OnlySign and AnotherSignature flags the request was
        /// built with, so both directions use one mode.
        /// </summary>
        public ServerReply Send(ServerRequest request)
        {
            var encryptedRequest = EncryptAndSignRequest(request);

            var encryptedReply = DispatchRequest(encryptedRequest);

            ServerReply reply = null;

            if (encryptedReply.ErrorMessage != null)
            {
                // A server-side error has no signed content, so the reply is built locally with
                // the last known ServerUtcTime, leaving that property unchanged.
                reply = new ServerReply(ReplyHeader.ServerExecuteError, encryptedReply.ErrorMessage, ServerUtcTime);
            }
            else
            {
                reply = VerifyAndDecryptReply(encryptedReply, encryptedRequest.OnlySign, encryptedRequest.AnotherSignature);
            }

            ServerUtcTime = reply.ServerUtcTime;

            return reply;
        }
        /// <summary>
        /// Retries by recursion. attempt starts at 0 and goes up by one per failure. With
        /// RepeatRequestMaxCount set to 3, the first call and three retries run, each retry after a
        /// 100 ms pause and a Busy status event, and the fourth failure is rethrown. With a count
        /// of 0 the first exception is rethrown at once.
        /// </summary>
        private EncryptedReply DispatchRequest(EncryptedRequest request, int attempt = 0)
        {
            try
            {
                return _dispatcherServiceInvoker.Invoke(s => s.DispatchRequest(request));
            }
            catch (Exception ex)
            {
                attempt++;

                // идет повторное соединение
                if (attempt <= ClientTransportConfig.Instance.RepeatRequestMaxCount)
                {
                    Thread.Sleep(100);
                    OnConnectionStatusChanged(TransportServerStatus.Busy,
                            string.Format("Повторная отправка запроса на сервер... попытка {0}/{1}", attempt, ClientTransportConfig.Instance.RepeatRequestMaxCount));

                    return DispatchRequest(request, attempt);
                }

                throw ex;
            } 
        }

        /// <summary>
        /// In sign-only or another-signature mode, Content is the serialized request in clear;
        /// otherwise it is encrypted for the server certificate. DataSignature always covers the
        /// clear bytes. MessageSignature covers the encrypted Content and is null in the two clear
        /// modes. The certificate serial and thumbprint let the receiver pick the matching client
        /// key.
        /// </summary>
        private EncryptedRequest EncryptAndSignRequest(ServerRequest request)
        {
            byte[] requestBuffer = Serializer.Serialize(request);

            EncryptedRequest encryptedRequest = new EncryptedRequest();
            {
                encryptedRequest.OnlySign = _cryptoProvider.ForSignOnly();
                encryptedRequest.AnotherSignature = _cryptoProvider.ForAnotherSignature();
                encryptedRequest.CryptoProvider = _cryptoProvider.GetProviderType();
                encryptedRequest.CertSerial = _cryptoProvider.GetProviderCertificate().SerialNumber;
                encryptedRequest.CertThumbprint = _cryptoProvider.GetProviderCertificate().Thumbprint;
                if (encryptedRequest.OnlySign || encryptedRequest.AnotherSignature)
                {
                    encryptedRequest.Content = requestBuffer;
                }
                else
                {
                    encryptedRequest.Content = _cryptoProvider.EncryptData(requestBuffer, _serverCertificate);
                }
                encryptedRequest.DataSignature = _cryptoProvider.EvaluateSignature(requestBuffer);
                if (encryptedRequest.OnlySign || encryptedRequest.AnotherSignature)
                {
                    encryptedRequest.MessageSignature = null;
                }
                else
                {
                    encryptedRequest.MessageSignature = _cryptoProvider.EvaluateSignature(encryptedRequest.Content);
                }
            }
            return encryptedRequest;
        }

        /// <summary>
        /// Mirrors EncryptAndSignRequest: decrypts only in full mode, then checks
        /// encryptedReply.Signature over the clear bytes against the server certificate before
        /// deserializing, so an unverified buffer is never turned into a ServerReply.
        /// </summary>
        private ServerReply VerifyAndDecryptReply(EncryptedReply encryptedReply, bool onlySign = false, bool anotherSignature = false)
        {
            byte[] buffer = onlySign || anotherSignature ? encryptedReply.Content : _cryptoProvider.DecryptData(encryptedReply.Content, _serverCertificate);

            if (!_cryptoProvider.VerifySignature(buffer, encryptedReply.Signature, _serverCertificate))
            {
                throw new ClientTransportException("Подпись ответа сервера не верна.");
            }

            // The cast throws InvalidCastException if the payload deserializes to some other type.
            return (ServerReply)Serializer.Deserialize(buffer);
        }

       
        #endregion

        #region Implement IDisposable

        /// <summary>
        /// Each member is nulled after disposal, so a second call does nothing.
        /// </summary>
        public void Dispose()
        {
            if (_dispatcherServiceInvoker != null)
            {
                _dispatcherServiceInvoker.Dispose();
                _dispatcherServiceInvoker = null;
            }

            if (_cryptoProvider != null)
            {
                _cryptoProvider.Dispose();
                _cryptoProvider = null;
            }
        }

        #endregion 

        #region ServerDuplex

        /// <summary>
        /// Same server walk as Connect, but here success means CreateDispatcherFactoryDuplexMode
        /// left a non-null duplex invoker. Any exception from that setup is replaced by a generic
        /// Connect exception. Its message and stack trace are recorded only when an invoker is
        /// still assigned. Returns true or throws ClientTransportException with the collected text.
        /// </summary>
        public bool ConnectDuplexMode()
        {
            HttpRemoteClientConfig serversConfig = (HttpRemoteClientConfig)_config.ProtocolConfig;

            StringBuilder errorMessage = new StringBuilder();

            serversConfig.Reset();
            while (serversConfig.NextServer())
            {
                HttpServerUnit config = serversConfig.Current;

                try
                {
                    try
                    {
                        CreateDispatcherFactoryDuplexMode(config);
                    }
                    catch (Exception)
                    {
                        throw new Exception("Connect");
                    }
                    string connectError = null;
                    if (_dispatcherServiceInvokerDuplex != null)
                    {
                        Trace.WriteLine(string.Format("Connected to server {0}", config.ServerName), "[System]");
                        break;
                    }

                    errorMessage.Append(config.ServerName).AppendLine().Append(connectError).AppendLine();

                    _dispatcherServiceInvokerDuplex?.Dispose();
                    _dispatcherServiceInvokerDuplex = null;
                }
                catch (Exception ex)
                {
                    if (_dispatcherServiceInvokerDuplex != null)
                    {
                        errorMessage.Append(config.ServerName).AppendLine().Append(ex.Message + ex.StackTrace).AppendLine();

                        _dispatcherServiceInvokerDuplex.Dispose();
                        _dispatcherServiceInvokerDuplex = null;
                    }
                }
            }

            if (_dispatcherServiceInvokerDuplex == null)
            {
                throw new ClientTransportException(errorMessage.ToString());
            }

            return true;
        }

        /// <summary>
        /// Returns the first IPv4 address the local host name resolves to, and throws when there is
        /// none.
        /// </summary>
        public static string GetLocalIPAddress()
        {
            var host = Dns.GetHostEntry(Dns.GetHostName());
            foreach (var ip in host.AddressList)
            {
                if (ip.AddressFamily == AddressFamily.InterNetwork)
                {
                    return ip.ToString();
                }
            }
            throw new Exception("Local IP Address Not Found!");
        }
        /// <summary>
        /// Grants the URL reservation to the current Windows user and domain.
        /// </summary>
        public static void AddAddress(string address)
        {
            AddAddress(address, Environment.UserDomainName, Environment.UserName);
        }
        /// <summary>
        /// Runs netsh http add urlacl through the shell with the runas verb, which asks Windows for
        /// elevation, and blocks until netsh exits. Example: domain D and user U give the argument
        /// user=D\U.
        /// </summary>
        public static void AddAddress(string address, string domain, string user)
        {
            string args = $@"http add urlacl url={address} user={domain}\{user}";
            ProcessStartInfo psi = new ProcessStartInfo("netsh", args)
            {
                Verb = "runas",
                CreateNoWindow = true,
                WindowStyle = ProcessWindowStyle.Hidden,
                UseShellExecute = true
            };
            Process.Start(psi).WaitForExit();
        }
        /// <summary>
        /// For each local IPv4 address, tries to open a duplex channel whose callback listener sits
        /// at that address on the server port plus p, with ctx routing server callbacks to this
        /// instance. Success leaves _dispatcherServiceInvokerDuplex set and returns. Running out of
        /// attempts for an address disposes the invoker and moves on to the next address.
        /// </summary>
        private void CreateDispatcherFactoryDuplexMode(HttpServerUnit config)
        {
            WSDualHttpBinding httpBinding = new WSDualHttpBinding(WSDualHttpSecurityMode.None);
            httpBinding.MaxReceivedMessageSize = 104857600;
            httpBinding.ReaderQuotas.MaxArrayLength = 104857600;
            // Receive and inactivity timeouts are infinite, so the idle callback channel stays
            // open between server pushes.
            httpBinding.OpenTimeout = TimeSpan.FromSeconds(30);
            httpBinding.CloseTimeout = TimeSpan.FromSeconds(60);
            httpBinding.SendTimeout = TimeSpan.FromSeconds(_config.Timeout);
            httpBinding.ReliableSession.InactivityTimeout = TimeSpan.MaxValue;
            httpBinding.ReliableSession.Ordered = true;
            httpBinding.ReceiveTimeout = TimeSpan.MaxValue;
            httpBinding.Security.Message.ClientCredentialType = MessageCredentialType.None;

            HttpRemoteClientConfig clientConfig = (HttpRemoteClientConfig)ClientTransportConfig.Instance.ProtocolConfig;

            if (clientConfig.Enabled)
            {
                if (clientConfig.UseSystemProxy)
                {
                    WebRequest.DefaultWebProxy = WebRequest.GetSystemWebProxy();
                }
                else
                {
                    WebRequest.DefaultWebProxy = new WebProxy($"http://{clientConfig.Address}:{clientConfig.Port}");
                }

                if (clientConfig.NeedsAuthentication)
                {
                    WebRequest.DefaultWebProxy.Credentials = new NetworkCredential(clientConfig.UserName, clientConfig.Passowrd);
                }
            }

            var dispatcherUri = $"http://{config.Address}:{config.Port}/Ellelia/{config.ServerName + "Duplex"}";

            foreach (var ip in Dns.GetHostEntry(Dns.GetHostName()).AddressList)
            {
                if (ip.AddressFamily == AddressFamily.InterNetwork)
                {
                    DuplexChannelFactory<ITransportServiceDuplex> channel = new DuplexChannelFactory<ITransportServiceDuplex>(
                        new ServiceEndpoint(ContractDescription.GetContract(typeof(ITransportServiceDuplex)), httpBinding, new EndpointAddress(dispatcherUri)) { Behaviors = { new HttpUserAgentBehavior() } });
                    channel.Endpoint.Binding = httpBinding;
                    // The InstanceContext wraps this object, so the server's callback calls land
                    // in BroadcastToClient.
                    InstanceContext ctx = new InstanceContext(this);
                    ((WSDualHttpBinding)channel.Endpoint.Binding).ReliableSession = new ReliableSession() { InactivityTimeout = TimeSpan.MaxValue, Ordered = true };
                    channel.Endpoint.Binding.SendTimeout = TimeSpan.FromMinutes(10);
                    channel.Endpoint.Binding.ReceiveTimeout = TimeSpan.MaxValue;
                    var myEndpointAddress = new EndpointAddress(new System.Uri(dispatcherUri));
                    // i counts attempts up to 5; p is the offset from the server port for the
                    // local callback listener.
                    var i = 0;
                    var p = 1;
                    while (i < 5)
                    {
                        try
                        {
                            // Example: server port 8080 and p of 1 give a callback listener on
                            // port 8081 under /Ellelia/ followed by the server name and Duplex.
                            httpBinding.ClientBaseAddress = new System.Uri($"http://{ip}:{config.Port + p}/Ellelia/{config.ServerName + "Duplex"}");
                            _dispatcherServiceInvokerDuplex = ServiceInvokerFactory.Pooled(() =>
                                DuplexChannelFactory<ITransportServiceDuplex>.CreateChannel(ctx, httpBinding, myEndpointAddress), 3, false);
                            // A null msg is treated as fatal and rethrown as Connect; an empty msg
                            // means connected; other texts are matched below.
                            _dispatcherServiceInvokerDuplex.TryConnect(out string msg);
                            if (msg == null)
                                throw new Exception("Connect");
                            if (string.IsNullOrEmpty(msg))
                                return;
                            else if (msg.Contains("Другое приложение уже зарегистрировало этот URL-адрес с помощью HTTP.SYS"))
                            {
                                // The URL is already registered with HTTP.SYS, so the next port is
                                // tried without using up an attempt.
                                p++;
                            }
                            else if (msg.Contains($"так как TCP-порт {config.Port + p} используется другим приложением."))
                            {
                                // The TCP port is held by another application, so the next port is
                                // tried, again without counting an attempt.
                                p++;
                            }
                            else if (msg.Contains($"Протоколу HTTP не удалось зарегистрировать URL-адрес http://+:{config.Port + p}/Ellelia"))
                            {
                                // Registration was refused at this port, so the URL is reserved
                                // for the current user through netsh and the same port is retried,
                                // counting one attempt.
                                AddAddress($"http://+:{config.Port + p}/Ellelia/{config.ServerName + "Duplex"}");
                                i++;
                            }
                            else
                                i++;
                        }
                        catch (System.Exception ex)
                        {
                            // The Connect marker is rethrown, which stops every remaining address.
                            // An open timeout adds 5 and ends the loop for this address. Any other
                            // exception drops the invoker and returns, leaving ConnectDuplexMode
                            // to try the next server.
                            if (ex.Message.ToString() == "Connect")
                                throw new Exception("Connect");
                            else if (ex.Message.Contains("Операция открытия не завершилась в течение указанного периода ожидания"))
                                i += 5;
                            else
                            {
                                _dispatcherServiceInvokerDuplex?.Dispose();
                                _dispatcherServiceInvokerDuplex = null;
                                return;
                            }
                        }
                    }
                    // Reached when the attempts for this address ran out without a connection.
                    _dispatcherServiceInvokerDuplex?.Dispose();
                    _dispatcherServiceInvokerDuplex = null;
                }
            }
        }

        /// <summary>
        /// Sends an empty request over the duplex channel. The duplex invoker is used without a
        /// null check, so this needs a successful ConnectDuplexMode.
        /// </summary>
        public void SendImHereDuplex()
        {
            _dispatcherServiceInvokerDuplex.Invoke(s => s.ImHereDuplex(new EncryptedRequest() { }));
        }

        /// <summary>
        /// Same flow as Send, but dispatch goes through DispatchRequestDuplexMode.
        /// </summary>
        public ServerReply SendDuplex(ServerRequest request)
        {
            var encryptedRequest = EncryptAndSignRequest(request);
            var encryptedReply = DispatchRequestDuplexMode(encryptedRequest);
            ServerReply reply = null;
            if (encryptedReply.ErrorMessage != null)
            {
                reply = new ServerReply(ReplyHeader.ServerExecuteError, encryptedReply.ErrorMessage, ServerUtcTime);
            }
            else
            {
                reply = VerifyAndDecryptReply(encryptedReply, encryptedRequest.OnlySign, encryptedRequest.AnotherSignature);
            }
            ServerUtcTime = reply.ServerUtcTime;
            return reply;
        }
        /// <summary>
        /// With a duplex invoker, the request is marked IsDuplex and goes over the duplex channel.
        /// Without one, it is marked non-duplex, tagged with ServerProxyCommon.guid as
        /// ClientSessionId and sent over the plain invoker. Retries follow DispatchRequest, except
        /// that a retry on the fallback path calls the plain invoker once with no further
        /// recursion, so its exception propagates directly.
        /// </summary>
        private EncryptedReply DispatchRequestDuplexMode(EncryptedRequest request, int attempt = 0)
        {
            try
            {
                if (_dispatcherServiceInvokerDuplex == null)
                {
                    request.IsDuplex = false;
                    request.ClientSessionId = ServerProxyCommon.guid.ToString();
                    return _dispatcherServiceInvoker.Invoke(s => s.DispatchRequestDuplex(request));
                }
                else
                {
                    request.IsDuplex = true;
                    return _dispatcherServiceInvokerDuplex.Invoke(s => s.DispatchRequestDuplex(request));
                }
            }
            catch (Exception ex)
            {
                attempt++;

                // идет повторное соединение
                if (attempt <= ClientTransportConfig.Instance.RepeatRequestMaxCount)
                {
                    Thread.Sleep(100);

                    if (_dispatcherServiceInvokerDuplex != null)
                        return DispatchRequestDuplexMode(request, attempt);
                    else
                    {
                        request.IsDuplex = false;
                        request.ClientSessionId = ServerProxyCommon.guid.ToString();
                        return _dispatcherServiceInvoker.Invoke(s => s.DispatchRequestDuplex(request));
                    }
                }
                throw ex;
            }
        }
        /// <summary>
        /// Callback entry point for server pushes. There is no request to copy modes from, so the
        /// provider's current sign-only and another-signature flags decide how the message is
        /// verified and decrypted. A verification failure throws here, before any event is raised.
        /// </summary>
        public void BroadcastToClient(EncryptedReply message)
        {
            ServerReply reply = null;

            if (message.ErrorMessage != null)
            {
                reply = new ServerReply(ReplyHeader.ServerExecuteError, message.ErrorMessage, ServerUtcTime);
            }
            else
            {
                reply = VerifyAndDecryptReply(message, _cryptoProvider.ForSignOnly(), _cryptoProvider.ForAnotherSignature());
            }

            ServerUtcTime = reply.ServerUtcTime;


            // Post queues OnBroadcast on the captured context and returns without waiting for
            // handlers.
            syncContext.Post(OnBroadcast, reply.Value);
        }
        private void OnBroadcast(object message)
        {
            ServerDuplexReplied?.Invoke(new ServerDuplexReplyEventArgs(message));
        }
        #endregion
    }
}
