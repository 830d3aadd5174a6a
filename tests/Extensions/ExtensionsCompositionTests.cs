using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Reflection;
using Velvotra.Common;
using Xunit;

namespace Velvotra.Tests.Extensions
{
    /// <summary>
    /// Расширения конкурсов (*ClientExtension) в папке Extensions сборки, откуда их собирает
    /// CustomUserControl.Compose. Под Mono каталог папки (DirectoryCatalog) не строится и ExtensionManager не создаётся:
    /// их типы ссылаются на окна WPF; поэтому каталог MEF строится по самим типам ExtensionManager, а CheckExtension не вызывается.
    /// </summary>
    public class ExtensionsCompositionTests
    {
        // Extensions рядом с программой: ClientOperator/bin/Debug (тесты в tests/bin/Debug)
        // или $(VELVOTRA_OUT)/bin/ClientOperator/Debug (тесты в $(VELVOTRA_OUT)/bin/Velvotra.Tests/Debug)
        private static readonly string ExtensionsPath = new[]
        {
            Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "ClientOperator", "bin", "Debug", "Extensions"),
            Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "ClientOperator", "Debug", "Extensions")
        }.First(Directory.Exists);

        [Fact]
        public void ExtensionsFolderHoldsTheFiveExtensionsExportedAsIExtension()
        {
            var types = Directory.GetFiles(ExtensionsPath, "*Extension.dll")
                .Select(path => Assembly.LoadFrom(path).GetType(Path.GetFileNameWithoutExtension(path) + ".ExtensionManager"))
                .ToArray();
            // то, по чему DirectoryCatalog берёт часть: [Export(typeof(IExtension))] на типе, реализующем IExtension
            var exported = types.Where(type => type != null && type.GetInterfaces().Contains(typeof(IExtension)) &&
                                               type.GetCustomAttributesData().Any(export => export.AttributeType == typeof(ExportAttribute) &&
                                                                                        Equals(export.ConstructorArguments[0].Value, typeof(IExtension))))
                .Select(type => type.FullName).OrderBy(name => name);
            Assert.Equal(new[]
            {
                "CompetitionLimitedParticipationWelteTroExtension.ExtensionManager",
                "ElectronicAuctionELLELIAClientExtension.ExtensionManager",
                "Open2StageCompetitionELLELIAClientExtension.ExtensionManager",
                "OpenCompetitionELLELIAClientExtension.ExtensionManager",
                "RequestProposalsELLELIAClientExtension.ExtensionManager"
            }, exported);
        }
    }
}
