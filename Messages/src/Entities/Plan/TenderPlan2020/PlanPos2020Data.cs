/*
 * Holds the editable data of one plan position: the PlanPos2020 record plus its qualifiers,
 * classifiers, sub-section year acts, positions, documents, orders, special group and payment
 * calendar. Write emits every part in a fixed order and Read consumes them in exactly that order,
 * so the two lists must change together. Changes are tracked per item: IsChanged ORs the parts'
 * flags and ApplyChanges commits them all. Items created on the client get temporary negative ids
 * (one below the current minimum, never above -1). Deleting an item that was never saved removes
 * it from its list, while a saved item is only marked deleted.
 */
using Velvotra.Common;
using Velvotra.Messages.Entities.CoopCompTemplate;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

namespace Velvotra.Messages.Entities.Plan.TenderPlan2020
{
    public class PlanPos2020Data : BaseDataClass
    {
        #region const

        /// <summary>
        /// Builds the whole object by reading it from the stream. Read is a sealed override, so no
        /// derived class can replace the method called here during construction.
        /// </summary>
        public PlanPos2020Data(Stream stream)
        {
            Read(stream);
        }

        /// <summary>
        /// The property initializers already create most lists, so the ?? fallbacks matter only for
        /// StatusByCustomerRoles and Positions, which have no initializer. PaymentCalendar is
        /// always replaced with a fresh instance.
        /// </summary>
        public PlanPos2020Data()
        {
            StatusByCustomerRoles = StatusByCustomerRoles ?? new List<string>();
            StateInfo = StateInfo ?? new List<string>();
            Qualifiers = Qualifiers ?? new List<QualifierYear>();
            UniformEntity_CatalogKOKS = UniformEntity_CatalogKOKS ?? new List<UniformEntity_CatalogKOKS>();
            SpecialGroupQualifiers = SpecialGroupQualifiers ?? new List<QualifierYear>();
            Classifiers = Classifiers ?? new List<CatalogCrossLink>();
            SubsecYearActs = SubsecYearActs ?? new List<PlanPosSubsecYearAct>();
            Positions = Positions ?? new List<Position>();
            Documents = Documents ?? new List<PlanDocument>();
            Order_Head = Order_Head ?? new List<Uniform_Head>();
            PaymentCalendar = new PaymentCalendar();
        }

        #endregion

        #region prop

        public PlanPos2020 PlanPos { get; set; } = new PlanPos2020();

        public List<string> StatusByCustomerRoles { get; set; }

        public TenderPlan2020SpecialGroup SpecialGroup { get; set; } = new TenderPlan2020SpecialGroup();

        public List<CatalogCrossLink> Classifiers { get; set; } = new List<CatalogCrossLink>();

        public List<QualifierYear> Qualifiers { get; set; } = new List<QualifierYear>();

        public List<UniformEntity_CatalogKOKS> UniformEntity_CatalogKOKS { get; set; } = new List<UniformEntity_CatalogKOKS>();

        public List<PlanPosSubsecYearAct> SubsecYearActs { get; set; } = new List<PlanPosSubsecYearAct>();

        public List<Position> Positions { get; set; }

        public List<string> StateInfo { get; set; } = new List<string>();

        public List<QualifierYear> SpecialGroupQualifiers { get; set; } = new List<QualifierYear>();
        public PlanReadOnlyFields ReadOnlyFields { get; set; } = new PlanReadOnlyFields();

        public PaymentCalendar PaymentCalendar { get; set; }

        public List<PlanDocument> Documents { get; set; } = new List<PlanDocument>();

        public List<Uniform_Head> Order_Head { get; set; } = new List<Uniform_Head>();


        /// <summary>
        /// Mirrors PlanPos.Id. When PlanPos is null the getter returns -1 and the setter does
        /// nothing.
        /// </summary>
        public int Id
        {
            get => PlanPos?.Id ?? -1;
            set
            {
                if (PlanPos != null)
                    PlanPos.Id = value;
            }
        }

