using System;
using System.IO;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;

namespace Velvotra.Controls
{
	/// <summary>
	/// Manages a list of small and large icons.  This class also stores a hash table
	/// containing the extensions and a reference to the index of the icon in the
	/// image list.  This means that it will only ever load 1 icon for a specific
	/// type of file.
	/// </summary>
	public class IconListManager
	{
		#region VarDeclaration
		/// <summary>
		/// Small image list.
		/// </summary>
		private ImageList _smallImageList;

		/// <summary>
		/// Large image list.
		/// </summary>
		private ImageList _largeImageList;

		/// <summary>
		/// List of extensions and a referrence to their index in the image list.  
		/// This index is the same for the small and large image lists.
		/// </summary>
		private Hashtable _extensionList = new Hashtable();

		/// <summary>
		/// Default icon, this icon will be displayed if an error occours when reading an icon from a file
		/// </summary>
		private Icon _defaultIcon;
		#endregion

		#region Constructors
		/// <summary>
		/// Standard contructor.  Initialises image list properties.
		/// </summary>
		public IconListManager()
		{
			// 32-bit depth keeps the icons' alpha channel. The 16x16 and 32x32 sizes match the
			// Small and Large sizes IconReader requests, and images of any other size are scaled
			// to ImageSize.
			_smallImageList = new ImageList();
			_smallImageList.ColorDepth = ColorDepth.Depth32Bit;
			_smallImageList.ImageSize = new Size(16,16);

			_largeImageList = new ImageList();
			_largeImageList.ColorDepth = ColorDepth.Depth32Bit;
			_largeImageList.ImageSize = new Size(32,32);

			// Both lists fall back to this icon. If it is null, the Add methods return -1 whenever
			// an icon can't be read.
			_defaultIcon = IconReader.GetIconFromFile("%SystemRoot%\\System32\\shell32.dll",0);
		}

