/*
 * Shows a non-resizable message window whose text is built from caller-supplied fragments. Each
 * fragment becomes its own Run with its own font weight and, in one overload, its own font size.
 * The runs are appended in list order to Block's inlines, so the fragments read as one continuous
 * wrapped paragraph, and the OK button closes messageWindow.
 */
using DevExpress.Xpf.Core;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Velvotra.Common.WPF.Tools.DXMessages
{
    /// <summary>
    /// Логика взаимодействия для MessageWindowWthTextOptions.xaml
    /// </summary>
    public partial class MessageWindowWthTextOptions : DXWindow
    {
        /// <summary>
        /// Стандартное окно сообщений
        /// </summary>
        public MessageWindowWthTextOptions()
        {
            this.InitializeComponent();
            // Wrapping is set before any text is added, so long text breaks across lines; the
            // window itself cannot be resized to make room.
            this.Block.TextWrapping = TextWrapping.Wrap;
            messageWindow.ResizeMode = ResizeMode.NoResize;
        }

        /// <summary>
        /// Стандартное окно сообщений
        /// </summary>
        /// <param name="textBlocks">фрагменты текста и начертание шрифта каждого фрагмента</param>
        public MessageWindowWthTextOptions(List<System.Tuple<string, FontWeight>> textBlocks, string title = "")
        {
            this.InitializeComponent();
            this.Block.TextWrapping = TextWrapping.Wrap;
            messageWindow.Title = title;
            // Each tuple becomes one Run. An empty list leaves Block blank, and a null list throws
            // on enumeration.
            foreach (var item in textBlocks)
            {
                Run run = new Run(item.Item1);
                run.FontWeight = item.Item2;
                Block.Inlines.Add(run);
            }
            messageWindow.ResizeMode = ResizeMode.NoResize;
        }

        /// <summary>
        /// Стандартное окно сообщений
        /// </summary>
        /// <param name="textBlocks">фрагменты текста, начертание и размер шрифта каждого фрагмента</param>
        public MessageWindowWthTextOptions(List<System.Tuple<string, FontWeight, double>> textBlocks, string title = "")
        {
            this.InitializeComponent();
            this.Block.TextWrapping = TextWrapping.Wrap;
            messageWindow.Title = title;
            foreach (var item in textBlocks)
            {
                Run run = new Run(item.Item1);
                run.FontWeight = item.Item2;
                // Item3 is applied as the run's font size, so fragments of, for example, size 12
                // and size 16 can sit in the same line.
                run.FontSize = item.Item3;
                Block.Inlines.Add(run);
            }
            messageWindow.ResizeMode = ResizeMode.NoResize;
        }

        private void btn_OK_Click(object sender, RoutedEventArgs e)
        {
            this.messageWindow.Close();
        }
    }
}
