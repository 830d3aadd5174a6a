using System.Collections.Generic;
using System.IO;
using System.Linq;
using Velvotra.Common;

namespace Velvotra.Messages.Entities.PurchasePlan223
{
	/// <summary>
	/// Справочники плана закупок 223
	/// </summary>
	public class PurchasePlan223Directories : BaseDirectories
	{
		/// <summary>
		/// Список статусов плана закупок
		/// </summary>
		public List<MyItems> Status { get; set; }

		/// <summary>
		/// Список статусов (моделью MyItems) плана закупок
		/// </summary>
		public List<MyItems> StatusForStatus => (from status in Status select new MyItems(status.Value, status.Name)).ToList();

		/// <summary>
		/// Список торговых площадок
		/// </summary>
		public List<MyItems> TradePlatforms { get; set; }


		/// <summary>
		/// Список типов плана закупок
		/// </summary>
		public List<MyItems> PurchasePlanType { get; set; }


		#region Для работы через бинарный поток

		/// <summary>
		/// Запись в поток
		/// </summary>
		/// <param name="stream"></param>
		public override void Write(Stream stream)
		{
			// The writer is created once and then reused for every later call, even when a
			// different stream is passed in.
			_writer = _writer ?? new BinaryWriter(stream);
			// The three lists are written in a fixed order, and the stream constructor reads them
			// back in the same order.
			SetCollectionToStream(Status, stream);
			SetCollectionToStream(TradePlatforms, stream);
			SetCollectionToStream(PurchasePlanType, stream);
		}

		/// <summary>
		/// Конструктор
		/// </summary>
		public PurchasePlan223Directories()
		{
			Status = new List<MyItems>();
			TradePlatforms = new List<MyItems>();
			PurchasePlanType = new List<MyItems>();
		}

		/// <summary>
		/// Чтение из потока
		/// </summary>
		/// <param name="stream"></param>
		public PurchasePlan223Directories(Stream stream)
		{
			// Read is done in the constructor, so the collections must be in the order that Write
			// uses.
			_reader = _reader ?? new BinaryReader(stream);
			Status = GetCollectionFromStream<MyItems>(stream);
			TradePlatforms = GetCollectionFromStream<MyItems>(stream);
			PurchasePlanType = GetCollectionFromStream<MyItems>(stream);
		}

		#endregion
	}
}
