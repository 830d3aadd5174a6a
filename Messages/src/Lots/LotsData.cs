// Written from its callers: the lots of a competition with their results, as GetLotsData gives them and
// SaveLotsData takes them back (Wnd_LotsList, LotsListForm, Wnd_LotResultsEdit, Wnd_CompetitionParametersEdit).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Velvotra.Serialization;

namespace Velvotra.Messages.Lots
{
    /// <summary>
    /// Лоты торгов, сведения о торгах и справочники результатов лота (статусы, РГ3, решения).
    /// </summary>
    public class LotsData : ISerializable
    {
        public LotsData()
        {
        }

        public LotsData(Stream stream)
        {
            Competition = (LotsCompetitionInfo)Serializer.Deserialize(stream);
            Lots = (LotInfoList)Serializer.Deserialize(stream);
            Statuses = (List<LotStatus>)Serializer.Deserialize(stream);
            RG3 = (List<LotRG3>)Serializer.Deserialize(stream);
            Decisions = (List<LotDecision>)Serializer.Deserialize(stream);
        }

        public void Write(Stream stream)
        {
            foreach (object value in new object[] { Competition, Lots, Statuses, RG3, Decisions })
                Serializer.Serialize(value, stream);
        }

        public LotsCompetitionInfo Competition { get; set; } = new LotsCompetitionInfo();

        public LotInfoList Lots { get; set; } = new LotInfoList();

        public List<LotStatus> Statuses { get; set; } = new List<LotStatus>();

        public List<LotRG3> RG3 { get; set; } = new List<LotRG3>();

        public List<LotDecision> Decisions { get; set; } = new List<LotDecision>();

        /// <summary>
        /// Есть ли лоты, результаты которых изменены после загрузки
        /// </summary>
        public bool HasChanges => Lots.Any(x => x.IsChanged);

        /// <summary>
        /// Лоты по возрастанию номера (источник строк таблицы лотов в окне параметров торгов)
        /// </summary>
        public List<LotInfo> LotsSort => Lots.OrderBy(x => x.Number).ToList();
    }

    /// <summary>
    /// Торги, к которым относятся лоты
    /// </summary>
    public class LotsCompetitionInfo : ISerializable
    {
        public LotsCompetitionInfo()
        {
        }

        public LotsCompetitionInfo(Stream stream)
        {
            Type = (int)Serializer.Deserialize(stream);
            Name = (string)Serializer.Deserialize(stream);
            ReestrNumber = (string)Serializer.Deserialize(stream);
            IsOwner = (bool)Serializer.Deserialize(stream);
        }

        public void Write(Stream stream)
        {
            foreach (object value in new object[] { Type, Name, ReestrNumber, IsOwner })
                Serializer.Serialize(value, stream);
        }

        public int Type { get; set; }

        public string Name { get; set; }

        public string ReestrNumber { get; set; }

        /// <summary>
        /// Текущий пользователь - владелец торгов
        /// </summary>
        public bool IsOwner { get; set; }
    }

    /// <summary>
    /// Список лотов; Sort упорядочивает его на месте и возвращает его же (для привязки к списку).
    /// </summary>
    public class LotInfoList : List<LotInfo>
    {
        public new LotInfoList Sort(Comparison<LotInfo> comparison)
        {
            base.Sort(comparison);
            return this;
        }
    }

    /// <summary>
    /// Лот и его результаты. Изменение результатов (статус, РГ3, решение, итоги, преференции, ограничения) отмечает лот изменённым.
    /// </summary>
    public class LotInfo : ISerializable
    {
        /// <summary>
        /// Наименования преференций и ограничений по Id, общие для всех лотов (заполняются окнами списка лотов)
        /// </summary>
        public static Dictionary<int, string> PreferencesGlobalInfo;
        public static Dictionary<int, string> ConstraintGlobalInfo;

        private LotStatus _status;
        private LotRG3 _rg3;
        private LotDecision _lotDecision;
        private DateTime? _lotDecisionDate;
        private string _lotDecisionDocument;
        private string _summary;
        private int[] _preferenceId = new int[0];
        private int[] _constraintId = new int[0];

        public LotInfo()
        {
        }