        /// <summary>
        /// Deleted classifiers count as changes even if their own flag is not set. The special
        /// group and its qualifiers count only while PlanPos.IsSpecialPurchase is true.
        /// </summary>
        public override bool IsChanged => PlanPos.IsChanged
            || Positions.Any(p => p.IsChanged)
            || Qualifiers.Any(p => p.IsChanged)
            || UniformEntity_CatalogKOKS.Any(p => p.IsChanged)
            || Classifiers.Any(p => p.IsDeleted || p.IsChanged)
            || SubsecYearActs.Any(p => p.IsChanged)
            || Documents.Any(p => p.IsChanged)
            || Order_Head.Any(p => p.IsChanged)
            || PlanPos.IsSpecialPurchase && (SpecialGroup.IsChanged || SpecialGroupQualifiers.Any(p => p.IsChanged))
            || PaymentCalendar.IsChanged;

        public bool IsNew => PlanPos.IsNew;

        #endregion

        #region common

        /// <summary>
        /// The two string lists are stored as single space-joined strings, so their items must not
        /// contain spaces. The order below is the stream format and must match Read.
        /// </summary>
        public override void Write(Stream stream)
        {
            _writer = new BinaryWriter(stream);
            _writer.Write(String.Join(" ", StatusByCustomerRoles));
            _writer.Write(String.Join(" ", StateInfo));
            PlanPos.Write(stream);
            SpecialGroup.Write(stream);
            ReadOnlyFields.Write(stream);
            PaymentCalendar.Write(stream);
            this.SetCollectionToStream(Qualifiers, stream);
            this.SetCollectionToStream(UniformEntity_CatalogKOKS, stream);
            this.SetCollectionToStream(SpecialGroupQualifiers, stream);
            this.SetCollectionToStream(Classifiers, stream);
            this.SetCollectionToStream(SubsecYearActs, stream);
            this.SetCollectionToStream(Positions, stream);
            this.SetCollectionToStream(Documents, stream);
            this.SetCollectionToStream(Order_Head, stream);
        }

        /// <summary>
        /// The string lists are lower-cased and split on spaces, so items come back in lower case.
        /// </summary>
        public sealed override void Read(Stream stream)
        {
            _reader = new BinaryReader(stream);
            StatusByCustomerRoles = _reader.ReadString().ToLower().Split(' ').ToList();
            StateInfo = _reader.ReadString().ToLower().Split(' ').ToList();
            PlanPos = new PlanPos2020(stream);
            SpecialGroup = new TenderPlan2020SpecialGroup(stream);
            ReadOnlyFields = new PlanReadOnlyFields(stream);
            PaymentCalendar = new PaymentCalendar(stream);
            Qualifiers = this.GetCollectionFromStream<QualifierYear>(stream);
            UniformEntity_CatalogKOKS = this.GetCollectionFromStream<UniformEntity_CatalogKOKS>(stream);
            SpecialGroupQualifiers = this.GetCollectionFromStream<QualifierYear>(stream);
            Classifiers = this.GetCollectionFromStream<CatalogCrossLink>(stream);
            SubsecYearActs = this.GetCollectionFromStream<PlanPosSubsecYearAct>(stream);
            Positions = this.GetCollectionFromStream<Position>(stream);
            Documents = this.GetCollectionFromStream<PlanDocument>(stream);
            Order_Head = this.GetCollectionFromStream<Uniform_Head>(stream);
        }

        #endregion

        #region method 
        /// <summary>
        /// Commits pending changes on the root record, the special group, the payment calendar and
        /// every item of each collection. ReadOnlyFields is not included.
        /// </summary>
        public override void ApplyChanges()
        {
            PlanPos.ApplyChanges();
            SpecialGroup.ApplyChanges();
            PaymentCalendar.ApplyChanges();

            foreach (var qualifier in Qualifiers) qualifier.ApplyChanges();
            foreach (var qualifierKoks in UniformEntity_CatalogKOKS) qualifierKoks.ApplyChanges();
            foreach (var qualifier in SpecialGroupQualifiers) qualifier.ApplyChanges();
            foreach (var classifier in Classifiers) classifier.ApplyChanges();
            foreach (var subsecYear in SubsecYearActs) subsecYear.ApplyChanges();
            foreach (var position in Positions) position.ApplyChanges();
            foreach (var f in Documents) f.ApplyChanges();
            foreach (var o in Order_Head) o.ApplyChanges();
        }

