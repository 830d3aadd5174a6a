/*
 * UniformLotCriteria is one criterion row of a lot, linked to its Criteria and to a parent row, so
 * the rows form a second tree. Like Criteria, it keeps numeric ids for storage and transfer plus
 * private object references that the Set methods keep two-way. The static SetUpLinks methods
 * rebuild those references from the ids after loading. Parent links here are keyed by Criteria_Id,
 * not by the row Id. The binary layout is fixed by WriteUniform and ReadUniform, and
 * FillSqlCommandParametrs prefers values from the linked Criteria when one is set.
 */
using Velvotra.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Runtime.Serialization;

namespace Velvotra.Messages.Entities
{
    [DataContract]
    public class UniformLotCriteria : BaseDataClass, ISerializableListItem
    {
        public enum BestOfferTypeEnum
        {
            UseRatingScale = -1,
            LowerIsBetter = 0,
            HigherIsBetter = 1
        };


        public enum TypeEnum
        {
            ForOrder = 0,
            ForCompetition = 1,
            ForCoopCompTemplate = 2        //Для Шаблонов для кооперативных закупок
        }

        public enum CharacteristicAvailEnum
        {
            AVAIL_CHARS = 1,
            NO_CHARS = 2,
            NOT_PROV_CHARS = 3
        }


        public UniformLotCriteria()
        {
            SetUnchangedState();
        }
        /// <summary>
        /// Unlike Criteria, this stream constructor calls Read itself after running the
        /// parameterless base constructor.
        /// </summary>
        public UniformLotCriteria(System.IO.Stream stream) : base()
        {
            Read(stream);
        }

        /// <summary>
        /// Object links behind Criteria_Id and Parent. SetCriteria and SetUniformLotCriteriaParent
        /// keep them in step with those numbers.
        /// </summary>
        private Criteria _criteria = null;
        private UniformLotCriteria _uniformLotCriteriaParent = null;
        private System.Collections.Generic.List<UniformLotCriteria> _uniformLotCriteriaChilds = new System.Collections.Generic.List<UniformLotCriteria>();

        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public int UniformLotId { get; set; }
        [DataMember]
        public bool ResearchWorks { get; set; }
        [DataMember]
        public int? Parent { get; set; }
        [DataMember]
        public decimal Weighting_Factor { get; set; }
        [DataMember]
        public decimal? Weighting_Factor_More25 { get; set; }
        [DataMember]
        public int Criteria_Id { get; set; }
        [DataMember]
        public string Criteria_Name { get; set; }
        [DataMember]
        public string Value { get; set; }
        [DataMember]
        public BestOfferTypeEnum BestOfferType { get; set; }
        [DataMember]
        public bool UseRatingScale { get; set; }
        [DataMember]
        public string RatingScaleText { get; set; }
        [DataMember]
        public string Comment { get; set; }
        [DataMember]
        public string ProofDocuments { get; set; }
        [DataMember]
        public string CriteriaAddInfoType { get; set; }

        [DataMember]
        public bool ConstraintNotSet { get; set; }     //Учитывать ли ограничения на значение критерия
        [DataMember]
        public decimal? MinValue { get; set; }      //Минимальное значение
        [DataMember]
        public decimal? MaxValue { get; set; }      //Максимальное значение
        [DataMember]
        public bool HasIndicators { get; set; }     //Обязательно заполнение регионального индикатора 
        [DataMember]
        public int? CriteriaCharacteristicAvail_Id { get; set; }     //Доступность данных по индикатору



        /// <summary>
        /// Устанавливает реальный id и переустанавливает ссылку parent на реальный parent id
        /// </summary>
        /// <param name="newid"></param>
        public void SubmitId(int newid)
        {
            // Children store the parent's Criteria_Id in Parent, so they are refreshed with
            // Criteria_Id, not with the new Id. The new Id itself is not copied into any other
            // object here.
            Id = newid;
            _uniformLotCriteriaChilds.Where(x => x.GetUniformLotCriteriaParent() == this).ToList().ForEach(x => x.Parent = Criteria_Id);
        }

        public Criteria GetCriteria()
        {
            return _criteria;
        }

