/*
 * Turns a DevExpress ButtonEdit into a file drop target. ApplyFileDnD stores the callback, the
 * single-file flag and the filename patterns in the editor's Tag as a three-element array, which
 * the Get helpers read back by index, and hooks the drag events. DragEnter and Drop both take the
 * dropped paths, remove .lnk files and keep names matching any pattern. They reject an empty
 * result, entries that are not files, and more than one file when only one is allowed. DragEnter
 * shows the verdict as hint text and colour, Drop calls the callback only when every check passes,
 * and DragLeave restores the default hint.
 */
using DevExpress.Xpf.Editors;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Text.RegularExpressions;

namespace Velvotra.Common.WPF.Tools
{
    public class FileDnD_Border_Helper
    {
        private static readonly Brush DefColor = Brushes.LightGray;
        private static readonly Brush OkColor = Brushes.LightGreen;
        private static readonly Brush ErrorColor = Brushes.LightPink;
        /// <summary>
        /// Default hint text, shown when idle, after the cursor leaves and after a drop.
        /// </summary>
        private const string DefText = "Перетащите сюда файлы для добавления";

        private static void SetTextBorder(ButtonEdit inpbrd, string text)
        {
            inpbrd.NullText = text;
        }

        private static Action<string[]> GetAction(ButtonEdit brd)
        {
            return ((object[])brd.Tag)[0] as Action<string[]>;
        }
        private static bool GetAllowMoreOne(ButtonEdit brd)
        {
            return (bool)((object[])brd.Tag)[1];
        }

        private static string[] GetAllowedFormatsRegex(ButtonEdit brd)
        {
            return ((object[])brd.Tag)[2] as string[];
        }

        public static void ApplyFileDnD(ButtonEdit inpbrd, Action<string[]> dropaction, bool allowMoreOne, string[] allowedFormatsRegex)
        {
            // Tag order must match the indices read by GetAction, GetAllowMoreOne and
            // GetAllowedFormatsRegex; replacing Tag elsewhere breaks the handlers.
            inpbrd.Tag = new object[] { dropaction, allowMoreOne, allowedFormatsRegex };

            inpbrd.Focusable = true;
            inpbrd.Background = DefColor;
            inpbrd.NullText = DefText;
            inpbrd.AllowDrop = true;
            inpbrd.Drop += inpbrd_Drop;
            inpbrd.DragEnter += inpbrd_DragEnter;
            inpbrd.DragLeave += inpbrd_DragLeave;
        }

        private static void ResetHintForBrd(ButtonEdit brd)
        {
            SetTextBorder(brd, DefText);
            brd.Background = DefColor;
        }

        private static void inpbrd_DragLeave(object sender, DragEventArgs e)
        {
            ResetHintForBrd(sender as ButtonEdit);
        }
        
        private static bool HasFolders(string[] inparr)
        {
            // Counts entries that exist as files and are not directories; any other entry, whether
            // a folder or a missing path, makes the result true.
            if (inparr.Where(x => File.Exists(x) && !Directory.Exists(x)).ToArray().Length != inparr.Length)
            {
                return true;
            }
            return false;
        }

        private static string[] GetFileArrayFrom(DragEventArgs e)
        {
            List<string> result = null;
            try
            {
                if (e.Data.GetDataPresent(DataFormats.FileDrop))
                {
                    result = (e.Data.GetData(DataFormats.FileDrop, true) as string[]).ToList();
                }

                // Null is returned, never an empty array, when nothing usable was dropped.
                if (result == null || result.Count == 0)
                {
                    return null;
                }

                for (int i = 0; i < result.Count; i++)
                {
                    if (File.Exists(result[i]))
                    {
                        // Existing files ending in .lnk, in any case, are removed, and i steps
                        // back so the element shifted into slot i is not skipped.
                        if (result[i].ToLower().EndsWith(".lnk"))
                        {
                            // не обрабатывается этот формат

                            try
                            {
                                throw new Exception();
                            }
                            catch
                            {
                                result.RemoveAt(i);
                                i--;
                            }
                        }
                    }
                }

                if (result.Count == 0)
                {
                    return null;
                }

                return result.ToArray();
            }
            catch
            {
                return null;
            }
        }

        private static string[] FiltrateIncorectFormats(string[] allowedFormatsRegex, string[] files)
        {
            // With no patterns every file passes; null input stays null.
            if (allowedFormatsRegex == null || allowedFormatsRegex.Length == 0 || files == null)
                return files;

            List<string> arrayOfAllowedFiles = new List<string>();

            foreach (var f in files)
            {
                bool ok = false;
                foreach (var reg in allowedFormatsRegex)
                {
                    // Patterns match anywhere in the full path unless anchored, ignoring case; for
                    // example \.pdf$ accepts C:\a\b.PDF.
                    if (Regex.IsMatch(f, reg, RegexOptions.IgnoreCase))
                    {
                        ok = true;
                        break;
                    }
                }
                if (ok)
                {
                    arrayOfAllowedFiles.Add(f);
                }
            }

            return arrayOfAllowedFiles.ToArray();
        }


        /// <summary>
        /// The checks run in the same order as in Drop, so the hint shown on entry predicts whether
        /// the drop will be accepted.
        /// </summary>
        private static void inpbrd_DragEnter(object sender, DragEventArgs e)
        {
            var inpbrd = sender as ButtonEdit;

            string[] arrayOfFiles = GetFileArrayFrom(e);
            arrayOfFiles = FiltrateIncorectFormats(GetAllowedFormatsRegex(inpbrd), arrayOfFiles);

            if (arrayOfFiles == null || arrayOfFiles.Length == 0)
            {
                SetTextBorder(inpbrd, "Операция невозможна");
                inpbrd.Background = ErrorColor;
                return;
            }

            if (HasFolders(arrayOfFiles))
            {
                SetTextBorder(inpbrd, "Папки не поддерживаются");
                inpbrd.Background = ErrorColor;
                return;
            }

            if (!GetAllowMoreOne(inpbrd))
            {
                if (arrayOfFiles.Length > 1 || HasFolders(arrayOfFiles))
                {
                    SetTextBorder(inpbrd, "Только по одному файлу");
                    inpbrd.Background = ErrorColor;
                    return;
                }
            }

            SetTextBorder(inpbrd, "Принять");
            inpbrd.Background = OkColor;
        }

        private static void inpbrd_Drop(object sender, DragEventArgs e)
        {
            var inpbrd = sender as ButtonEdit;


            string[] arrayOfFiles = GetFileArrayFrom(e);
            arrayOfFiles = FiltrateIncorectFormats(GetAllowedFormatsRegex(inpbrd), arrayOfFiles);

            if (arrayOfFiles == null || arrayOfFiles.Length == 0)
            {
                ResetHintForBrd(inpbrd);
                return;
            }

            if (HasFolders(arrayOfFiles))
            {
                ResetHintForBrd(inpbrd);
                return;
            }

            if (!GetAllowMoreOne(inpbrd))
            {
                if (arrayOfFiles.Length > 1 || HasFolders(arrayOfFiles))
                {
                    ResetHintForBrd(inpbrd);
                    return;
                }
            }

            // The hint is reset before the callback runs.
            SetTextBorder(inpbrd, DefText);
            inpbrd.Background = DefColor;

            GetAction(inpbrd)(arrayOfFiles);
        }
    }
}
