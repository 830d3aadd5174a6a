/*
 * Represents a named server group with certificate serial numbers, a list of servers and a list of
 * update URLs. Parse and ToXElement convert it to and from a "group" XML element with the same
 * attribute and child names. ToCommandCommandLine joins the command-line text of each server.
 * Equality and hashing use Name alone, so two groups with the same name count as equal whatever
 * their servers or certificates.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using Velvotra.XmlConfig;
using VelvotraCommon;

namespace Velvotra.Config
{
    public class ServerGroup
    {
        /// <summary>
        /// Name and cert must not be null. Both collections start empty, so Parse and callers can
        /// add to them straight away.
        /// </summary>
        public ServerGroup(string name, string cert)
        {
            if (name == null) throw new ArgumentNullException("name");
            if (cert == null) throw new ArgumentNullException("cert");

            Name = name;
            CertSerialNumber = cert;
            Servers = new ServerCollection();
            UpdateUrls = new StringCollection();
        }

        public string Name { get; }
        public string CertSerialNumber { get; }
        /// <summary>
        /// This value and the next are optional. When they are null, ToXElement leaves out the
        /// matching attribute, and Parse leaves the property null when the attribute is absent.
        /// </summary>
        public string CertSerialNumber2012 { get; set; }
        public string CertSerialNumber2012Strong { get; set; }
        public StringCollection UpdateUrls { get; }
        public ServerCollection Servers { get; }


        /// <summary>
        /// A missing "name" or "cert" attribute throws an ApplicationException. Children named
        /// "server" go through Server.Parse, and null results are skipped. Children named "update"
        /// add their text only when it is non-empty. Children with any other name are ignored.
        /// </summary>
        public static ServerGroup Parse(XElement el)
        {
            if (!el.Attributes.Contains("name"))
            {
                throw new ApplicationException("server group attribute 'name' not found");
            }
            if (!el.Attributes.Contains("cert"))
            {
                throw new ApplicationException("server group attribute 'cert' not found");
            }
            var g = new ServerGroup(el.Attributes["name"].Value, el.Attributes["cert"].Value);
            if (el.Attributes.Contains("cert2012"))
            {
                g.CertSerialNumber2012 = el.Attributes["cert2012"].Value;
            }
            if (el.Attributes.Contains("cert2012s"))
            {
                g.CertSerialNumber2012Strong = el.Attributes["cert2012s"].Value;
            }

            foreach (XElement sel in el.Elements)
            {
                if (sel.Name == "server")
                {
                    var s = Server.Parse(sel);
                    if (s != null)
                    {
                        g.Servers.Add(s);
                    }
                }

                if (sel.Name == "update")
                {
                    if (!string.IsNullOrEmpty(sel.Value))
                    {
                        g.UpdateUrls.Add(sel.Value);
                    }
                }
            }
            return g;
        }

        public XElement ToXElement()
        {
            var el = new XElement("group");
            el.Attributes.Add(new XAttribute("name", Name));
            el.Attributes.Add(new XAttribute("cert", CertSerialNumber));
            // Skipping null values means a group without these serials reads back with them still
            // null. An empty string is still written and comes back as an empty string.
            if (CertSerialNumber2012 != null)
            {
                el.Attributes.Add(new XAttribute("cert2012", CertSerialNumber2012));
            }
            if (CertSerialNumber2012Strong != null)
            {
                el.Attributes.Add(new XAttribute("cert2012s", CertSerialNumber2012Strong));
            }

            foreach (Server server in Servers)
            {
                el.Elements.Add(server.ToXElement());
            }

            foreach (var uri in UpdateUrls)
            {
                el.Elements.Add(new XElement("update", uri));
            }
            return el;
        }

        public string ToCommandCommandLine()
        {
            var sb = new StringBuilder();
            // Each server's text gets a leading space. For example, servers giving "a" and "b"
            // produce " a b".
            foreach (Server server in Servers)
            {
                sb.AppendFormat(" {0}", server.ToCommandCommandLine());
            }
            return sb.ToString();
        }

        public override bool Equals(object obj)
        {
            if (!(obj is ServerGroup))
            {
                return false;
            }
            return Equals((ServerGroup)obj);
        }

        /// <summary>
        /// Compares only Name, with the ordinal, case-sensitive string ==. The object overload has
        /// already checked the type before calling this one.
        /// </summary>
        public bool Equals(ServerGroup group)
        {
            return group.Name == Name;
        }

        public override int GetHashCode()
        {
            // Based on Name alone, matching Equals.
            return Name.GetHashCode();
        }

        /// <summary>
        /// Lets a group be matched directly against a name string, using the same case-sensitive
        /// comparison as the ServerGroup overload.
        /// </summary>
        public bool Equals(string groupName)
        {
            return groupName == Name;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
