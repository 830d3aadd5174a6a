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
		/// <summary>
		/// Без Append и Update записи добавляются как есть, без поиска по UniqueId
		/// </summary>
		NotHasSettings = 0x00,
		Append = 0x01,
		Update = 0x02,
		/// <summary>
		/// По умолчанию: недостающие добавляются, имеющиеся обновляются
		/// </summary>
		Def = Append | Update,
		/// <summary>
		/// Записи принимают все поля переданных: недостающие добавляются, имеющиеся загружаются
		/// </summary>
		SetFields = Append | Update,
		/// <summary>
		/// Найденная запись получает только новый источник, её состояние остаётся
		/// </summary>
		UpdateSource = 0x04,
		/// <summary>
		/// Список очищается перед внесением записей
		/// </summary>
		Clear = 0x08,
		/// <summary>
		/// Всё пришедшее переносится в список как есть (без поиска), как исходное состояние
		/// </summary>
		LoadCached = NotHasSettings,
		/// <summary>
		/// После внесения записей применяются источники, отложенные SetDef
		/// </summary>
		CommitDef = 0x10
	}
}
