namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Sum is never null, while Quantity and Price may be, so a position must still report a Sum
    /// when they are missing. Id is a plain int with no null state.
    /// </summary>
    public interface ISubstantiationPosition
        {
            /// <summary>
            /// Признак удаления позиции
            /// </summary>
            bool IsDeleted { get; }

            /// <summary>
            /// Является ли препаратом
            /// </summary>
            bool DrugPurchase { get; }

            /// <summary>
            /// Имеет ЖНВЛП
            /// </summary>
            bool HasJnvlp { get; }

            /// <summary>
            /// Имеет медицинское изделие
            /// </summary>
            bool HasMedicalDevice { get; }

            /// <summary>
            /// Количественная настройка (Нет-вариативно, ТИЦ-множитель, Да-количество, (Пусто)-нет настрйки)
            /// </summary>
            bool HasNumericAmount { get; }

            /// <summary>
            /// Id позиции из МЦО
            /// </summary>
            int Id { get; }

            /// <summary>
            /// Цена ед. медицинского изделия
            /// </summary>
            decimal? MedicalDevicePrice { get; }
            
            /// <summary>
            /// Наименование позиции
            /// </summary>
            string Name { get; }
            /// <summary>
            /// These are display strings; as reference types, any of them may be null.
            /// </summary>
            string JnvlpName { get; }
            string MedicamentalFormName { get; }
            string DosageGrlsValue { get; }
            string EnumName { get; }
            string OkpdName { get; }
            string MnnName { get; }


            /// <summary>
            /// Количество (ТИЦ - множитель, Да - количество, остальное в паре с HasNumericAmount: "фасовки", "цена", ...)
            /// </summary>
            decimal? Quantity { get; }

            /// <summary>
            /// Цена ТИЦ/розничная МП/базовая ОБ
            /// </summary>
            decimal? Price { get; }

            /// <summary>
            /// Сумма (в НДС)
            /// </summary>
            decimal Sum { get; }
            /// <summary>
            /// SubPrice is the only price with a setter; Price itself changes only through
            /// SetPrice.
            /// </summary>
            decimal? SubPrice { get; set; }

            /// <summary>
            /// ЖНВЛП: Оптовая цена предельная
            /// </summary>
            decimal? JnvlpWholesalePrice { get; }

            /// <summary>
            /// ЖНВЛП: Розничная цена предельная
            /// </summary>
            decimal? JnvlpRetailPrice { get; }
            /// <summary>
            /// As a string, this may be null when no drug data is attached.
            /// </summary>
            string JnvlpRequestProperties { get; }

            /// <summary>
            /// Отображаемое имя медзделия
            /// </summary>
            string MedicalDeviceDisplayName { get; }

            /// <summary>
            /// Id МНН
            /// </summary>
            int? MnnId { get; }

            /// <summary>
            /// SubstantiationName and MainSubstantiationName are settable by callers, unlike most
            /// members here.
            /// </summary>
            string SubstantiationName { get; set; }

            string MainSubstantiationName { get; set; }

            /// <summary>
            /// SetPrice takes a non-null decimal, so a price cannot be cleared to null through it.
            /// </summary>
            void SetPrice(decimal price);

            /// <summary>
            /// ReferencePriceId and ReferencePrice are both nullable, so a position may have
            /// neither.
            /// </summary>
            int? ReferencePriceId { get; }

            decimal? ReferencePrice { get; }

            string OkpdDisplayName { get; }
        }
}