        public LotInfo(Stream stream)
        {
            object[] v = new object[18];
            for (int i = 0; i < v.Length; i++)
                v[i] = Serializer.Deserialize(stream);
            Id = (int)v[0]; Number = (int)v[1]; Name = (string)v[2]; Sum = (decimal)v[3];
            BestPrice = (decimal?)v[4]; PercentageSaving = (decimal?)v[5];
            TotalRequests = (int)v[6]; AcceptedRequests = (int)v[7]; AllRejected = (bool)v[8];
            Status = (LotStatus)v[9]; RG3 = (LotRG3)v[10]; LotDecision = (LotDecision)v[11];
            LotDecisionDate = (DateTime?)v[12]; LotDecisionDocument = (string)v[13]; Summary = (string)v[14];
            PreferenceId = (int[])v[15]; ConstraintId = (int[])v[16];
            DrugPurchase = (bool)v[17];
            // лот, только что полученный, не изменён
            IsChanged = false;
        }

        public void Write(Stream stream)
        {
            foreach (object value in new object[] { Id, Number, Name, Sum, BestPrice, PercentageSaving, TotalRequests, AcceptedRequests, AllRejected,
                _status, _rg3, _lotDecision, _lotDecisionDate, _lotDecisionDocument, _summary, _preferenceId, _constraintId, DrugPurchase })
                Serializer.Serialize(value, stream);
        }

        public int Id { get; set; }
        public int Number { get; set; }
        public string Name { get; set; }
        public decimal Sum { get; set; }
        public decimal? BestPrice { get; set; }
        public decimal? PercentageSaving { get; set; }
        public int TotalRequests { get; set; }
        public int AcceptedRequests { get; set; }
        public bool AllRejected { get; set; }

        /// <summary>
        /// Лот - закупка лекарственных препаратов
        /// </summary>
        public bool DrugPurchase { get; set; }

        public bool IsChanged { get; set; }

        public LotStatus Status { get => _status; set { _status = value; IsChanged = true; } }
        public LotRG3 RG3 { get => _rg3; set { _rg3 = value; IsChanged = true; } }
        public LotDecision LotDecision { get => _lotDecision; set { _lotDecision = value; IsChanged = true; } }
        public DateTime? LotDecisionDate { get => _lotDecisionDate; set { _lotDecisionDate = value; IsChanged = true; } }
        public string LotDecisionDocument { get => _lotDecisionDocument; set { _lotDecisionDocument = value; IsChanged = true; } }
        public string Summary { get => _summary; set { _summary = value; IsChanged = true; } }
        public int[] PreferenceId { get => _preferenceId; set { _preferenceId = value ?? new int[0]; IsChanged = true; } }
        public int[] ConstraintId { get => _constraintId; set { _constraintId = value ?? new int[0]; IsChanged = true; } }

        /// <summary>
        /// Наименования преференций лота через запятую
        /// </summary>
        public string PreferenceReturnText => NamesText(PreferencesGlobalInfo, _preferenceId);

        /// <summary>
        /// Наименования ограничений лота через запятую
        /// </summary>
        public string ConstraintReturnText => NamesText(ConstraintGlobalInfo, _constraintId);

        private static string NamesText(Dictionary<int, string> names, int[] ids)
        {
            if (names == null)
                return string.Empty;
            return string.Join(", ", ids.Where(names.ContainsKey).Select(x => names[x]));
        }
    }

    /// <summary>
    /// Элемент справочника результатов лота: равен другому с тем же Id (выбор в списке), показывается наименованием.
    /// </summary>
    public abstract class LotDictionaryItem : ISerializable
    {
        protected LotDictionaryItem()
        {
        }

        protected LotDictionaryItem(Stream stream)
        {
            Id = (int)Serializer.Deserialize(stream);
            Name = (string)Serializer.Deserialize(stream);
        }

        public void Write(Stream stream)
        {
            Serializer.Serialize(Id, stream);
            Serializer.Serialize(Name, stream);
        }

        public int Id { get; set; }
        public string Name { get; set; }

        public override bool Equals(object obj) => obj != null && obj.GetType() == GetType() && ((LotDictionaryItem)obj).Id == Id;
        public override int GetHashCode() => Id;
        public override string ToString() => Name;
    }

    public class LotStatus : LotDictionaryItem
    {
        public LotStatus() { }
        public LotStatus(Stream stream) : base(stream) { }
    }

    public class LotRG3 : LotDictionaryItem
    {
        public LotRG3() { }
        public LotRG3(Stream stream) : base(stream) { }
    }

    public class LotDecision : LotDictionaryItem
    {
        public LotDecision() { }
        public LotDecision(Stream stream) : base(stream) { }
    }
}