        /// <summary>
        /// An unsaved item (IsNew) is removed outright. Only when nothing was removed is a saved
        /// item with that id marked deleted.
        /// </summary>
        public void DeleteQualifier(int id)
        {
            if (Qualifiers.RemoveAll(p => p.Id == id && p.IsNew) == 0)
                Qualifiers.FirstOrDefault(p => p.Id == id)?.Delete();
        }

        /// <summary>
        /// Sets ParentId on the stored qualifier itself, then asks it for a copy and passes the
        /// next temporary id. Example: ids {4, -1, -3} give min -3, so the copy receives -4. Ids
        /// {5, 7} give 4, which Math.Min caps to -1. Returns null when the id is not found.
        /// </summary>
        public QualifierYear GetCopyQualifier(int qualifierId)
        {
            var qualifier = Qualifiers.FirstOrDefault(p => p.Id == qualifierId);
            if (qualifier != null)
                qualifier.ParentId = PlanPos.Id;
            return qualifier?.GetCopy(Qualifiers.Any() ? Math.Min(-1, Qualifiers.Min(p => p.Id) - 1) : -1);
        }

        /// <summary>
        /// Overwrites any id the caller set with the next temporary negative id and links the
        /// qualifier to the current PlanPos.
        /// </summary>
        public void AddQualifier(QualifierYear qualifier)
        {
            qualifier.Id = Qualifiers.Any() ? Math.Min(-1, Qualifiers.Min(p => p.Id) - 1) : -1;
            qualifier.ParentId = PlanPos.Id;
            Qualifiers.Add(qualifier);
        }

        public QualifierYear GetQualifier(int id)
        {
            return Qualifiers.FirstOrDefault(p => p.Id == id);
        }

        /// <summary>
        /// Matches by Id. A match receives the new values through CommitChanges. Otherwise the
        /// qualifier is added and gets a fresh temporary id, so its incoming id is not kept.
        /// </summary>
        public void ReplaceQualifier(QualifierYear newQualifier)
        {
            var oldQualifier = Qualifiers.FirstOrDefault(p => p.Id == newQualifier.Id);
            if (oldQualifier != null)
                oldQualifier.CommitChanges(newQualifier);
            else
                AddQualifier(newQualifier);
        }

        public void DeleteSpecialGroupQualifier(int id)
        {
            if (SpecialGroupQualifiers.RemoveAll(p => p.Id == id && p.IsNew) == 0)
                SpecialGroupQualifiers.FirstOrDefault(p => p.Id == id)?.Delete();
        }

        /// <summary>
        /// Drops unsaved special-group qualifiers and marks the saved ones deleted.
        /// </summary>
        public void DeleteSpecialGroupQualifiers()
        {
            SpecialGroupQualifiers.RemoveAll(p => p.IsNew);
            foreach (var qualifier in SpecialGroupQualifiers) qualifier.Delete();
        }

        /// <summary>
        /// Works like GetCopyQualifier, except that the parent is SpecialGroup.Id instead of
        /// PlanPos.Id.
        /// </summary>
        public QualifierYear GetCopySpecialGroupQualifier(int qualifierId)
        {
            var qualifier = SpecialGroupQualifiers.FirstOrDefault(p => p.Id == qualifierId);
            if (qualifier != null)
                qualifier.ParentId = SpecialGroup.Id;
            return qualifier?.GetCopy(SpecialGroupQualifiers.Any()
                                              ? Math.Min(-1, SpecialGroupQualifiers.Min(p => p.Id) - 1)
                                              : -1);
        }

