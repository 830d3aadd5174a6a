/*
 * Carries one tender document between client and server, both as a data contract and as a
 * hand-written binary record. The stream constructor reads the fields in exactly the order Write
 * emits them, so a field added, removed or moved must change in both places. Body, TempFileGuid
 * and Documents are each preceded by a boolean presence flag. The nested Documents list recurses:
 * each child is written and read as a full record on the same stream. TempFilePath is neither a
 * data member nor in the binary record, so it stays local to the process that set it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Common;

namespace Velvotra.CompetitionDocuments
{
	/// <summary>
	/// Документ торгов (конкурсной документации). DocumentState "NEW" - еще не сохранен, "DELETED" - удален локально;
	/// -1 в ID, Type, Pattern и OrderDocId значит "не задано". TempFilePath - локальный файл, ждущий выгрузки,
	/// TempFileGuid - выгруженный на сервер файл. Mark помечает документ, который сервер вернет сохраненным.
	/// </summary>
	[DataContract]
	public class CompetitionDocumentInfo : Velvotra.Serialization.ISerializable
	{
		[DataMember(Name = "ID")]
		public int ID { get; set; } = -1;

		[DataMember(Name = "CompId")]
		public int CompId { get; set; }

		[DataMember(Name = "Type")]
		public int Type { get; set; } = -1;

		[DataMember(Name = "DocumentName")]
		public string DocumentName { get; set; } = string.Empty;

		[DataMember(Name = "FileName")]
		public string FileName { get; set; } = string.Empty;

		[DataMember(Name = "FileSize")]
		public long FileSize { get; set; }

		[DataMember(Name = "Status")]
		public string Status { get; set; } = string.Empty;

		[DataMember(Name = "DocumentState")]
		public string DocumentState { get; set; } = string.Empty;

		[DataMember(Name = "Locked")]
		public bool Locked { get; set; }

		/// <summary>
		/// Id пользователя, заблокировавшего документ (пусто - не заблокирован), и его имя.
		/// </summary>
		[DataMember(Name = "Blocking")]
		public string Blocking { get; set; } = string.Empty;

		[DataMember(Name = "BlockingName")]
		public string BlockingName { get; set; } = string.Empty;

		[DataMember(Name = "DateCreate")]
		public DateTime? DateCreate { get; set; }

		[DataMember(Name = "DateAttachment")]
		public DateTime? DateAttachment { get; set; }

		/// <summary>
		/// Время прикрепления документа (то же, что DateAttachment).
		/// </summary>
		public DateTime? TimeStamp
		{
			get { return DateAttachment; }
			set { DateAttachment = value; }
		}

		[DataMember(Name = "DatePublic")]
		public DateTime? DatePublic { get; set; }

		[DataMember(Name = "PlannedDatePublic")]
		public DateTime? PlannedDatePublic { get; set; }

		[DataMember(Name = "SentToMediaDate")]
		public DateTime? SentToMediaDate { get; set; }

		[DataMember(Name = "DocumentDate")]
		public DateTime? DocumentDate { get; set; }

		[DataMember(Name = "SendByIntegration")]
		public bool SendByIntegration { get; set; }

		[DataMember(Name = "AwaitIntegration")]
		public bool AwaitIntegration { get; set; }

		[DataMember(Name = "OosReportName")]
		public string OosReportName { get; set; }

		/// <summary>
		/// Шаблон (DocumentPatternInfo.ID) и документ заявки, из которых создан документ.
		/// </summary>
		[DataMember(Name = "Pattern")]
		public int Pattern { get; set; } = -1;

		[DataMember(Name = "OrderDocId")]
		public int OrderDocId { get; set; } = -1;

		/// <summary>
		/// Закладки документа Word, по одной на строку.
		/// </summary>
		[DataMember(Name = "Bookmarks")]
		public string Bookmarks { get; set; }

		[DataMember(Name = "Body")]
		public byte[] Body { get; set; }

		public string TempFilePath { get; set; } = string.Empty;

		[DataMember(Name = "TempFileGuid")]
		public Guid? TempFileGuid { get; set; }

		[DataMember(Name = "Mark")]
		public bool Mark { get; set; }

		[DataMember(Name = "HasManyDocument")]
		public bool HasManyDocument { get; set; }

		[DataMember(Name = "Documents")]
		public List<CompetitionDocumentInfo> Documents { get; set; }

		public CompetitionDocumentInfo()
		{
		}

		/// <summary>
		/// Порядок полей тот же, что пишет Write. TempFilePath - локальный путь, в поток не пишется.
		/// </summary>
		public CompetitionDocumentInfo(Stream stream)
		{
			// The reader is never disposed, so the stream stays open and each nested child
			// constructor continues reading at the position this one leaves.
			BinaryReader br = new BinaryReader(stream);
			ID = br.ReadInt32();
			CompId = br.ReadInt32();
			Type = br.ReadInt32();
			DocumentName = br.ReadNullableString();
			FileName = br.ReadNullableString();
			FileSize = br.ReadInt64();
			Status = br.ReadNullableString();
			DocumentState = br.ReadNullableString();
			Locked = br.ReadBoolean();
			Blocking = br.ReadNullableString();
			BlockingName = br.ReadNullableString();
			DateCreate = br.ReadNullableDateTime();
			DateAttachment = br.ReadNullableDateTime();
			DatePublic = br.ReadNullableDateTime();
			PlannedDatePublic = br.ReadNullableDateTime();
			SentToMediaDate = br.ReadNullableDateTime();
			DocumentDate = br.ReadNullableDateTime();
			SendByIntegration = br.ReadBoolean();
			AwaitIntegration = br.ReadBoolean();
			OosReportName = br.ReadNullableString();
			Pattern = br.ReadInt32();
			OrderDocId = br.ReadInt32();
			Bookmarks = br.ReadNullableString();
			// Body is stored as a flag, then an Int32 length, then that many bytes. The flag tells
			// a null Body from an empty array: an empty array is written as true followed by 0.
			if (br.ReadBoolean())
				Body = br.ReadBytes(br.ReadInt32());
			// A Guid is always 16 bytes, matching Guid.ToByteArray in Write, so no length is
			// stored.
			if (br.ReadBoolean())
				TempFileGuid = new Guid(br.ReadBytes(16));
			Mark = br.ReadBoolean();
			HasManyDocument = br.ReadBoolean();
			// The flag keeps a null Documents list null after a round trip, while an empty list
			// comes back empty. With a count of 3, three child records follow directly, each read
			// recursively together with its own children.
			if (br.ReadBoolean())
			{
				int count = br.ReadInt32();
				Documents = new List<CompetitionDocumentInfo>(count);
				for (int i = 0; i < count; i++)
					Documents.Add(new CompetitionDocumentInfo(stream));
			}
		}

		/// <summary>
		/// Тот же документ: совпадают идентификаторы.
		/// </summary>
		public bool Equal(CompetitionDocumentInfo document)
		{
			// Only ID is compared, so two unsaved documents that both still hold the default ID of
			// -1 count as the same document.
			return document != null && document.ID == ID;
		}

		/// <summary>
		/// Поверхностная копия того же типа (список Documents общий).
		/// </summary>
		public object Clone()
		{
			// The Body array is shared with the copy as well, so editing its bytes changes both
			// objects; assigning a new array to the property does not.
			return MemberwiseClone();
		}

		public void Write(Stream stream)
		{
			BinaryWriter bw = new BinaryWriter(stream);
			bw.Write(ID);
			bw.Write(CompId);
			bw.Write(Type);
			bw.WriteNullable(DocumentName);
			bw.WriteNullable(FileName);
			bw.Write(FileSize);
			bw.WriteNullable(Status);
			bw.WriteNullable(DocumentState);
			bw.Write(Locked);
			bw.WriteNullable(Blocking);
			bw.WriteNullable(BlockingName);
			bw.WriteNullable(DateCreate);
			bw.WriteNullable(DateAttachment);
			bw.WriteNullable(DatePublic);
			bw.WriteNullable(PlannedDatePublic);
			bw.WriteNullable(SentToMediaDate);
			bw.WriteNullable(DocumentDate);
			bw.Write(SendByIntegration);
			bw.Write(AwaitIntegration);
			bw.WriteNullable(OosReportName);
			bw.Write(Pattern);
			bw.Write(OrderDocId);
			bw.WriteNullable(Bookmarks);
			// The presence flag comes first and the length only when Body is present, mirroring
			// the order in which the constructor reads.
			bw.Write(Body != null);
			if (Body != null)
			{
				bw.Write(Body.Length);
				bw.Write(Body);
			}
			bw.Write(TempFileGuid.HasValue);
			if (TempFileGuid.HasValue)
				bw.Write(TempFileGuid.Value.ToByteArray());
			bw.Write(Mark);
			bw.Write(HasManyDocument);
			// Children are written after all of the parent's own fields, depth first, so the
			// constructor can rebuild the whole tree in one pass.
			bw.Write(Documents != null);
			if (Documents != null)
			{
				bw.Write(Documents.Count);
				foreach (CompetitionDocumentInfo document in Documents)
					document.Write(stream);
			}
		}
	}
}
