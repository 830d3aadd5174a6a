using static Velvotra.Common.Constants;
using Velvotra.Messages.Votings;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

namespace Velvotra.Messages.Entities.Votings.Voting2022
{
    /// <summary>
    /// Общие данные процедуры голосования
    /// </summary>
    public class VotingData2022 : BaseDataClass
    {
        /// <summary>
        /// Создает экземпляр
        /// </summary>
        public VotingData2022()
        {

        }

        /// <summary>
        /// Код конкурента по лоту
        /// </summary>
        public int CompId { get; set; }

        /// <summary>
        /// Код сессии комиссии
        /// </summary>
        public int SessionTypeId { get; set; }

        /// <summary>
        /// Сессия комитета
        /// </summary>
        public CompetitiveComissionSession CompetitiveCommissionSession { get; set; }

        /// <summary>
        /// Источник, заносящий оценки при голосовании
        /// </summary>        
        public VotingSourceType VotingSourceType { get; set; }

        /// <summary>
        /// Дата и время сессии
        /// </summary>
        public DateTime? CommissionDate
        {
            get => CompetitiveCommissionSession?.Date;
            // The setter writes through to the session object without a null check, unlike the
            // getter. A session must be assigned before CommissionDate is set.
            set => CompetitiveCommissionSession.Date = value;
        }

        /// <summary>
        /// Место проведения
        /// </summary>
        public string Place
        {
            get { return CompetitiveCommissionSession?.Place ?? string.Empty; }
            // The getter returns an empty string when there is no session, while the setter
            // requires one to exist.
            set { CompetitiveCommissionSession.Place = value; }
        }

        /// <summary>
        /// Данные для общих голосов по критериям и заполненных протоколов по критериям
        /// </summary>
        public CriteriaVoteData CriteriaVoteData { get; set; } = new CriteriaVoteData();

        /// <summary>
        /// Оценки при голосовании
        /// </summary>
        public List<VotingSource> VotingSources { get; set; } = new List<VotingSource>();

        /// <summary>
        /// Члены комиссии результатов голосвания
        /// </summary>
        public List<ComissionMember> ComissionMembers { get; set; } = new List<ComissionMember>();

        /// <summary>
        /// Создает объект данных голосования из потока
        /// </summary>
        /// <param name="stream"></param>
        public VotingData2022(Stream stream)
        {
            Read(stream);
        }
        
        /// <summary>
        /// Запись в поток
        /// </summary>
        /// <param name="stream"></param>
        public override void Write(Stream stream)
        {
            _writer = new BinaryWriter(stream);
            Write(_writer);
        }

        /// <summary>
        /// Запись
        /// </summary>
        /// <param name="writer"></param>
        public override void Write(BinaryWriter writer)
        {
            writer.Write((int)_rowState);
            writer.Write(CompId);
            writer.Write(SessionTypeId);
            writer.Write((int)VotingSourceType);
            // A presence flag comes before each optional child, so a null session or criteria
            // block costs one byte. Read checks the same flags in the same order.
            writer.Write(CompetitiveCommissionSession != null);
            if (CompetitiveCommissionSession != null)
            {
                CompetitiveCommissionSession.Write(writer);
            }
            writer.Write(CriteriaVoteData != null);
            if (CriteriaVoteData != null)
            {
                CriteriaVoteData.Write(writer);
            }
            // Both lists are written after the optional blocks. Read must consume them in this
            // position.
            SetCollectionToStream(VotingSources, writer);
            SetCollectionToStream(ComissionMembers, writer);
        }

        /// <summary>
        /// Чтение из потока
        /// </summary>
        /// <param name="stream"></param>
        public sealed override void Read(Stream stream)
        {
            _reader = new BinaryReader(stream);
            Read(_reader);
        }

