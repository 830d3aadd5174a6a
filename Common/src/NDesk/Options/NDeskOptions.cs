namespace NDesk.Options
{
	/// <summary>
	/// Options type (None, Optional or Required)
	/// </summary>
	public enum OptionValueType
	{
		/// <summary>None (<seealso cref="OptionValueType"/>)</summary>
		None = 0,
		/// <summary>Optional (<seealso cref="OptionValueType"/>)</summary>
		Optional = 1,
		/// <summary>Required (<seealso cref="OptionValueType"/>)</summary>
		Required = 2,
	}

	/// <summary>
	/// Option Action delegate
	/// </summary>
	public delegate void OptionAction<TKey, TValue>(TKey key, TValue value);
}
