/*
 * An About window that shows the program name, the client version, the versions of referenced
 * assemblies and a note on the update mode. A context action copies the version data to the
 * clipboard. The constructor stores the name and the arguments, and each displayed property
 * computes its text whenever it is read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using Velvotra.Starter;

namespace Velvotra.Common.WPF
{
    public partial class Wnd_About : INotifyPropertyChanged
    {
        public Wnd_About(string programName, Arguments applicationArguments)
        {
            // Both values are assigned before InitializeComponent so the bindings find them
            // already set.
            _applicationArguments = applicationArguments;

            ProgramName = programName;
            // The window has a fixed size that the user cannot change.
            ResizeMode = ResizeMode.NoResize;

            InitializeComponent();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Does nothing when no handler is attached.
        /// </summary>
        protected void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        readonly Arguments _applicationArguments;

        public string ProgramName { get; }
        /// <summary>
        /// Takes the version from the WinForms Application.ProductVersion each time the property is
        /// read.
        /// </summary>
        public string ClientVersion => $"Версия: {System.Windows.Forms.Application.ProductVersion}";

        public IEnumerable<string> CompenentsVersionsList
        {
            get
            {
                var result = Assembly.GetExecutingAssembly().GetReferencedAssemblies()
                    .Select(refAsm => $"{refAsm.Name} ({refAsm.Version})").ToList();
                // The sort uses the default string comparer, so entries end up ordered by assembly
                // name.
                result.Sort();

                return result;
            }
        }

        /// <summary>
        /// A null argument set leaves the line empty.
        /// </summary>
        public string ProgramModeText => _applicationArguments?.Contains("no-update") == true
            ? "Проверка обновлений отключена"
            : "";

        #region UI Event handlers

        private void btnClose_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void miCopyServiceData_OnClick(object sender, RoutedEventArgs e)
        {
            // Clipboard.SetText throws when another process holds the clipboard.
            try
            {
                // Copies the version line first, then one component per line.
                Clipboard.SetText(ClientVersion + Environment.NewLine +
                                  string.Join(Environment.NewLine, CompenentsVersionsList));
            }
            catch
            {
                // ignored
            }
        }

        #endregion UI Event handlers
    }
}
