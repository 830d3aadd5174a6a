/*
 * Carries the lookup lists used when editing a purchase template and moves them through a binary
 * stream as a series of collections. The reading constructor and Write handle the same six lists
 * in the same order, so the two must change together; the other lists are not part of the stream.
 */
using System.Collections.Generic;
using System.IO;

namespace Velvotra.Messages.Entities
{
    public class PurchaseTemplateDirectories : BaseDirectories, IPositionDictionaries
    {
        /// <summary>
        /// Справочник статусов закупки 
        /// </summary>
        public List<ObjectStatus> Status { get; set; }

        /// <summary>
        /// Справочник единиц измерения
        /// </summary>
        public List<TruMeasureUnitCross> TruMeasureUnitCross { get; set; }

        /// <summary>
        /// Справочник площадок
        /// </summary>
        public List<TradePlatform> TradePlatforms { get; set; }

        /// <summary>
        /// Справочник причин изменения лекарственного препарата
        /// </summary>
        public List<DrugChangeReason> ChangeReasonTypes { get; set; }

        /// <summary>
        /// Справочник статусов позиций
        /// </summary>
        public List<ObjectStatus> PositionStatusList { get; set; }

        /// <summary>
        /// Справочник типов изменений характеристики 
        /// </summary>
        public List<MyItems> CharacteristicChangeTypes { get; set; }

        /// <summary>
        /// Справочник валют
        /// </summary>
        public List<MyItems> Currency { get; set; }

        /// <summary>
        /// Справочник категорий закупки
        /// </summary>
        public List<MyItems> PurchaseCategories { get; set; }

        #region Конструкторы
        public PurchaseTemplateDirectories()
            : base()
        {
            Status = new List<ObjectStatus>();
            TruMeasureUnitCross = new List<TruMeasureUnitCross>();
            TradePlatforms = new List<TradePlatform>();
            ChangeReasonTypes = new List<DrugChangeReason>();
            PositionStatusList = new List<ObjectStatus>();
            Currency = new List<MyItems>();
            PurchaseCategories = new List<MyItems>();
        }

        public PurchaseTemplateDirectories(Stream stream)
        {
            // Reuses a reader already set on the object, or else wraps the stream; lists are read
            // in exactly the order Write emits them.
            _reader = _reader ?? new BinaryReader(stream);
            Status = GetCollectionFromStream<ObjectStatus>(stream);
            TruMeasureUnitCross = GetCollectionFromStream<TruMeasureUnitCross>(stream);
            TradePlatforms = GetCollectionFromStream<TradePlatform>(stream);
            ChangeReasonTypes = GetCollectionFromStream<DrugChangeReason>(stream);
            // Currency and PurchaseCategories share the MyItems type, so only their position in
            // the stream tells them apart.
            Currency = GetCollectionFromStream<MyItems>(stream);
            PurchaseCategories = GetCollectionFromStream<MyItems>(stream);
        }
        #endregion

        #region Override
        public override void Write(Stream stream)
        {
            // The writer follows the same reuse rule; each SetCollectionToStream call writes one
            // whole list, in the order the reading constructor expects.
            _writer = _writer ?? new BinaryWriter(stream);
            SetCollectionToStream<ObjectStatus>(Status, stream);
            SetCollectionToStream<TruMeasureUnitCross>(TruMeasureUnitCross, stream);
            SetCollectionToStream<TradePlatform>(TradePlatforms, stream);
            SetCollectionToStream<DrugChangeReason>(ChangeReasonTypes, stream);
            SetCollectionToStream<MyItems>(Currency, stream);
            SetCollectionToStream<MyItems>(PurchaseCategories, stream);
        }

        public void Merge(IPositionDictionaries date)
        {
        }
        #endregion
    }
}