		/// <summary>
		/// Alows an existing image list to be specified.  Useful when two ImageIconLists are needed
		/// and the icons are the same.
		/// </summary>
		/// <param name="smallImageList">Small image list.</param>
		/// <param name="largeImageList">Large image list.</param>
		public IconListManager(ImageList smallImageList, ImageList largeImageList)
		{
			// This constructor leaves _defaultIcon null, so an unreadable icon yields -1. The
			// lists are shared with the caller, and the stored indexes hold only while both lists
			// keep the same count.
			_smallImageList = smallImageList;
			_largeImageList = largeImageList;
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets the small image list.
		/// </summary>
		public ImageList SmallImageList 
		{
			get 
			{
				//Return the image list
				return _smallImageList;
			}
		}

		/// <summary>
		/// Gets the large image list.
		/// </summary>
		public ImageList LargeImageList 
		{
			get 
			{
				//Return the image list
				return _largeImageList;
			}
		}
		#endregion

		#region Private methods
		/// <summary>
		/// Adds a new file extension to the file extension list.  
		/// It also updates the index for the file extension 
		///	referrence in the image lists.
		/// </summary>
		/// <param name="Extension">The extension that needs to be added.</param>
		/// <param name="ImageListPosition">The icon position in the image list.</param>
		private void AddExtension(string Extension, int ImageListPosition)
		{
			// Hashtable.Add throws ArgumentException on a duplicate key. Both callers check
			// ContainsKey first, using the same upper-cased key.
			_extensionList.Add( Extension,
				ImageListPosition);
		}
		#endregion

		#region Public methods
		/// <summary>
		/// Add a file icon to the image list from a specified path,
		/// This is usefull when the file has its own icon.  An example is an
		/// executable file or a link.
		/// </summary>
		/// <param name="filePath">The path to the file that has an icon that we want to get.</param>
		/// <exception cref="FileNotFoundException">The file with the specified path does not exist.</exception>
		/// <returns>Image list index of the added icon.</returns>
		public int AddFileIcon(string filePath)
		{
			//Check if file exists
			if(!File.Exists(filePath)) 
				throw new FileNotFoundException("File does not exist");

			//Get the file extension it is used alot later on.
			string[] name = filePath.Split('.');
			// This takes the text after the last dot, so "C:\a.tar.gz" gives "gz" and
			// "C:\dir.v2\file" gives "v2\file". A path with no dot uses the whole path as its key.
			string fileExt = (string) name.GetValue(name.GetUpperBound(0));

			//A dictionary of file extensions sorted by icon in the image list.
			if(_extensionList.ContainsKey(fileExt.ToUpper()))
				return (int)_extensionList[fileExt.ToUpper()];

			//Get image list index
			int index = _smallImageList.Images.Count;

			//Get the small and large icon
			Icon smallIcon	= IconReader.GetFileIcon(filePath,IconReader.IconSize.Small,false);
			// The result is cached by extension, so every later file with the same extension gets
			// this first file's icon, even executables that carry their own icons.
			Icon largeIcon	= IconReader.GetFileIcon(filePath,IconReader.IconSize.Large,false);

			//Add the small icon or the default icon if the icon could not be read
			if(smallIcon != null)
				_smallImageList.Images.Add(smallIcon);
			else if(_defaultIcon != null)
				_smallImageList.Images.Add(_defaultIcon);
			else
				return -1;

			//Add the large icon or the default icon if the icon could not be read
			if(largeIcon != null)
				_largeImageList.Images.Add(largeIcon);
			else if(_defaultIcon != null)
				_largeImageList.Images.Add(_defaultIcon);
			else
				return -1;

			//Update the extensionlist with the latest changes,
			//use the upper case all the time - this means we won't have
			//the same file types appear twice under different cases
			AddExtension(fileExt.ToUpper(),index);

			//Return the index
			return index;
		}

		/// <summary>
		/// Add a file icon to the image list from a specified extension.
		/// </summary>
		/// <param name="extension">The extension that needs to be added.</param>
		/// <remarks>This function uses the windows registry to search for the extension and its
		/// corrsponding DefaultIcon-key.</remarks>
		/// <returns>Image list index of the added icon.</returns>
		public int AddExtensionIcon(string extension)
		{
			// The key is upper-cased but keeps any leading dot. "xls" therefore shares an entry
			// with AddFileIcon's "XLS", but ".xls" gets a separate one.
			if(_extensionList.ContainsKey(extension.ToUpper()))
				return (int)_extensionList[extension.ToUpper()];

			//Get image list index
			int index = _smallImageList.Images.Count;

			//Get the small and large icon
			Icon smallIcon	= IconReader.GetIconByExtension(extension);
			// The same registry icon is read for both lists, and each list scales its copy to its
			// own ImageSize.
			Icon largeIcon	= IconReader.GetIconByExtension(extension);

			//Add the small icon or the default icon if the icon could not be read
			if(smallIcon != null)
				_smallImageList.Images.Add(smallIcon);
			else if(_defaultIcon != null)
				_smallImageList.Images.Add(_defaultIcon);
			else
				return -1;

			//Add the large icon or the default icon if the icon could not be read
			if(largeIcon != null)
				_largeImageList.Images.Add(largeIcon);
			else if(_defaultIcon != null)
				_largeImageList.Images.Add(_defaultIcon);
			else
				return -1;

			//Update the extensionlist with the latest changes
			AddExtension(extension.ToUpper(),index);

			//Return the index
			return index;
		}

		/// <summary>
		/// Clears the image list and the corrsponding hash table
		/// </summary>
		public void ClearLists()
		{
			// Clearing all three together keeps the stored indexes in step. With shared lists,
			// this also empties the lists used by the other manager, whose table keeps its old
			// entries.
			_smallImageList.Images.Clear();
			_largeImageList.Images.Clear();
			_extensionList.Clear();
		}
		#endregion

	}
}