        public override void Read(BinaryReader reader)
        {
            // This local shadows the field name. It holds the transmitted state until everything
            // else has been read.
            var _rowState = (System.Data.DataRowState)reader.ReadInt32();
            CompId = reader.ReadInt32();
            SessionTypeId = reader.ReadInt32();
            VotingSourceType = (VotingSourceType)reader.ReadInt32();
            if (reader.ReadBoolean())
            {
                // When the flag is false, the existing session reference is left as it was, and
                // the same applies to CriteriaVoteData. On a fresh instance this means a null
                // session but the default empty CriteriaVoteData.
                CompetitiveCommissionSession = new CompetitiveComissionSession(reader);
            }
            if (reader.ReadBoolean())
            {
                CriteriaVoteData = new CriteriaVoteData(reader);
            }
            VotingSources = this.GetCollectionFromStream<VotingSource>(reader);
            ComissionMembers = this.GetCollectionFromStream<ComissionMember>(reader);
            // The state is assigned after the children are built, so it reflects the transmitted
            // value.
            RowState = _rowState;
        }
        /// <summary>
        /// Подтвердить и сохранить изменения
        /// </summary>
        public override void ApplyChanges()
        {
            base.ApplyChanges();
            CompetitiveCommissionSession?.ApplyChanges();
            CriteriaVoteData?.ApplyChanges();
            VotingSources?.ForEach(x => x.ApplyChanges());
            ComissionMembers?.ForEach(x => x.ApplyChanges());
        }
        /// <summary>
        /// Удалить
        /// </summary>
        public override void Delete()
        {
            base.Delete();
            // Delete cascades to the criteria data, the session and the voting sources.
            CriteriaVoteData?.Delete();
            CompetitiveCommissionSession?.Delete();
            VotingSources?.ForEach(x => x.Delete());
        }

        /// <summary>
        /// Флаг показывает, что сущность изменена.
        /// </summary>
        public override bool IsChanged
        {
            get
            {
                // The object's own row state is inspected first, then its child objects.
                if (RowState == DataRowState.Added || RowState == DataRowState.Modified || RowState == DataRowState.Deleted) return true;
                if (CompetitiveCommissionSession?.IsChanged == true) return true;
                if (CriteriaVoteData?.IsChanged == true) return true;
                if (VotingSources?.Any(x => x.IsChanged) == true) return true;
                if (ComissionMembers?.Any(x => x.IsChanged) == true) return true;
                return false;
            }
        }
    }
    
    /// <summary>
    /// Клаасс справочников данных голосования
    /// </summary>
    public class VotingDirectories : BaseDirectories
    {
        /// <summary>
        /// Типы конкурсов
        /// </summary>
        [MessageGroup("Competition_Type", 1)]
        public List<Competition_TypeTable> CompetitionTypes { get; set; }

        /// <summary>
        /// Причины исключения из списка голосования
        /// </summary>
        [MessageGroup("VoteRejectReasons", 1)]
        public List<VoteRejectReason> VoteRejectReasons { get; set; }

        /// <summary>
        /// Статусы объектов
        /// </summary>
        [MessageGroup("ObjectStatus", 1)]
        public List<ObjectStatus> Statuses { get; set; }

        /// <summary>
        /// Создание объекта справочника данных протоколов
        /// </summary>
        public VotingDirectories()
        {
            CompetitionTypes = new List<Competition_TypeTable>();
            VoteRejectReasons = new List<VoteRejectReason>();
            Statuses = new List<ObjectStatus>();
        }

        /// <summary>
        /// Создание объекта справочника данных протоколов
        /// </summary>
        public VotingDirectories(Stream stream)
        {
            // The collections are read directly from the stream, in the order CompetitionTypes,
            // VoteRejectReasons, Statuses. Write must keep this order.
            _reader = _reader ?? new BinaryReader(stream);
            CompetitionTypes = GetCollectionFromStream<Competition_TypeTable>(stream);
            VoteRejectReasons = GetCollectionFromStream<VoteRejectReason>(stream);
            Statuses = GetCollectionFromStream<ObjectStatus>(stream);
        }
        
        /// <summary>
        /// Запись в поток
        /// </summary>
        /// <param name="stream"></param>
        public override void Write(Stream stream)
        {
            _writer = new BinaryWriter(stream);
            // This order must match the stream constructor above.
            SetCollectionToStream(CompetitionTypes, stream);
            SetCollectionToStream(VoteRejectReasons, stream);
            SetCollectionToStream(Statuses, stream);
        }
    }
}
