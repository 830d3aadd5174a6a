using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.IO;
using Velvotra.Serialization;


namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Множество записей о Закупках в России
    /// </summary>
    [DataContract]
    public class RussianPurchaseData : Velvotra.Serialization.ISerializable
    {
        #region Свойства

        /// <summary>
        /// Список Закупок в России
        /// </summary>
        [DataMember(Name = "RussianPurchaseList")]
        public List<RussianPurchase> RussianPurchaseList { get; set; }

        /// <summary>
        /// Количество записей по фильтру (если фильтры не установлены, определяется по размеру RussianPurchaseList)
        /// </summary>
        [DataMember(Name = "RowsCount")]
        public int RowsCount { get; set; }

        #endregion // Свойства

        /// <summary>
        /// Конструктор из данных
        /// </summary>
        /// <param name="info">Информация о пачке записей</param>
        /// <param name="count">Количество записей по фильтру (если фильтры не установлены, равно размеру info)</param>
        public RussianPurchaseData(RussianPurchase[] info, int count)
        {
            // Passing a null info makes AddRange throw ArgumentNullException.
            if (RussianPurchaseList == null)
                RussianPurchaseList = new List<RussianPurchase>();
            RussianPurchaseList.Clear();
            RussianPurchaseList.AddRange(info);

            // The count may exceed info.Length when a filter limits the batch, so it is kept
            // separately from the list size.
            RowsCount = count;
        }

        #region Реализация ISerializables
        /// <summary>
        /// Конструктор для загрузки из потока
        /// </summary>
        /// <param name="stream">Поток, из которого считывается множество записей</param>
        public RussianPurchaseData(System.IO.Stream stream)
        {
            BinaryReader br = new BinaryReader(stream);
            // RowsCount comes first and the real item count second, matching the order in Write.
            RowsCount = br.ReadInt32();
            int count = br.ReadInt32();
            if (RussianPurchaseList == null)
                RussianPurchaseList = new List<RussianPurchase>();
            RussianPurchaseList.Clear();
            // Every record reads from the same stream in turn, so each must consume exactly the
            // bytes it wrote.
            for (int counter = 0; counter < count; counter++)
            {
                RussianPurchaseList.Add(new RussianPurchase(stream));
            }
        }

        /// <summary>
        /// Запись себя в поток.
        /// </summary>
        /// <param name="stream">Поток для записи</param>
        public void Write(Stream stream)
        {
            // The writer is not disposed, so the stream stays open for the nested record writes
            // that follow.
            BinaryWriter bw = new BinaryWriter(stream);
            bw.Write(RowsCount);
            // The item count is written separately from RowsCount because readers need it to know
            // how many records follow.
            bw.Write(RussianPurchaseList.Count);
            foreach (var value in RussianPurchaseList)
            {
                value.Write(stream);
            }
        }
        #endregion
    }
}
