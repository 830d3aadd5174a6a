/*
 * Bundles voting results for a competition with per-voting extensions, the competition info and
 * candidate and offer reason data, and serializes them as one binary block. Write emits three
 * presence flags, each followed by its optional part, then a counted list of result records, then
 * a counted list of key and extension pairs. The stream constructor reads the same sequence.
 * Nested parts use either the raw stream or the shared reader or writer, all at the stream's
 * current position, so the order must change on both sides together.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using static Velvotra.Common.Constants;
using Velvotra.Messages.Votings;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities {

  [DataContract]
  public class VoitingResultExtensionData : ISerializable {

    /// <summary>
    /// Список данных результатов голосования
    /// </summary>
    [DataMember(Name = "VoitingResultDataList")]
    public List<VoitingResultData> VoitingResultDataList {
      get => _voitingResultDataList;
      set => _voitingResultDataList = value;
    }

    /// <summary>
    /// Дополнения к результату
    /// </summary>
    [DataMember(Name = "ExtensionList")]
    public Dictionary<int, VotingExtensionBase> ExtensionList {
      get => _extensionList;
      set => _extensionList = value;
    }

    /// <summary>
    /// Информация по конкурсу
    /// </summary>
    [DataMember(Name = "CompetitionInfo")]
    public VoitingCompetitionInfo CompetitionInfo {
      get;
      set;
    }

    /// <summary>
    /// Причины допуска\недопуска кандидатов
    /// </summary>
    [DataMember(Name = "CandidateReasons")]
    public CandidateAccessReasonsData CandidateReasons {
      get;
      set;
    }

    /// <summary>
    /// Причины допуска\недопуска предложений
    /// </summary>
    [DataMember(Name = "OffersReasons")]
    public OffersReasonsData OffersReasons {
      get;
      set;
    }

    /// <summary>
    /// Возвращает текст дополнения по его id
    /// </summary>
    public string this[int voitingId] => ExtensionList.FirstOrDefault(r => r.Key == voitingId).Value?.Text ?? string.Empty;

    [DataMember(Name = "_voitingResultDataList")]
    private List<VoitingResultData> _voitingResultDataList = new List<VoitingResultData>();


    [DataMember(Name = "_extensionList")]
    private Dictionary<int, VotingExtensionBase> _extensionList = new Dictionary<int, VotingExtensionBase>();

    public VoitingResultExtensionData() {

    }


    public VoitingResultExtensionData(Stream stream) {
      var reader = new BinaryReader(stream);

      // A false flag leaves the part null, matching Write, which writes false for a null part and
      // nothing after it.
      if (reader.ReadBoolean()) {
        CompetitionInfo = new VoitingCompetitionInfo(stream);
      }

      if (reader.ReadBoolean()) {
        CandidateReasons = new CandidateAccessReasonsData(reader);
      }

      if (reader.ReadBoolean()) {
        OffersReasons = new OffersReasonsData(reader);
      }

      var count = reader.ReadInt32();
      for (var i = 0; i < count; i++) {
        var resElement = new VoitingResultData(stream);
        _voitingResultDataList.Add(resElement);
      }

      count = reader.ReadInt32();
      for (var i = 0; i < count; i++) {
        // Each extension is preceded by its int key and deserialized through Serializer; a
        // repeated key in the stream makes Dictionary.Add throw.
        _extensionList.Add(reader.ReadInt32(), (VotingExtensionBase)Serializer.Deserialize(stream));
      }
    }

    public void Write(Stream stream) {
      var writer = new BinaryWriter(stream);

      writer.Write(CompetitionInfo != null);
      CompetitionInfo?.Write(stream);
      writer.Write(CandidateReasons != null);
      CandidateReasons?.Write(writer);
      writer.Write(OffersReasons != null);
      OffersReasons?.Write(writer);

      writer.Write(_voitingResultDataList.Count);
      foreach (var result in _voitingResultDataList) {
        result.Write(stream);
      }

      writer.Write(_extensionList.Count);
      foreach (var ext in _extensionList) {
        writer.Write(ext.Key);
        Serializer.Serialize(ext.Value, stream);
      }
    }
  }
}
