using System;

namespace Velvotra.Common.WPF.Tools
{
	/// <summary>
	/// Selection state of an item and its children.
	/// </summary>
	public interface ISelectedObject
    {
        /// <summary>
        /// Выделен
        /// </summary>
        bool IsSelected { get; set; }
        
        /// <summary>
		/// Инвертировать выделение 'IsSelect'
		/// </summary>
		void InvertSelection();
		/// <summary>
		/// Sets the selection of all items to the given value.
		/// </summary>
		void SelectAllItems(Boolean val);

        /// <summary>
        /// Null when the children are selected only in part.
        /// </summary>
        bool? SelectedState { get; }
    }
}
