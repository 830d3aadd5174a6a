// MEF part of CustomUserControl: the plug-ins (IExtension) that UC_Competitions / UC_ZMOCompetitions.btnUsersQueries_Click use.
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Reflection;
using System.Windows.Controls;

namespace Velvotra.Common.WPF.Tools.InternalControls
{
    public partial class CustomUserControl : UserControl
    {
        /// <summary>
        /// Папка расширений (сборки *ClientExtension и CompetiotionOrdersLibrary) рядом с программой.
        /// </summary>
        public static readonly string ExtensionsPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Extensions");

        /// <summary>
        /// Расширения ([Export(typeof(IExtension))]), собранные Compose() из папки Extensions.
        /// </summary>
        [ImportMany(typeof(IExtension))]
        public IEnumerable<IExtension> FilePersistenceExtensions { get; set; }

        /// <summary>
        /// Собирает расширения из папки Extensions в FilePersistenceExtensions.
        /// false - папки нет или расширения не загрузились; тогда вызывающий открывает встроенную форму заявок.
        /// </summary>
        protected bool Compose()
        {
            if (!Directory.Exists(ExtensionsPath))
                return false;
            try
            {
                var container = new CompositionContainer(new DirectoryCatalog(ExtensionsPath));
                container.ComposeParts(this);
                return true;
            }
            catch (CompositionException)
            {
                return false;
            }
            catch (ReflectionTypeLoadException)
            {
                return false;
            }
        }
    }
}
