/*
 * Shows two texts side by side and highlights where they differ. The baseline
 * FlowDocument_PreFillTemplate.xml goes on the left and the edited SubLanguage_Result.xml on the
 * right, both read as plain text. The constructor loads both files and compares them at once, so
 * Wnd_DocEditTemplate must write them first. Lines are compared first and, where they differ,
 * again word by word, with differing words colored orange. The two boxes scroll together.
 */
using Velvotra.Messages.Entities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace Velvotra.Common.WPF.DocTemplates
{
    /// <summary>
    /// Логика взаимодействия для Wnd_DocumentDiff.xaml
    /// </summary>
    public partial class Wnd_DocumentDiff : Window
    {
        public Wnd_DocumentDiff()
        {
            InitializeComponent();
            b_Open_Click(null, null);
            b_Differentiate_Click(null, null);
        }

        /// <summary>
        /// Loading as DataFormats.Text shows the markup as literal text, tags included; the
        /// comparison later passes each line through RemoveTags. FileShare.ReadWrite allows opening
        /// files that another handle still holds open.
        /// </summary>
        private void b_Open_Click(object sender, RoutedEventArgs e)
        {
            using (FileStream fs = System.IO.File.Open(string.Format("{0}\\Documents\\Templates\\{1}", 
              Directory.GetCurrentDirectory(), "FlowDocument_PreFillTemplate.xml"), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                var range = new TextRange(rtb_Original.Document.ContentStart, rtb_Original.Document.ContentEnd);
                range.Load(fs, System.Windows.DataFormats.Text);
            }

            using (FileStream fs = System.IO.File.Open(string.Format("{0}\\Documents\\Templates\\{1}", 
              Directory.GetCurrentDirectory(), "SubLanguage_Result.xml"), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                var range = new TextRange(rtb_Diff.Document.ContentStart, rtb_Diff.Document.ContentEnd);
                range.Load(fs, System.Windows.DataFormats.Text);
            }
        }

        /// <summary>
        /// Takes each box's current text, splits it on CRLF while dropping empty lines, clears both
        /// boxes and rebuilds them line by line. Lines equal after trimming are written
        /// unhighlighted. For a differing line, later edited lines are appended until the text
        /// contains "&lt;/" or the end of either list is reached. localShift counts the appended
        /// lines, so later original lines are compared that far ahead.
        /// </summary>
        private void b_Differentiate_Click(object sender, RoutedEventArgs e)
        {
            System.Collections.Specialized.StringCollection linesOriginal = new System.Collections.Specialized.StringCollection();
            linesOriginal.AddRange(new TextRange(rtb_Original.Document.ContentStart, rtb_Original.Document.ContentEnd).Text.
              Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries));

            System.Collections.Specialized.StringCollection linesEdited = new System.Collections.Specialized.StringCollection();
            linesEdited.AddRange(new TextRange(rtb_Diff.Document.ContentStart, rtb_Diff.Document.ContentEnd).Text.
              Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries));

            rtb_Original.Document.Blocks.Clear();
            rtb_Diff.Document.Blocks.Clear();

            // Example: original [A, B, C] and edited [A, X, Y</p>, C]. At i=0 the lines match. At
            // i=1 B is compared with X, which lacks "</", so Y</p> is appended and localShift
            // becomes 1. At i=2 C meets edited[3], C, and matches. At i=3 both sides are past the
            // end and match as empty strings.
            int count = linesOriginal.Count > linesEdited.Count ? linesOriginal.Count : linesEdited.Count;
            int localShift = 0;
            for (int i = 0; i < count; i++)
            {
                string currentLine1 = i >= linesOriginal.Count ? string.Empty : linesOriginal[i];
                string currentLine2 = (i + localShift) >= linesEdited.Count ? string.Empty : linesEdited[i + localShift];

                if (currentLine1.Trim() == currentLine2.Trim())
                {
                    currentLine1 = currentLine1.RemoveTags();
                    currentLine2 = currentLine2.RemoveTags();
                    AssignTextToTextBox(rtb_Original, currentLine1 + "\r\n", Brushes.White);
                    AssignTextToTextBox(rtb_Diff, currentLine2 + "\r\n", Brushes.White);
                    continue;
                }

                while (i + 1 + localShift < linesEdited.Count
                    && i + 1 + localShift < linesOriginal.Count
                    && !currentLine2.Contains("</"))
                {
                    localShift++;
                    currentLine2 = currentLine2 + "\r\n" + linesEdited[i + localShift];
                    // One line break is added for each merged edited line so the two boxes stay
                    // row-aligned.
                    currentLine1 = currentLine1 + "\r\n";
                }

                currentLine1 = currentLine1.RemoveTags();
                currentLine2 = currentLine2.RemoveTags();

                System.Collections.Specialized.StringCollection words1 = new System.Collections.Specialized.StringCollection();
                words1.AddRange(currentLine1.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries));

                System.Collections.Specialized.StringCollection words2 = new System.Collections.Specialized.StringCollection();
                words2.AddRange(currentLine2.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries));

                DifferentiateText(rtb_Original, rtb_Diff, words1, words2, " ", Brushes.Orange);
                AssignTextToTextBox(rtb_Original, "\r\n", Brushes.White);
                AssignTextToTextBox(rtb_Diff, "\r\n", Brushes.White);
            }
        }

        /// <summary>
        /// Pairs words strictly by index and appends each, plus separator, to its box. A differing
        /// pair is colored brushColour on both sides, and a missing word counts as an empty string.
        /// localShift1 and localShift2 are never changed. So ["a","b","c"] against
        /// ["a","x","b","c"] leaves only "a" white and colors every later pair.
        /// </summary>
        static void DifferentiateText(RichTextBox richTextBox1, RichTextBox richTextBox2,
        System.Collections.Specialized.StringCollection text1, System.Collections.Specialized.StringCollection text2, string separator, SolidColorBrush brushColour)
        {
            int count = text1.Count > text2.Count ? text1.Count : text2.Count;
            int localShift1 = 0;
            int localShift2 = 0;
            for (int i = 0; i < count; i++)
            {
                string currentText1 = i + localShift1 >= text1.Count ? string.Empty : text1[i + localShift1] + separator;
                string currentText2 = i + localShift2 >= text2.Count ? string.Empty : text2[i + localShift2] + separator;

                SolidColorBrush colour = currentText1 == currentText2 ? Brushes.White : brushColour;

                AssignTextToTextBox(richTextBox1, currentText1, colour);
                AssignTextToTextBox(richTextBox2, currentText2, colour);
            }
        }

        /// <summary>
        /// Appends at the end by setting Text on an empty range at ContentEnd; only that new text
        /// gets the background, and only when a brush is given.
        /// </summary>
        static void AssignTextToTextBox(RichTextBox richTextBox, string text, SolidColorBrush brushColour = null)
        {
            TextRange words = new TextRange(richTextBox.Document.ContentEnd, richTextBox.Document.ContentEnd)
            {
                Text = text,
            };

            if (brushColour != null)
            {
                words.ApplyPropertyValue(TextElement.BackgroundProperty, brushColour);
            }
        }

        /// <summary>
        /// Copies the scrolled box's offsets onto the other box; any sender other than rtb_Original
        /// is treated as rtb_Diff.
        /// </summary>
        private void richTextBox_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (sender == rtb_Original)
            {
                rtb_Diff.ScrollToVerticalOffset(e.VerticalOffset);
                rtb_Diff.ScrollToHorizontalOffset(e.HorizontalOffset);
                return;
            }

            rtb_Original.ScrollToVerticalOffset(e.VerticalOffset);
            rtb_Original.ScrollToHorizontalOffset(e.HorizontalOffset);
        }
    }
}