        public void AddSpecialGroupQualifier(QualifierYear qualifier)
        {
            qualifier.Id = SpecialGroupQualifiers.Any()
                               ? Math.Min(-1, SpecialGroupQualifiers.Min(p => p.Id) - 1)
                               : -1;
            qualifier.ParentId = SpecialGroup.Id;
            SpecialGroupQualifiers.Add(qualifier);
        }

        public QualifierYear GetSpecialGroupQualifier(int id)
        {
            return SpecialGroupQualifiers.FirstOrDefault(p => p.Id == id);
        }

        public void ReplaceSpecialGroupQualifier(QualifierYear newQualifier)
        {
            var oldQualifier = SpecialGroupQualifiers.FirstOrDefault(p => p.Id == newQualifier.Id);
            if (oldQualifier != null)
                oldQualifier.CommitChanges(newQualifier);
            else
                AddSpecialGroupQualifier(newQualifier);
        }

        public void PlanPosChangeId(int newId, int oldId)
        {
        }

        /// <summary>
        /// Returns the next temporary id for a sub-section year act, using the same rule as for
        /// qualifiers. It does not add anything to the list.
        /// </summary>
        public int GetPlanSubsecYearActId()
        {
            return SubsecYearActs.Any() ? Math.Min(-1, SubsecYearActs.Min(p => p.Id) - 1) : -1;
        }

        /// <summary>
        /// After the unsaved match is removed, FirstOrDefault can only find a saved act with that
        /// id, which is then marked deleted.
        /// </summary>
        public void DeleteSubsecYearAct(int actId)
        {
            SubsecYearActs.RemoveAll(p => p.Id == actId && p.IsNew);
            SubsecYearActs.FirstOrDefault(p => p.Id == actId)?.Delete();
        }

        public void DeleteSubsecYearActs()
        {
            SubsecYearActs.RemoveAll(p => p.IsNew);
            foreach (var act in SubsecYearActs) act.Delete();
        }

        public void DeleteClassifiers()
        {
            foreach (var classifier in Classifiers) classifier.Delete();
        }

        /// <summary>
        /// Duplicates are detected with CatalogCrossLink.CodeEquals. A new code is linked to Id (-1
        /// while PlanPos is null) and marked Added. A matching deleted entry is revived with
        /// SetModify. Callers should use the returned instance, which may not be the one they
        /// passed in.
        /// </summary>
        public CatalogCrossLink AddClassifier(CatalogCrossLink code)
        {
            var codeEx = Classifiers.FirstOrDefault(p => CatalogCrossLink.CodeEquals(p, code));
            if (codeEx == null)
            {
                code.ParentId = Id;
                code.RowState = DataRowState.Added;
                Classifiers.Add(code);
                codeEx = code;
            }

            else if (codeEx.RowState == DataRowState.Deleted)
                codeEx.SetModify();

            return codeEx;
        }

        /// <summary>
        /// Both NodeId and ExpNodeId must match, so the default null expId only hits entries whose
        /// ExpNodeId is null.
        /// </summary>
        public void DeteleClassifier(int id, int? expId = null)
        {
            foreach (var classifier in Classifiers.Where(p => p.NodeId == id && p.ExpNodeId == expId))
                classifier.Delete();
        }

        /// <summary>
        /// Clears the qualifier list outright instead of marking its entries deleted.
        /// </summary>
        public void ResetSpecialGroup()
        {
            SpecialGroupQualifiers.Clear();
            SpecialGroup = new TenderPlan2020SpecialGroup();
        }

        /// <summary>
        /// The incoming object's qualifier list is taken by reference, so later edits here also
        /// show in specialGroup. The Clear call empties only the list that was held before.
        /// </summary>
        public void ReplaseSpecialGroup(TenderPlan2020SpecialGroupData specialGroup)
        {
            SpecialGroup = specialGroup.SpecialGroup;
            SpecialGroupQualifiers.Clear();
            SpecialGroupQualifiers = specialGroup.SpecialGroupQualifiers;
        }

