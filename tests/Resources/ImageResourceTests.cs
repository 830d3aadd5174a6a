/*
 * Checks that pack URIs of PNG images resolve inside the built assemblies. A regex splits each URI
 * into an assembly name and a path, the assembly's WPF resource table is read, and the stream
 * found there must begin with the PNG signature. The URIs come from the hammer icon and from the
 * compiled contracts register markup, which is scanned as text for the same pattern.
 */
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace Velvotra.Tests.Resources
{
    public class ImageResourceTests
    {
        /// <summary>
        /// Group 1 takes the assembly name and group 2 the .png path;
        /// /ResourcesLibrary;component/Icons/hammer_icon.png gives ResourcesLibrary and
        /// Icons/hammer_icon.png.
        /// </summary>
        static readonly Regex ComponentUri = new Regex(@"/([\w.]+);component/([\w/.]+\.png)", RegexOptions.IgnoreCase);

        // The WPF resources of an assembly (<name>.g.resources), keyed by lower-cased path.
        static Hashtable WpfResources(string assemblyName)
        {
            var assembly = Assembly.Load(assemblyName);
            var table = new Hashtable();
            using (var reader = new ResourceReader(assembly.GetManifestResourceStream(assemblyName + ".g.resources")))
                foreach (DictionaryEntry entry in reader)
                    table[entry.Key] = entry.Value;
            return table;
        }

        static void AssertPngResource(string uri)
        {
            var match = ComponentUri.Match(uri);
            // A missing key gives null from the Hashtable, and the next assertion reports that
            // null together with the URI.
            var stream = WpfResources(match.Groups[1].Value)[match.Groups[2].Value.ToLowerInvariant()] as Stream;
            Assert.True(stream != null, uri + " is not in the build");
            var signature = new byte[4];
            stream.Read(signature, 0, 4);
            // Code page 28591 maps each byte to the character of the same value, so the four bytes
            // can be compared with the string directly.
            Assert.Equal("\x89PNG", Encoding.GetEncoding(28591).GetString(signature));
        }

        [Fact]
        public void The_hammer_icon_and_every_image_of_the_contracts_register_markup_load_from_the_built_assemblies()
        {
            // MainForm.DirectoryMenus/MainForm.HelpDeskAndLinks/Wnd_CoopCompTemplateEdit give this icon to the windows they open.
            AssertPngResource("pack://application:,,,/ResourcesLibrary;component/Icons/hammer_icon.png");

            // The URIs as the contracts register's compiled markup holds them.
            var baml = (Stream)WpfResources("ClientOperator")["src/wpf/contracts/uc_contractsdirectory.baml"];
            // The binary markup is read through the same one-byte-per-character encoding so that
            // the regex can find the URIs among its bytes.
            var text = Encoding.GetEncoding(28591).GetString(new BinaryReader(baml).ReadBytes((int)baml.Length));
            var uris = ComponentUri.Matches(text).Cast<Match>().Select(m => m.Value).Distinct().ToList();
            // At least 20 distinct URIs are required, so a scan that finds few or none fails
            // instead of passing with nothing checked; the message lists what was found.
            Assert.True(uris.Count >= 20, string.Join(", ", uris));
            foreach (var uri in uris)
                AssertPngResource(uri);
        }
    }
}
