/*
 * Holds one position of a preliminary procurement need: its identifiers, the product being bought,
 * the budget type, the yearly need and reserve, and NMCK data. Some amounts are not stored but
 * derived from the need, the reserve and the product's price or packaging. The position
 * round-trips through a binary stream. The stream constructor calls Read, and Read and Write must
 * visit the same fields in the same order after the base class data, including the nested product
 * and the characteristic collection. Derived properties are recomputed on every get and ignore
 * assignments.
 */
using Velvotra.Common;
using System.IO;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Velvotra.Messages.Entities
{
    public class PrelimNeedPosition : BaseDataClass, INotifyPropertyChanged
    {
        #region Конструкторы
        public PrelimNeedPosition() { }

        /// <summary>
        /// Runs the parameterless constructor first, so the default PermittedProduct and
        /// Characteristics exist before Read replaces them with stream data.
        /// </summary>
        public PrelimNeedPosition(Stream stream) : this()
        {
            Read(stream);
        }
        #endregion

        #region Событие

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // The null-conditional call makes raising the event with no subscribers do nothing.
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        #region Свойства
        /// <summary>
        /// Идентификатор записи
        /// </summary>
        public Int32 Id { get; set; }
        /// <summary>
        /// Лот
        /// </summary>
        public Int32? Lot { get; set; }
        /// <summary>
        /// Предпотребность
        /// </summary>
        public Int32 PrelimNeedId { get; set; }
        /// <summary>
        /// Единица закупа
        /// </summary>
        public PermittedProduct PermittedProduct { get; set; } = new PermittedProduct();
        /// <summary>
        /// Идентификатор типа бюджета
        /// </summary>
        public Int32? TypeBudgetId { get; set; }
        /// <summary>
        /// Наименование типа бюджета
        /// </summary>
        public String TypeBudgetText { get; set; }
        /// <summary>
        /// Статья расходов МО
        /// </summary>
        private bool? _isMo;
        /// <summary>
        /// Setting null stores false, so the getter returns null only while the property has never
        /// been assigned; Read also assigns through this setter.
        /// </summary>
        public bool? IsMO
        {
            get => _isMo;
            set => _isMo = value.GetValueOrDefault();
        }
        /// <summary>
        /// Потребность
        /// </summary>
        public Decimal? PlannedNeedsOnYear { get; set; }
        /// <summary>
        /// В резерв
        /// </summary>
        public Decimal? PlannedResidue { get; set; }
        /// <summary>
        /// Сумма
        /// </summary>
        public Decimal? TotalPrice
        {
            get
            {
                // All three values must be present, and the PermittedProduct null-conditional
                // check also keeps a null product from being dereferenced on the next line.
                // Example: need 100, reserve 20 and planned price 5 give (100 - 20) * 5 = 400.
                if (PlannedNeedsOnYear != null && PlannedResidue != null && PermittedProduct?.PlannedPrice != null)
                {
                    var needtomake = PlannedNeedsOnYear - PlannedResidue;
                    return needtomake * PermittedProduct.PlannedPrice;
                }
                return null;
            }
            // The empty setter discards assigned values, so the sum always follows the current
            // need, reserve and price.
            set { }
        }
        /// <summary>
        /// Количество к закупке
        /// </summary>
        public Decimal? PlannedNeed => PlannedNeedsOnYear - PlannedResidue;
        /// <summary>
        /// Идентификатор состояния позиции
        /// </summary>
        public string PositionStatusId { get; set; }
        /// <summary>
        /// Комментарий
        /// </summary>
        public String PositionComment { get; set; }
        /// <summary>
        /// Характеристики
        /// </summary>
        public List<TruCharacteristic> Characteristics { get; set; } = new List<TruCharacteristic>();
        /// <summary>
        /// Поставочное кол-во
        /// </summary>
        public int Count { get; set; }
        /// <summary>
        /// НМЦК за единицу ТРУ, руб.
        /// </summary>
        public Decimal? PriceNmck { get; set; }
        /// <summary>
        /// Сумма, руб.
        /// </summary>
        public Decimal? TotalSumm { get; set; }
        /// <summary>
        /// Данные по обоснованию НМЦК в случае альтернативного метода определения НМЦК (формат текстовый, максимум 2000 знаков)
        /// </summary>
        public String NewSubstantiationSourceData { get; set; }

        /// <summary>
        /// Кол-во штук в упаковке
        /// </summary>
        public Decimal? PlannedPackpage1Count
        {
            get
            {
                // Applies only when the product's IsLs is true and its first packaging quantity is
                // nonzero; the zero check prevents division by zero. PlannedResidue is not
                // checked, so a null reserve still yields null through lifted arithmetic. Example:
                // need 100, reserve 20 and 10 units per package give 80 / 10 = 8 packages.
                if (PermittedProduct.IsLs != null && PermittedProduct.IsLs == true && PlannedNeedsOnYear != null &&
                    PermittedProduct?.Packaging1Quantity != null && PermittedProduct.Packaging1Quantity != 0)
                {
                    var needtomake = PlannedNeedsOnYear - PlannedResidue;
                    return needtomake / PermittedProduct.Packaging1Quantity;
                }
                return null;
            }
            // Like TotalPrice, assignments are ignored and the count is recomputed on every read.
            set { }
        }
        /// <summary>
        /// Кол-во штук в упаковке уровнем выше
        /// </summary>
        public Decimal? PlannedPackpage2Count
        {
            get
            {
                // Unlike the first-level count, zero quantities are not excluded here; the product
                // of both quantities is checked below instead.
                if (PermittedProduct.IsLs != null && PermittedProduct.IsLs == true && PlannedNeedsOnYear != null &&
                    PermittedProduct?.Packaging1Quantity != null && PermittedProduct?.Packaging2Quantity != null)
                {
                    var pack1 = PermittedProduct?.Packaging1Quantity;
                    var pack2 = PermittedProduct?.Packaging2Quantity;
                    var packsumm = pack1 * pack2;
                    // A zero product of the two packaging quantities returns null rather than
                    // dividing. Example: need 100, reserve 20, 10 units per inner pack and 4 inner
                    // packs per outer pack give 80 / 40 = 2.
                    if (packsumm != 0)
                    {
                        var needtomake = PlannedNeedsOnYear - PlannedResidue;
                        var packsize = PermittedProduct.Packaging1Quantity * PermittedProduct.Packaging2Quantity;
                        return needtomake / packsize;
                    }
                }
                return null;
            }
            set { }
        }
        /// <summary>
        /// Идентификатор организации для кэширования
        /// </summary>
        public int? CustomerIdCache { get; set; }

        #endregion

        #region Виртуальные методы

        /// <summary>
        /// Чтение из потока
        /// </summary>
        /// <param name="stream"></param>
        public override void Read(Stream stream)
        {
            // Base data comes first, as in Write; every field after it must be read in exactly the
            // order Write emits it, or later values are misread.
            base.Read(stream);
            Id = _reader.ReadInt32();
            Lot = IOUtils.ReadNullableInt32(_reader);
            PrelimNeedId = _reader.ReadInt32();
            // The nested product reads its own block from the same stream at this point, replacing
            // the default instance.
            PermittedProduct = new PermittedProduct(stream);
            TypeBudgetId = IOUtils.ReadNullableInt32(_reader);
            TypeBudgetText = IOUtils.ReadNullableString(_reader);
            // Goes through the IsMO setter, so a null read from the stream is stored as false.
            IsMO = IOUtils.ReadNullableBoolean(_reader);
            PlannedNeedsOnYear = IOUtils.ReadNullableDecimal(_reader);
            PlannedResidue = IOUtils.ReadNullableDecimal(_reader);
            PositionStatusId = IOUtils.ReadNullableString(_reader);
            PositionComment = IOUtils.ReadNullableString(_reader);
            CustomerIdCache = IOUtils.ReadNullableInt32(_reader);
            Characteristics = GetCollectionFromStream<TruCharacteristic>(stream);
            // PriceNmck is the last field in the layout. Count, TotalSumm,
            // NewSubstantiationSourceData and the derived amounts are not part of the stream, so
            // after Read they keep their defaults.
            PriceNmck = IOUtils.ReadNullableDecimal(_reader);
        }

        /// <summary>
        /// Запись в поток
        /// </summary>
        /// <param name="stream"></param>
        public override void Write(Stream stream)
        {
            // Mirrors Read field for field; adding or moving a field here needs the same change
            // there.
            base.Write(stream);
            _writer.Write(Id);
            IOUtils.WriteNullable(_writer, Lot);
            _writer.Write(PrelimNeedId);
            // PermittedProduct's own Write is called directly, so the property must be non-null
            // when writing.
            PermittedProduct.Write(stream);
            IOUtils.WriteNullable(_writer, TypeBudgetId);
            IOUtils.WriteNullable(_writer, TypeBudgetText);
            IOUtils.WriteNullable(_writer, IsMO);
            IOUtils.WriteNullable(_writer, PlannedNeedsOnYear);
            IOUtils.WriteNullable(_writer, PlannedResidue);
            IOUtils.WriteNullable(_writer, PositionStatusId);
            IOUtils.WriteNullable(_writer, PositionComment);
            IOUtils.WriteNullable(_writer, CustomerIdCache);
            // The characteristics block must stay between CustomerIdCache and PriceNmck to match
            // GetCollectionFromStream in Read.
            SetCollectionToStream(Characteristics, _writer);
            IOUtils.WriteNullable(_writer, PriceNmck);
        }
        #endregion
    }
}
