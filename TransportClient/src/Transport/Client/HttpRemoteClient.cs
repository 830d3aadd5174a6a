/*
 * Connects to a transport server over .NET Remoting HTTP, trying the configured servers one after
 * another. Init stores the config and the user. Each Next moves the config to its next server,
 * replaces the registered HTTP client channel and points the ITransportMarshal well-known type at
 * the new URL. Connect then gets a proxy at that URL and probes it. SendMessage and GetMessage
 * pass byte arrays through that proxy and turn transport failures into ClientTransportException,
 * with a message built from the exception chain.
 */
using System;
using System.Text;
using System.Reflection;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Proxies;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Http;
using System.Runtime.Serialization;
using Velvotra.XmlConfig;
using Velvotra.Transport.Common;
using Velvotra.Messages;

namespace Velvotra.Transport.Client
{
	/// <summary>
	/// Класс для связи с транспортным сервером по HTTP-протоколу.
	/// </summary>
	public class HttpRemoteClient : INetClient
	{
		#region Private Fields

		private string _userId = string.Empty;
		private HttpRemoteClientConfig _config;
		/// <summary>
		/// Proxy to the server, set by Connect; it stays null until Connect has run.
		/// </summary>
		private ITransportMarshal _remoteService;
		/// <summary>
		/// Built by CreateChannel from the config's current server; Next and Connect both read it.
		/// </summary>
		private string _serverUrl;
		private HttpClientChannel _channel;

		#endregion

		#region INetClient Public Methods

		/// <summary>
		/// Инициализация клиентского класса с использованием конфигурационных настроек.
		/// </summary>
		/// <param name="config">Конфигурационные настройки.</param>
		/// <param name="userId">Имя пользователя.</param>
		public void Init(XConfig config, string userId)
		{
			if(!(config is HttpRemoteClientConfig)) 
			{
				throw new NotSupportedException(string.Format("not supported config: {0}", config.GetType().Name));
			}
			// An empty user name is rejected the same way as null.
			if(userId == null || userId == string.Empty)
			{
				throw new ArgumentNullException("userId");
			}
			_userId = userId;
			_config = (HttpRemoteClientConfig)config;
		}

		/// <summary>
		/// Выбор следующего ресурса.
		/// </summary>
		/// <returns>true - есть возможность выбрать следующий ресурс, false - все ресурсы израсходованы.</returns>
		public bool Next()
		{
			if(_config.NextServer())
			{
				// The old channel must be unregistered before Register overwrites _channel, or it
				// stays registered with no reference left to remove it.
				Unregister();
				Register();
				
				bool fixedTypeRegistered = false;

				// If an entry for ITransportMarshal already exists, it is pointed at the new URL
				// instead of a second entry being registered for the same type.
				WellKnownClientTypeEntry[] entrys = RemotingConfiguration.GetRegisteredWellKnownClientTypes();
				foreach(WellKnownClientTypeEntry entry in entrys)
				{
					if(entry.ObjectType == typeof(ITransportMarshal))
					{
						entry.ApplicationUrl = _serverUrl;
						fixedTypeRegistered = true;
						break;
					}
				}

				if(!fixedTypeRegistered)
				{
					RemotingConfiguration.RegisterWellKnownClientType(typeof(ITransportMarshal), _serverUrl);
				}

				return true;
			}
			return false;
		}

		private void Register()
		{
			CreateChannel();
			SetChannelProxy();
			ChannelServices.RegisterChannel(_channel, false);
		}

		private void Unregister()
		{
			// _channel is cleared only when it is found among the registered channels.
			if(_channel != null)
			{
				foreach(IChannel ichannel in ChannelServices.RegisteredChannels)
				{
					if(ichannel.Equals(_channel))
					{
						ChannelServices.UnregisterChannel(_channel);
						_channel = null;
						break;
					}
				}
			}
		}