        public void SetCriteria(Criteria value)
        {
            // Returning when the same criterion is already linked ends the back-and-forth call
            // with Criteria.SetUniformLotCriteria. A null value gets past this guard and throws on
            // the next line.
            if (value != null)
                if (_criteria == value)
                    return;
            _criteria = value ?? throw new Exception("value is null");
            // Criteria_Id is a copy of the criterion's Id, which Criteria.SubmitId rewrites later
            // if the Id changes.
            Criteria_Id = _criteria.Id;
            _criteria.SetUniformLotCriteria(this);
        }

        public static void SetUpLinks_SetCriteria(UniformLotCriteria[] uniformLotCriterias, Criteria[] criterias)
        {
            foreach (var ulc in uniformLotCriterias)
            {
                // Matching is by Criteria_Id. If several criteria share that Id, each is set in
                // turn and the last one stays linked. With no match, the item keeps its current
                // link.
                criterias.Where(c => ulc.Criteria_Id == c.Id).ToList().ForEach(c => ulc.SetCriteria(c));
            }
        }

        public UniformLotCriteria[] GetUniformLotCriteriaChilds()
        {
            return _uniformLotCriteriaChilds.ToArray();
        }

        public UniformLotCriteria GetUniformLotCriteriaParent()
        {
            return _uniformLotCriteriaParent;
        }

        public void SetUniformLotCriteriaParent(UniformLotCriteria newparent)
        {
            // Same guard as in Criteria.SetCriteriaParent: if this row is already a child of
            // newparent, there is nothing to do.
            if (newparent != null)
                if (newparent._uniformLotCriteriaChilds.Contains(this))
                    return;
            _uniformLotCriteriaParent?._uniformLotCriteriaChilds.Remove(this);
            _uniformLotCriteriaParent = newparent;
            newparent?._uniformLotCriteriaChilds.Add(this);
            // Parent takes the parent's Criteria_Id, or -1 when detaching.
            Parent = newparent?.Criteria_Id ?? -1;
        }

        public static void SetUpLinks_SetUniformLotCriteriaParent(UniformLotCriteria[] uniformLotCriterias)
        {
            foreach (var itr in uniformLotCriterias)
            {
                // Each row adopts every row whose Parent equals its Criteria_Id, comparing every
                // pair. Example: a row with Criteria_Id 10 and another with Parent 10 become
                // parent and child. If two rows share Criteria_Id 10, the child ends up attached
                // to the later one in the array, because each new attach removes it from the
                // earlier parent.
                uniformLotCriterias.Where(x => x.Parent == itr.Criteria_Id).ToList().ForEach(x => x.SetUniformLotCriteriaParent(itr));
            }
        }

        public override void Write(System.IO.Stream stream)
        {
            base.Write(stream);
            WriteUniform(_writer);
        }

        public override void Write(System.IO.BinaryWriter _writer)
        {
            base.Write(_writer);
            WriteUniform(_writer);
        }

        private void WriteUniform(System.IO.BinaryWriter _writer)
        {
            // The write order must match ReadUniform exactly. ResearchWorks comes last, and
            // Criteria_Name is not part of this layout.
            _writer.Write(Id);
            _writer.Write(UniformLotId);
            IOUtils.WriteNullable<int>(_writer, Parent);
            _writer.Write(Weighting_Factor);
            IOUtils.WriteNullable<decimal>(_writer, Weighting_Factor_More25);
            _writer.Write(Criteria_Id);
            IOUtils.WriteNullable(_writer, Value);
            _writer.Write((int)BestOfferType);
            _writer.Write(UseRatingScale);
            IOUtils.WriteNullable(_writer, RatingScaleText);
            IOUtils.WriteNullable(_writer, Comment);
            IOUtils.WriteNullable(_writer, ProofDocuments);
            IOUtils.WriteNullable(_writer, CriteriaAddInfoType);
            _writer.Write(ConstraintNotSet);
            IOUtils.WriteNullable<decimal>(_writer, MinValue);
            IOUtils.WriteNullable<decimal>(_writer, MaxValue);
            _writer.Write(HasIndicators);
            IOUtils.WriteNullable<int>(_writer, CriteriaCharacteristicAvail_Id);
            _writer.Write(ResearchWorks);
        }

        public override void Read(System.IO.Stream stream)
        {
            base.Read(stream);
            ReadUniform(_reader);
        }

        public override void Read(System.IO.BinaryReader _reader)
        {
            base.Read(_reader);
            ReadUniform(_reader);
        }

