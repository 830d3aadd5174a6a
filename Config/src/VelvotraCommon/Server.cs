/*
 * Holds one server's connection settings as a name-to-value map of strings. Parse copies every
 * attribute of an element into the map, ToXElement writes the map back as a "server" element, and
 * ToCommandCommandLine joins it into command-line text. ServerCollection is an empty Collection
 * subclass for a group's servers.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Velvotra.XmlConfig;

namespace VelvotraCommon
{
    /// <summary>
    /// Сервер группы: параметры подключения (address, port, uri, ...) — атрибуты элемента "server".
    /// </summary>
    public class Server
    {
        public Server()
        {
            Parameters = new Dictionary<string, string>();
        }

        public Dictionary<string, string> Parameters { get; }

        public static Server Parse(XElement el)
        {
            var server = new Server();
            foreach (XAttribute attribute in el.Attributes)
            {
                // A repeated attribute name overwrites the earlier value.
                server.Parameters[attribute.Name] = attribute.Value;
            }
            return server;
        }

        public XElement ToXElement()
        {
            var el = new XElement("server");
            foreach (var parameter in Parameters)
            {
                el.Attributes.Add(new XAttribute(parameter.Key, parameter.Value));
            }
            return el;
        }

        public string ToCommandCommandLine()
        {
            // Values are joined without quoting: {address=host, port=80} gives "address=host
            // port=80", in the dictionary's enumeration order.
            return string.Join(" ", Parameters.Select(p => p.Key + "=" + p.Value));
        }
    }

    /// <summary>
    /// Список серверов группы
    /// </summary>
    public class ServerCollection : Collection<Server>
    {
    }
}
