namespace Velvotra.Messages.Tools.Enums
{
    /// <summary>
    /// Типы законов
    /// </summary>
    public enum LawTypes
    {
        /// <summary>
        /// Федеральный закон 44 ФЗ
        /// </summary>
        FZ44 = 0,

        /// <summary>
        /// Федеральный закон 223 ФЗ
        /// </summary>
        FZ223 = 1,

		/// <summary>
		/// Публичная компания (на основе 223 ФЗ)
		/// </summary>
		Public = 2,

        /// <summary>
        /// База данных по процедурам, применимым в коммерческих компаниях
        /// </summary>
        Comircial = 3,

        /// <summary>
        /// Другие федеральные законы.
        /// </summary>
        Other = 4
    }
}
