using System;
using System.ComponentModel;

namespace Velvotra.Common.WPF.Tools.DataSource
{
    /// <summary>
    /// Record state during editing; HasChanges and Unstate filter records by it.
    /// </summary>
    public enum EntityState
	{
        /// <summary>
        /// State cleared after Unstate.
        /// </summary>
        [Browsable(false)]  Unstate = 0,        
        /// <summary>
        /// -1 marks a record that state tracking skips.
        /// </summary>
        [Browsable(false)]  Ignore = -1,

        [Browsable(false)]  Added = 1,
        [Browsable(false)]  Deleted = 2,   
        [Browsable(false)]  Modified = 3, 
        [Browsable(false)]  Unmodified = 4,
        [Browsable(false)]  Unconfirm = 5
    }

	/// <summary>
	/// Bits for RefreshItem and RefreshRange: Append adds missing records, Update updates present
	/// ones; the default sets both.
	/// </summary>
	[Flags]
	public enum EntitySettings
	{
		NotHasSettings = 0x00,
		Append = 0x01,
		Update = 0x02
	}
}