        /// <summary>
        /// True when some non-deleted qualifier has all three codes (customer, functional
        /// classification, target article) empty.
        /// </summary>
        public bool AnyEmptyQualifierCode()
        {
            return Qualifiers.Any(p => !p.IsDeleted && p.IsEmptyCode(QualifierType.CustomerCode)
                                                    && p.IsEmptyCode(QualifierType.FunctionalClassification)
                                                    && p.IsEmptyCode(QualifierType.TargetArticle));
        }

        /// <summary>
        /// Builds an unsaved calendar with Id -1 but neither stores it in PaymentCalendar nor
        /// changes the current one.
        /// </summary>
        public PaymentCalendar GetNewPaymentCalendar(int orderId, int custId, string oktmo)
        {
            var calendar = new PaymentCalendar
            {
                Id = -1,
                EntityId = orderId,
                CustId = custId,
                OKTMOCode = oktmo
            };
            return calendar;
        }

        /// <summary>
        /// The new position takes the next temporary id and the drug-purchase flag from PlanPos
        /// (false when PlanPos is null). It is not added to the list. Pass it to AddPosition for
        /// that.
        /// </summary>
        public Position GetNewPosition()
        {
            return new Position
            {
                Id = Positions.Any() ? Math.Min(-1, Positions.Min(p => p.Id) - 1) : -1,
                DrugPurchase = PlanPos?.DrugPurchase ?? false,
                HasNumericAmount = true
            };
        }

        /// <summary>
        /// Marks the position new, adds it, then re-sorts so that Number stays sequential.
        /// </summary>
        public void AddPosition(Position position)
        {
            position.New();
            Positions.Add(position);
            SortPosition();
        }

        public void DetelePosition(int id)
        {
            if (Positions.RemoveAll(p => p.Id == id && p.IsNew) == 0)
                Positions.FirstOrDefault(p => p.Id == id)?.Delete();
            SortPosition();
        }

        /// <summary>
        /// Returns null when the id is not found. Otherwise the copy receives the next temporary id
        /// and is not added to the list.
        /// </summary>
        public Position GetCopyPosition(int positionId)
        {
            return Positions.FirstOrDefault(p => p.Id == positionId)
                            ?.GetCopy(Positions.Any() ? Math.Min(-1, Positions.Min(p => p.Id) - 1) : -1);
        }

        /// <summary>
        /// Renumbers only non-deleted positions, 1..n in sorted order. Deleted positions keep their
        /// old Number.
        /// </summary>
        private void SortPosition()
        {
            Positions.Sort(ComparePosition);
            var cnt = 0;
            foreach (var pos in Positions.Where(p => !p.IsDeleted))
                pos.Number = ++cnt;
        }

        private static int ComparePosition(Position x, Position y)
        {
            return CompareId(x.Id, y.Id);
        }

        /// <summary>
        /// Saved (positive) ids come first in ascending order, then temporary (negative) ids in
        /// descending order, which is creation order. Example: {-2, 3, -1, 1} sorts to 1, 3, -1,
        /// -2.
        /// </summary>
        private static int CompareId(int a, int b)
        {
            if (a == b) return 0;
            if (a > 0 && b > 0) return a.CompareTo(b);
            if (a < 0 && b < 0) return -a.CompareTo(b);
            return a > 0 ? -1 : 1;
        }

        #endregion

        public void ResetTemplate()
        {
            PlanPos.ResetTemplate();
        }

        public void AddTemplate(CoopCompTemplateData template)
        {
            PlanPos.AddTemplate(template);
        }

        /// <summary>
        /// Returns the first non-deleted classifier whose IsReal is set, or null.
        /// </summary>
        public CatalogCrossLink GetSingleClassifier()
        {
            return Classifiers.FirstOrDefault(p => !p.IsDeleted && p.IsReal);
        }
    }
}
