/*
 * Static WPF helpers. They map bool to Visibility and save or restore DevExpress grid layouts as
 * XML files under a per-agency folder relative to the current directory.
 */
using System.IO;
using System.Windows;
using DevExpress.Xpf.Grid;

namespace Velvotra.Common.WPF.Tools
{
    public class Utils
    {
        /// <summary>
        /// Subfolder inside each agency folder that holds the layout files.
        /// </summary>
        private const string WND_FOLDER_NAME = "FormParams";

		/// <summary>
		/// Преобразует bool в Visibility
		/// </summary>
		/// <param name="value">Входное значение bool</param>
		/// <returns>Возвращает Visibility = Visible или Collapsed</returns>
		public static Visibility BoolToVisibility(bool value)
		{
			// False maps to Collapsed, so the element takes no layout space.
			return value ? Visibility.Visible : Visibility.Collapsed;
		}

		/// <summary>
		/// Преобразует bool в обратный Visibility
		/// </summary>
		/// <param name="value">Входное значение bool</param>
		/// <returns>Возвращает Visibility = Visible или Collapsed (обратный)</returns>
		public static Visibility InverseBoolToVisibility(bool value)
		{
			return value ? Visibility.Collapsed : Visibility.Visible;
		}

		/// <summary>
		/// Сохраняем параметры гриддов в файл.
		/// </summary>
        public static void SaveGridParams(GridControl gridControl, string fileName, int selectedAuthorizedAgencyId)
        {
            // A null grid makes the call do nothing.
            if (gridControl != null)
            {
                // Agency 7 and "Orders" give Params\7\FormParams\Orders, and ".xml" is appended
                // when saving.
                fileName = string.Format(@"Params\{0}\{1}\{2}", selectedAuthorizedAgencyId, WND_FOLDER_NAME, fileName);
                if (!Directory.Exists(string.Format(@"Params\{0}",selectedAuthorizedAgencyId)))
                {
                    Directory.CreateDirectory(string.Format(@"Params\{0}", selectedAuthorizedAgencyId));
                }
                if (!Directory.Exists(string.Format(@"Params\{0}\{1}", selectedAuthorizedAgencyId, WND_FOLDER_NAME)))
                {
                    Directory.CreateDirectory(string.Format(@"Params\{0}\{1}", selectedAuthorizedAgencyId, WND_FOLDER_NAME));
                }
                gridControl.SaveLayoutToXml(fileName + ".xml");
            }
        }

		public static void LoadGridParams(GridControl gridControl, string fileName, int selectedAuthorizedAgencyId)
		{
            if (gridControl != null)
            {
                fileName = string.Format(@"Params\{0}\{1}\{2}", selectedAuthorizedAgencyId, WND_FOLDER_NAME, fileName);
                // If the file is missing, the grid keeps its current layout.
                if (File.Exists(fileName + ".xml"))
                {
                    // Any exception while restoring is discarded, so a bad layout file does not
                    // stop the caller.
                    try
                    {
                        gridControl.RestoreLayoutFromXml(fileName + ".xml");
                    }
                    catch
                    {
                    }
                }                
            }
        }
    }
}
