/*
 * Bundles a list of tender documents with the lookup lists needed to edit them and an optional
 * settings tree into one binary message. The stream constructor and Write walk the same sequence:
 * documents, types, patterns, pattern types, statuses, then settings. Each record reads itself
 * from the shared stream, so this sequence fixes where every record begins.
 */
using System.Collections.Generic;
using System.IO;
using Velvotra.Common;

namespace Velvotra.CompetitionDocuments
{
	/// <summary>
	/// Документы торгов вместе со справочниками для их правки: типы документов, шаблоны и их виды, статусы, настройки.
	/// В потоке каждый список - число элементов, затем элементы; настройки - флаг наличия и узел.
	/// </summary>
	public class CompetitionDocumentsData : Velvotra.Serialization.ISerializable
	{
		public List<CompetitionDocumentInfo> Documents { get; set; } = new List<CompetitionDocumentInfo>();

		public List<CompetitionDocumentTypeInfo> Types { get; set; } = new List<CompetitionDocumentTypeInfo>();

		public List<DocumentPatternInfo> Patterns { get; set; } = new List<DocumentPatternInfo>();

		public List<DocumentPatternTypeInfo> PatternTypes { get; set; } = new List<DocumentPatternTypeInfo>();

		public List<CompetitionDocumentStatusInfo> Statuses { get; set; } = new List<CompetitionDocumentStatusInfo>();

		public SettingsInfo Settings { get; set; }

		public CompetitionDocumentsData()
		{
		}

		public CompetitionDocumentsData(Stream stream)
		{
			BinaryReader br = new BinaryReader(stream);
			// Each loop counts down from the stored count, so a count of 0 reads nothing and the
			// next count follows at once. For example, two documents and no types are stored as 2,
			// two document records, then 0 for types.
			for (int i = br.ReadInt32(); i > 0; i--)
				Documents.Add(new CompetitionDocumentInfo(stream));
			for (int i = br.ReadInt32(); i > 0; i--)
				Types.Add(new CompetitionDocumentTypeInfo(stream));
			for (int i = br.ReadInt32(); i > 0; i--)
				Patterns.Add(new DocumentPatternInfo(stream));
			for (int i = br.ReadInt32(); i > 0; i--)
				PatternTypes.Add(new DocumentPatternTypeInfo(stream));
			for (int i = br.ReadInt32(); i > 0; i--)
				Statuses.Add(new CompetitionDocumentStatusInfo(stream));
			// The flag lets a null Settings be told apart from a present one; a false flag leaves
			// Settings null.
			if (br.ReadBoolean())
				Settings = new SettingsInfo(stream);
		}

		public void Write(Stream stream)
		{
			BinaryWriter bw = new BinaryWriter(stream);
			bw.Write(Documents.Count);
			foreach (CompetitionDocumentInfo document in Documents)
				document.Write(stream);
			bw.Write(Types.Count);
			foreach (CompetitionDocumentTypeInfo type in Types)
				type.Write(stream);
			bw.Write(Patterns.Count);
			foreach (DocumentPatternInfo pattern in Patterns)
				pattern.Write(stream);
			bw.Write(PatternTypes.Count);
			foreach (DocumentPatternTypeInfo patternType in PatternTypes)
				patternType.Write(stream);
			bw.Write(Statuses.Count);
			foreach (CompetitionDocumentStatusInfo status in Statuses)
				status.Write(stream);
			bw.Write(Settings != null);
			if (Settings != null)
				Settings.Write(stream);
		}
	}
}