		private void CreateChannel()
		{
			_channel = new HttpClientChannel(System.Guid.NewGuid().ToString(), new BinaryClientFormatterSinkProvider());
			_serverUrl = string.Format("http://{0}:{1}/{2}", _config.Current.Address, _config.Current.Port, _config.Current.ServerName);
		}

		private void SetChannelProxy()
		{
			WebProxy proxy = _config.CreateProxy();
			// The proxy is written into a non-public field of the channel; if that field is not
			// found, the channel is left without the proxy.
			FieldInfo channelWrapperFieldInfo = typeof(HttpChannel).GetField("_clientChannel", BindingFlags.Instance | BindingFlags.NonPublic);
			FieldInfo proxyObjectFieldInfo = typeof(HttpClientChannel).GetField("_proxyObject", BindingFlags.Instance | BindingFlags.NonPublic);
			if(proxyObjectFieldInfo != null)
			{
				proxyObjectFieldInfo.SetValue(_channel, proxy);
			}
		}

		public INetConnectResult Connect()
		{
			// ServerInfo of the result holds the server URL, so Next must have returned true first
			// for the URL to be set.
			INetConnectResult result = new INetConnectResult(_serverUrl);
			try 
			{
				_remoteService = (ITransportMarshal)RemotingServices.Connect(typeof(ITransportMarshal), _serverUrl);
				// Proof makes a real round trip, so an unreachable server fails here rather than
				// on the first message. The caught exception types mark the result unsuccessful,
				// and any other type propagates.
				_remoteService.Proof();
			}
			catch(RemotingException exceptionp)
			{
				result.SetError(ExceptionParse(exceptionp));
			}
			catch(SerializationException)
			{
				result.SetError("Сервер возвратил неконсистентные данные.");
			}
			catch(WebException exceptionw)
			{
				result.SetError(ExceptionParse(exceptionw));
			}
			catch(SocketException exceptions)
			{
				result.SetError(ExceptionParse(exceptions));
			}
			catch(TargetInvocationException exceptiont)
			{
				result.SetError(ExceptionParse(exceptiont));
			}
			return result;
		}
		#endregion

		#region ITransportClient Members

		public byte[] SendMessage(byte[] message)
		{
			try 
			{
				// RemotingException is not caught here and reaches the caller unchanged.
				return _remoteService.SendMessage(message);
			}
			catch(SerializationException)
			{
				throw new ClientTransportException("Сервер возвратил неконсистентные данные.");
			}
			catch(WebException exceptionw)
			{
				throw new ClientTransportException(ExceptionParse(exceptionw));
			}
			catch(SocketException exceptions)
			{
				throw new ClientTransportException(ExceptionParse(exceptions));
			}
			catch(TargetInvocationException exceptiont)
			{
				throw new ClientTransportException(ExceptionParse(exceptiont));
			}
		}

		public byte[] GetMessage(byte[] message)
		{
			try
			{
				// The out argument stores the server time reported by the call in
				// ServerTime.TimeInTicks.
				return _remoteService.GetMessage(message, out ServerTime.TimeInTicks);
			}
			catch(SerializationException)
			{
				throw new ClientTransportException("Сервер возвратил неконсистентные данные.");
			}
			catch(WebException exceptionw)
			{
				throw new ClientTransportException(ExceptionParse(exceptionw));
			}
			catch(SocketException exceptions)
			{
				throw new ClientTransportException(ExceptionParse(exceptions));
			}
			catch(TargetInvocationException exceptiont)
			{
				throw new ClientTransportException(ExceptionParse(exceptiont));
			}
		}

        private string ExceptionParse(Exception exception)
        {
            // Walks the InnerException chain. For example, an outer exception with one inner
            // exception gives the header line and then two lines, with the outer message first.
            StringBuilder message = new StringBuilder("Ошибка связи с сервером:");
            for (Exception e = exception; e != null; e = e.InnerException)
            {
                message.Append("\r\n");
                message.Append(e.Message);
            }
            return message.ToString();
        }

		public void Done()
		{
			Unregister();
		}
		#endregion
	}
}