        private void ReadUniform(System.IO.BinaryReader _reader)
        {
            // Reads in WriteUniform's order. BestOfferType is cast from the raw int without a
            // range check.
            Id = _reader.ReadInt32();
            UniformLotId = _reader.ReadInt32();
            Parent = IOUtils.ReadNullableInt32(_reader);
            Weighting_Factor = _reader.ReadDecimal();
            Weighting_Factor_More25 = IOUtils.ReadNullableDecimal(_reader);
            Criteria_Id = _reader.ReadInt32();
            Value = IOUtils.ReadNullableString(_reader);
            BestOfferType = (BestOfferTypeEnum)_reader.ReadInt32();
            UseRatingScale = _reader.ReadBoolean();
            RatingScaleText = IOUtils.ReadNullableString(_reader);
            Comment = IOUtils.ReadNullableString(_reader);
            ProofDocuments = IOUtils.ReadNullableString(_reader);
            CriteriaAddInfoType = IOUtils.ReadNullableString(_reader);
            ConstraintNotSet = _reader.ReadBoolean();
            MinValue = IOUtils.ReadNullableDecimal(_reader);
            MaxValue = IOUtils.ReadNullableDecimal(_reader);
            HasIndicators = _reader.ReadBoolean();
            CriteriaCharacteristicAvail_Id = IOUtils.ReadNullableInt32(_reader);
            ResearchWorks = _reader.ReadBoolean();
        }

        public ISerializableListItem OutRead(System.IO.Stream stream)
        {
            return new UniformLotCriteria(stream);
        }

        public void FillSqlCommandParametrs(SqlCommand command)
        {
            // The row id is sent only for rows that are not in the added state.
            if (!IsAddedState())
                command.Parameters.Add("@Lot_Criteria_Id", SqlDbType.Int).Value = Id;

            command.Parameters.Add("@UniformLotId", SqlDbType.Int).Value = UniformLotId;
            command.Parameters.Add("@Parent", SqlDbType.Int).Value = Parent ?? -1;
            command.Parameters.Add("@Weighting_Factor", SqlDbType.Decimal).Value = Weighting_Factor;
            // The linked Criteria's current Id and name take priority over the copied fields. The
            // copies are used only when no criterion is linked.
            command.Parameters.Add("@Criteria_Id", SqlDbType.Int).Value = GetCriteria()?.Id ?? Criteria_Id;
            command.Parameters.Add("@Criteria_Name", SqlDbType.VarChar).Value = GetCriteria()?.Criteria_Name ?? Criteria_Name ?? "";
            // Null strings are sent as empty strings, while the null numbers below are sent as
            // DBNull. ResearchWorks is not sent.
            command.Parameters.Add("@Value", SqlDbType.VarChar).Value = Value ?? "";
            command.Parameters.Add("@BestOfferType", SqlDbType.Int).Value = (int)BestOfferType;
            command.Parameters.Add("@UseRatingScale", SqlDbType.Bit).Value = UseRatingScale;
            command.Parameters.Add("@RatingScaleText", SqlDbType.VarChar).Value = RatingScaleText ?? "";
            command.Parameters.Add("@Comment", SqlDbType.VarChar).Value = Comment ?? "";
            command.Parameters.Add("@ProofDocuments", SqlDbType.VarChar).Value = ProofDocuments ?? "";
            command.Parameters.Add("@CriteriaAddInfoType", SqlDbType.VarChar).Value = CriteriaAddInfoType ?? "";
            command.Parameters.Add("@ConstraintNotSet", SqlDbType.Bit).Value = ConstraintNotSet;
            command.Parameters.Add("@MinValue", SqlDbType.Decimal).Value = (MinValue == null ? DBNull.Value : (object)MinValue);
            command.Parameters.Add("@MaxValue", SqlDbType.Decimal).Value = (MaxValue == null ? DBNull.Value : (object)MaxValue);
            command.Parameters.Add("@HasIndicators", SqlDbType.Bit).Value = HasIndicators;
            command.Parameters.Add("@CriteriaCharacteristicAvail_Id", SqlDbType.Int).Value = (CriteriaCharacteristicAvail_Id == null ? DBNull.Value : (object)CriteriaCharacteristicAvail_Id);
            command.Parameters.Add("@Weighting_Factor_More25", SqlDbType.Decimal).Value = (Weighting_Factor_More25 == null ? DBNull.Value : (object)Weighting_Factor_More25);
           
        }
    }
}
