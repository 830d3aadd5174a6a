/*
 * Drives client startup. The constructor reads command-line switches. Init loads the host and
 * client configuration, checks the TEMP folder, and copies the selected server group, the proxy
 * settings and the certificate serial numbers into the transport configuration.
 * InitServerConnection then connects and authorizes through ServerProxyCommon, and InitClient
 * installs the start data the server returns. Loading, creating and saving the configuration are
 * left to a derived class through abstract methods. An optional outbound named pipe carries
 * connection status lines and an exit notice to another process, and RunStarter relaunches this
 * executable's arguments through Starter.exe.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Forms;
using System.IO;
using System.IO.Pipes;
using System.Text;
using System.Reflection;
using System.Diagnostics;
using Velvotra.Config;
using Velvotra.Cryptography;
using Velvotra.Cryptography.Providers;
using Velvotra.Messages;
using Velvotra.Security;
using Velvotra.Starter;
using Velvotra.Transport.Client;
using Velvotra.XmlConfig;
using CommonConfigs = Velvotra.XmlConfig.CommonConfigs;

namespace Velvotra.Common
{
    public abstract class ClientStarter
    {
        private readonly Arguments _args;
        public Arguments Arguments { get { return _args; } }

        /// <summary>
        /// These are relative defaults. The host and config switches replace them, and LoadConfig
        /// rewrites the config name to a full path.
        /// </summary>
        private string _configFileName = "config.xml";
        private string _hostConfigFileName = "host.xml";
        /// <summary>
        /// Filled by LoadHostsConfig during Init and null until then, so members that read it need
        /// Init first.
        /// </summary>
        private HostConfig _host;
        // имя группы серверов
        private string _serverGroupName;
        /// <summary>
        /// Created only when a pipeName switch is given, and connected in Init; while it stays
        /// null, SendMessage writes nothing.
        /// </summary>
        private NamedPipeClientStream _messagePipe;

        public ClientStarter(string[] cmdline)
        {
            _args = new Arguments(cmdline);
            if (_args.Contains("host"))
            {
                _hostConfigFileName = _args["host"];
            }
            if (_args.Contains("config"))
            {
                _configFileName = _args["config"];
            }
            if (_args.Contains("group"))
            {
                // Surrounding double quotes are trimmed; without the switch the value stays null
                // and is passed as is to SetActiveServerGroup.
                _serverGroupName = _args["group"].Trim(new[] {'"'});
            }
            if (_args.Contains("pipeName"))
            {
                // The pipe is write-only and targets the local machine; it is only created here,
                // and the connection waits for Init.
                _messagePipe = new NamedPipeClientStream(".", _args["pipeName"], PipeDirection.Out);
            }
        }

        /// <summary>
        /// Plain switch flags; nothing in this class reads RunByStarter or NeedConfigure.
        /// </summary>
        public bool RunByStarter
        {
            get { return _args.Contains("run"); }
        }

        public bool NeedConfigure
        {
            get { return _args.Contains("configure"); }
        }

        public void Init()
        {
            // Hosts are loaded before the client config, and LoadConfig may create a default
            // config file when none exists.
            LoadHostsConfig();

            LoadConfig();

            // On first run the proxy takes the system parameters and the flag is cleared and saved
            // at once, so this happens once per config file.
            if (ClientConfig.Instance.FirstRun)
            {
                ClientConfig.Instance.Proxy.UseSystemParameters();
                ClientConfig.Instance.FirstRun = false;
                WriteConfig(_configFileName);
            }

            try
            {
                // Waits up to 1000 ms. A timeout is swallowed, leaving the pipe unconnected so
                // later SendMessage calls write nothing; other errors still propagate.
                _messagePipe?.Connect(1000);
            }
            catch (TimeoutException)
            {
            }

            // Fails when no group is selected or the group has no servers; with a null group the
            // first test already decides.
            if (_host.SelectedServerGroup == null || _host.SelectedServerGroup?.Servers.Count <= 0)
            {
                throw new ApplicationException("В выбранной группе серверов отсутствуют данные. Проверьте, пожалуйста, настройки соединения.");
            }

            // проверка доступа к папке TEMP
            TempDirectoryAccessTest();

            // The cast throws InvalidCastException if the transport holds a different protocol
            // config type.
            var protocolConfig = (HttpRemoteClientConfig) ClientConfig.Instance.Transport.ProtocolConfig;

            var proxy = ClientConfig.Instance.Proxy;
            foreach (var server in _host.SelectedServerGroup.Servers)
            {
                // Every server of the group is registered in order with its address, port and uri
                // parameters.
                protocolConfig.AddServer(server.Parameters["address"], server.Parameters["port"], server.Parameters["uri"]);
            }

            if (proxy.UseProxy)
            {
                // Credentials are only requested when the proxy needs authentication and none were
                // saved. With a proxy-auth switch they come from the proxy-user, proxy-password
                // and save-proxy-password switches, and no dialog is shown.
                if (proxy.Authentication && !proxy.SavePassword)
                {
                    if (_args.Contains("proxy-auth"))
                    {
                        proxy.User = _args["proxy-user"];
                        proxy.Password = _args["proxy-password"];
                        proxy.SavePassword = _args.Contains("save-proxy-password");
                    }
                    else
                    {
                        RequestProxyCredentials(proxy);
                    }

                    // The config is rewritten only when saving the password was chosen; otherwise
                    // the credentials are kept for this run only.
                    if (proxy.SavePassword)
                    {
                        WriteConfig(_configFileName);
                    }
                }
                // Applied even when the dialog was cancelled, in which case the previous user and
                // password are passed.
                protocolConfig.SetProxySettings(proxy.UseProxy, proxy.UseDefault, proxy.Authentication, proxy.Address, proxy.Port, proxy.User, proxy.Password);
            }

            // серийный номер службного сертификата
            ClientTransportConfig.Instance.ServerCertificateSerialNumber = _host.SelectedServerGroup.CertSerialNumber;

            // The first serial number is always copied, even when empty, while the two 2012 serial
            // numbers only overwrite the transport values when the group provides them.
            if (!string.IsNullOrEmpty(_host.SelectedServerGroup.CertSerialNumber2012))
            {
                ClientTransportConfig.Instance.ServerCertificateSerialNumber2012 = _host.SelectedServerGroup.CertSerialNumber2012;
            }

            if (!string.IsNullOrEmpty(_host.SelectedServerGroup.CertSerialNumber2012Strong))
            {
                ClientTransportConfig.Instance.ServerCertificateSerialNumber2012Strong = _host.SelectedServerGroup.CertSerialNumber2012Strong;
            }
        }

        // WPF dialog in its own method, so that Init runs (and is compiled) where WPF is absent.
        private static void RequestProxyCredentials(HttpProxyConfig proxy)
        {
            Wnd_HttpProxyAuth wndAuth = new Wnd_HttpProxyAuth(proxy.Address, proxy.User);
            // ShowDialog returns a nullable bool, so both false and null count as cancel and leave
            // the proxy fields unchanged.
            if (wndAuth.ShowDialog() == true)
            {
                proxy.User = wndAuth.GetUser();
                proxy.Password = wndAuth.GetPassword();
                proxy.SavePassword = wndAuth.SavePassword();
            }
        }

        /// <summary>
        /// Any I/O or permission error here propagates out of Init and stops startup.
        /// </summary>
        private void TempDirectoryAccessTest()
        {
            var tempDirectory = Path.GetTempPath();
            Trace.WriteLine($"TEMP directory: {tempDirectory}", "[System]");
            if (!Directory.Exists(tempDirectory))
            {
                Directory.CreateDirectory(tempDirectory);
            }
            // GetTempFileName already creates an empty file; writing the 16 GUID bytes and
            // deleting the file exercises both write and delete rights.
            var testFile = Path.GetTempFileName();
            var testBuffer = Guid.NewGuid().ToByteArray();
            File.WriteAllBytes(testFile, testBuffer);
            File.Delete(testFile);
            Trace.WriteLine("TEMP access test complete!", "[System]");
        }

        public void Close()
        {
            // Handlers are detached only if the proxy singleton exists, since Close can run when
            // InitServerConnection never did.
            if (ServerProxyCommon.Instantiated)
            {
                ServerProxyCommon.Instance.ConnectionStatusChanged -= ConnectionStatusChanged;
                ServerProxyCommon.Instance.TransportError -= ShowMessage;
            }

            // The exit notice has to go out before the pipe is disposed; afterwards SendMessage
            // sees null and writes nothing.
            SendMessage("__clientExit");
            if (_messagePipe != null)
            {
                _messagePipe.Dispose();
                _messagePipe = null;
            }
        }

        public void InitServerConnection()
        {
            // Handlers are attached before Connect, so events raised from Connect onward are
            // already handled.
            ServerProxyCommon.Instantiate();
            ServerProxyCommon.Instance.ConnectionStatusChanged += ConnectionStatusChanged;
            ServerProxyCommon.Instance.TransportError += ShowMessage;
            ServerProxyCommon.Instance.Connect();

            // Login and password mode repeats a login dialog until the server accepts; otherwise
            // the certificate alone is used.
            if (ClientTransportConfig.Instance.UseLoginPassword)
            {
                AuthorizeWithLoginPassword();
            }
            else
            {
                AuthorizeWithCertificateOnly();
            }
        }

        private void AuthorizeWithCertificateOnly()
        {
            // Depending on the active crypto system, a key container may first be chosen
            // interactively; cancelling the chooser throws.
            if (ClientTransportConfig.Instance.EncryptionConfig.ActiveSystem == CommonConfigs.CryptoSystem.CryptoPro)
            {
                PrepareCryptoProCredentials();
            }

            if (ClientTransportConfig.Instance.EncryptionConfig.ActiveSystem == CommonConfigs.CryptoSystem.RSA)
            {
                PrepareRsaCredentials();
            }

            // InitCryptoSystem reports whether the certificate uses the older simple signature.
            // Past the cutoff coded below this throws; before it, only a warning box is shown, so
            // the box is never reached after the cutoff.
            var simpleSignatureUsed = ServerProxyCommon.Instance.InitCryptoSystem();

            // показываем окно на период отмены 3410 и до перехода на Crypto Pro PKI
            if (DateTime.Now > new DateTime(2020, 1, 1))
            {
                if (simpleSignatureUsed)
                {
                    throw new ClientTransportException(
                        "Ваш сертификат был выпущен в соответствии с ГОСТ Р 34.10-2001, который прекратил действие с 1.01.2020");
                }
            }

            if (simpleSignatureUsed)
            {
                MessageBox.Show("Ваш сертификат был выпущен в соответствии с ГОСТ Р 34.10-2001, который прикратит действие с 1.01.2020", "Внимание", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void PrepareRsaCredentials()
        {
            var config = ClientTransportConfig.Instance;
            if (config.EncryptionConfig.CryptoPro.SelectContainerOnStart)
            {
                var selectedContainer = RsaCryptoProvider.ShowSelectContainerDialog();
                if (selectedContainer == null)
                {
                    throw new ApplicationException("Действие отменено пользователем.");
                }

                config.EncryptionConfig.CryptoPro.ContainerName = selectedContainer;
            }
        }

        private void PrepareCryptoProCredentials()
        {
            var config = ClientTransportConfig.Instance;
            if (config.EncryptionConfig.CryptoPro.SelectContainerOnStart)
            {
                config.EncryptionConfig.CryptoPro.ContainerName = SelectCryptoProContainer();
            }
        }

        /// <summary>
        /// Null from the dialog is treated as cancel and becomes an ApplicationException that
        /// aborts the connection.
        /// </summary>
        private string SelectCryptoProContainer()
        {
            var selectedContainer = CryptoProProvider.ShowSelectContainerDialog();
            if (selectedContainer == null)
            {
                throw new ApplicationException("Действие отменено пользователем.");
            }

            return selectedContainer;
        }

        /// <summary>
        /// The first dialog shows no error; after a failed Authorize, its error text appears in the
        /// next dialog. The crypto system is reinitialized before every attempt, and cancel throws.
        /// </summary>
        private void AuthorizeWithLoginPassword()
        {
            string error = null;
            do
            {
                if (!RequestLoginInfo(error))
                {
                    throw new ApplicationException("Действие отменено пользователем.");
                }

                ServerProxyCommon.Instance.InitCryptoSystem();
            } while (!ServerProxyCommon.Instance.Authorize(out error));
        }

        private bool RequestLoginInfo(string error)
        {
            using (var login = new LoginForm())
            {
                if (error != null)
                {
                    login.AddError(error);
                }

                // On OK the configuration is saved before the attempt, so the entered values
                // persist even if authorization then fails.
                if (login.ShowDialog() == DialogResult.OK)
                {
                    WriteConfig(_configFileName);
                    return true;
                }
                return false;
            }
        }

        public void InitClient()
        {
            // A null result aborts startup. Otherwise permissions, the optional Parameters and
            // Setting tables, and the global info are installed in that order.
            ClientInitialInfo info = ServerProxyCommon.Instance.FetchClientInitialInfo();
            // Ошибка загрузки информации
            if (info == null)
            {
                throw new ApplicationException("Ошибка загрузки стартовых данных");
            }

            PermissionSet.LocalPermissions = info.PermissionSet;

            // Each table is optional; when one is missing, the existing Parameters.Instance or
            // Settings table is left as it was.
            if (info.UserInfo.Tables.Contains("Parameters"))
            {
                Parameters.Instance = new Parameters();
                Parameters.Instance.LoadParameters(info.UserInfo.Tables["Parameters"]);
            }

            if (info.UserInfo.Tables.Contains("Setting"))
            {
                Settings.SettingsTable = info.UserInfo.Tables["Setting"];
            }

            GlobalClientInfo.Initialize(info);
            // The watcher is only notified for a positive count of ready report requests.
            if (info.ReadyReportRequests > 0)
            {
                ReportRequestsWatcher.NewRequests(info.ReadyReportRequests);
            }
        }

        /// <summary>
        /// Absolute names are kept, and relative ones resolve against the current directory; for
        /// example, config.xml becomes config.xml in the current directory.
        /// </summary>
        private void DetermineConfigFileLocate(string fileName)
        {
            // по специальным каталогам не ищем, так как используем XCOPY-deployment
            if (Path.IsPathRooted(fileName))
            {
                _configFileName = fileName;
            }
            else
            {
                _configFileName = Path.GetFullPath(fileName);
                File.Exists(_configFileName);
            }
        }

        private void LoadHostsConfig()
        {
            _host = new HostConfig();
            _host.Load(_hostConfigFileName);
            // Without a group switch, null is passed as the group name.
            _host.SetActiveServerGroup(_serverGroupName);
        }

        public void LoadConfig()
        {
            DetermineConfigFileLocate(_configFileName);
            // An existing file is loaded, and a missing default file is created by the derived
            // class. A missing file named by the config switch is an error, so a wrong path never
            // quietly yields a fresh config.
            if (File.Exists(_configFileName))
            {
                Trace.WriteLine($"Load config: {_configFileName}", "[System]");
                InitConfig(_configFileName);
            }
            else if (!_args.Contains("config"))
            {
                Trace.WriteLine($"Create config: {_configFileName}");
                CreateConfig(_configFileName);
            }
            else
            {
                throw new ApplicationException($"Неверно указан файл конфигурации: '{_configFileName}'");
            }
        }

        public void Configure()
        {
            LoadConfig();

            XConfig config = GetConfig();

            // The derived class's own settings page is registered under its config type's GUID
            // before the shared pages are registered.
            Wnd_Settings.AddClientConfigGui(config.GetType().GUID, GetGUI());
            SetConfigGui();

            var wnd = new Wnd_Settings(config);
            // Each save from the window writes back to the resolved config file.
            wnd.SaveConfig += gui_SaveConfig;

            wnd.ShowDialog();
        }

        /// <summary>
        /// Needs no instance; each call maps a shared config type's GUID to its settings control.
        /// </summary>
        public static void SetConfigGui()
        {
            Wnd_Settings.AddClientConfigGui(typeof(ClientTransportConfig).GUID, new UC_ClientTransportSetting());
            Wnd_Settings.AddClientConfigGui(typeof(ClientConfig).GUID, new UC_ClientCommonSetting());
            Wnd_Settings.AddClientConfigGui(typeof(CommonConfigs.CryptoConfig).GUID, new UC_CryptoSetting());
            Wnd_Settings.AddClientConfigGui(typeof(HttpProxyConfig).GUID, new UC_ProxySetting());
            Wnd_Settings.AddClientConfigGui(typeof(PopupConfig).GUID, new UC_PopupSettings());
        }

        private void gui_SaveConfig(object sender, EventArgs e)
        {
            WriteConfig(_configFileName);
        }

        private void SendMessage(string message)
        {
            if (_messagePipe != null)
            {
                // The lock serializes writes from status events and Close, so two messages cannot
                // interleave. The null and connection checks are repeated inside it because Close
                // can clear the field.
                lock (this)
                {
                    if (_messagePipe?.IsConnected ?? false)
                    {
                        // Each message is UTF-8 text followed by CR LF (bytes 13 and 10), one
                        // message per line.
                        var ba = Encoding.UTF8.GetBytes(message);
                        _messagePipe.Write(ba, 0, ba.Length);
                        _messagePipe.WriteByte(13);
                        _messagePipe.WriteByte(10);
                    }
                }
            }
        }

        private void ShowMessage(TransportErrorEventArgs e)
        {
            Controls.ErrorMessageBox.Show(null, e.Message, e.Caption);
        }

        /// <summary>
        /// Every connection status change is forwarded as one line over the pipe.
        /// </summary>
        private void ConnectionStatusChanged(StatusChangedEventArg e)
        {
            SendMessage(e.StatusText);
        }

        /// <summary>
        /// Starter.exe is looked up relative to the current directory. The current executable's
        /// path goes in --exec, followed by this process's own arguments joined with spaces, each
        /// quoted where needed so it arrives as one argument.
        /// </summary>
        public void RunStarter()
        {
            // If the updater is missing, FileNotFoundException is thrown before any process is
            // started.
            if (!File.Exists("Starter.exe"))
            {
                throw new FileNotFoundException("Не найден файл системы обновления клиента");
            }

            var argsBuilder = new StringBuilder();
            argsBuilder.AppendFormat("--exec=\"{0}\" ", Assembly.GetEntryAssembly().Location);

            var args = Environment.GetCommandLineArgs();
            // Index 0 is this program's own path, already passed in --exec, so copying starts at
            // 1.
            for (int i = 1; i < args.Length; i++)
            {
                if (i > 1)
                {
                    argsBuilder.Append(' ');
                }
                argsBuilder.Append(QuoteArgument(args[i]));
            }

            ProcessStartInfo info = new ProcessStartInfo("Starter.exe") {Arguments = argsBuilder.ToString()};
            // Starts the updater without waiting for it.
            Process.Start(info);
        }

        /// <summary>
        /// Follows the Windows command-line parsing rules, where backslashes matter only before a
        /// quote. A plain non-empty argument passes unchanged, and an empty one becomes "". For
        /// example, say "hi" becomes "say \"hi\"", and C:\my dir\ becomes "C:\my dir\\", with the
        /// trailing backslash doubled so it does not escape the closing quote.
        /// </summary>
        private static string QuoteArgument(string arg)
        {
            if (arg.Length > 0 && arg.IndexOfAny(new[] {' ', '\t', '"'}) < 0)
            {
                return arg;
            }

            var sb = new StringBuilder("\"");
            int backslashes = 0;
            foreach (char c in arg)
            {
                if (c == '\\')
                {
                    backslashes++;
                    continue;
                }
                // A run of n backslashes before a quote becomes 2n+1, keeping them literal and
                // escaping the quote; backslashes anywhere else are copied as they are.
                sb.Append('\\', c == '"' ? backslashes * 2 + 1 : backslashes);
                backslashes = 0;
                sb.Append(c);
            }
            sb.Append('\\', backslashes * 2).Append('"');
            return sb.ToString();
        }

        /// <summary>
        /// Derived classes supply the storage: InitConfig loads an existing file, CreateConfig
        /// makes a new one and WriteConfig saves, each given the resolved path.
        /// </summary>
        protected abstract void InitConfig(string fileName);
        protected abstract void CreateConfig(string fileName);
        protected abstract void WriteConfig(string fileName);

        /// <summary>
        /// These feed Configure: GetConfig returns the object edited in the settings window, and
        /// GetGUI returns the client's own settings page.
        /// </summary>
        protected abstract XConfig GetConfig();
        protected abstract UC_ConfigPage GetGUI();        
    }
}
