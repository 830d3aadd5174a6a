using System.Collections.Generic;
using System.IO;
using Velvotra.Messages.CandidateDocuments;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Entities.CompetitionDocuments;
using Velvotra.Messages.Votings;

namespace Velvotra.Messages.Covers2022
{
	/// <summary>
	/// Directories go on the wire in one fixed order: competition types, types, user types, system
	/// types, chapters, preferences, final reject reasons, then the offer reasons and the order
	/// reasons. The stream constructor and Write must keep the same order, or every later list is
	/// read from the wrong bytes.
	/// </summary>
	public class CandidateCoverDirectories : BaseDirectories
	{
		#region Свойства

		/// <summary>
		/// Список типов закупок [Id, Name]
		/// </summary>
		public List<Competition_TypeTable> CompetitionTypes { get; set; }

		/// <summary>
		/// Виды предлагаемой продукции
		/// </summary>
		public List<DocumentType> Types { get; set; }

		/// <summary>
		/// Документы от пользователей для раздела "Заявки"
		/// </summary>
		public List<MyItems> UserTypes { get; set; }

		/// <summary>
		/// Виды системных документов
		/// </summary>
		public List<DocumentSystemType> SystemTypes { get; set; }

		/// <summary>
		/// Справочник характеристик (глав), относящихся к рассматриваемой закупке
		/// </summary>
		public List<MyItems> RequestChapters { get; set; }

		/// <summary>
		/// Список причин отклонения предложений [Id, Description, RequiredComment, Comment]
		/// </summary>
		public OffersReasonsData OffersReasonsData { get; }

		/// <summary>
		/// Список причин отклонения заявки на закупку [Id, Description, RequiredComment, Comment]
		/// </summary>
		public CandidateAccessReasonsData OrdersReasonsData { get; }

		/// <summary>
		/// Справочник запрашиваемых преференций [Id, Description]
		/// </summary>
		public List<MyItems> PreferencesList { get; }

		/// <summary>
		/// Get-only, like the reason sets, so only a constructor fills it. Both constructors assign
		/// it.
		/// </summary>
		public List<VoteRejectReason> OfferItogRejectReasons { get; }

		#endregion


		public CandidateCoverDirectories()
		{
			CompetitionTypes = new List<Competition_TypeTable>();
			Types = new List<DocumentType>();
			UserTypes = new List<MyItems>();
			SystemTypes = new List<DocumentSystemType>();
			RequestChapters = new List<MyItems>();
			PreferencesList = new List<MyItems>();
			OfferItogRejectReasons = new List<VoteRejectReason>();

			// The reason sets are created empty so that Write can call them without null checks.
			OffersReasonsData = new OffersReasonsData();
			OrdersReasonsData = new CandidateAccessReasonsData();
		}

		public CandidateCoverDirectories(Stream stream)
		{
			// The lists below are read straight from the stream in sequence. Each read continues
			// where the previous one stopped.
			_reader = _reader ?? new BinaryReader(stream);

			CompetitionTypes = GetCollectionFromStream<Competition_TypeTable>(stream);
			Types = GetCollectionFromStream<DocumentType>(stream);
			UserTypes = GetCollectionFromStream<MyItems>(stream);
			SystemTypes = GetCollectionFromStream<DocumentSystemType>(stream);
			RequestChapters = GetCollectionFromStream<MyItems>(stream);
			PreferencesList = GetCollectionFromStream<MyItems>(stream);
			OfferItogRejectReasons = GetCollectionFromStream<VoteRejectReason>(stream);

			OffersReasonsData = new OffersReasonsData(stream);
			OrdersReasonsData = new CandidateAccessReasonsData(stream);
		}

		public override void Write(Stream stream)
		{
			_writer = _writer ?? new BinaryWriter(stream);

			SetCollectionToStream(CompetitionTypes, stream);
			SetCollectionToStream(Types, stream);
			SetCollectionToStream(UserTypes, stream);
			SetCollectionToStream(SystemTypes, stream);
			SetCollectionToStream(RequestChapters, stream);
			SetCollectionToStream(PreferencesList, stream);
			SetCollectionToStream(OfferItogRejectReasons, stream);

			OffersReasonsData.Write(stream);
			OrdersReasonsData.Write(stream);
		}
	}
}
