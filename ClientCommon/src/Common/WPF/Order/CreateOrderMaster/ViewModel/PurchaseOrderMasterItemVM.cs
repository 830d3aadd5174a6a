/*
 * Backs the purchase section of the order master. Each field property reads and writes a value on
 * OrderData, or a head attribute for ParticipantsIsSMP and QualityAssurance, then calls
 * ElementValueChanged. EditingCourse fixes the order in which the fields are opened, and
 * StartEditing begins that walk at its first name. Setters whose value affects visibility also
 * raise a change for VisibilityTools, and the bank support and prepayment setters rerun
 * RecalcGuarantee. The purchase-kind flags come from the dictionary name of the method that
 * matches the current CompetitionType.
 */
using System.Collections.Generic;
using System.Linq;
using Velvotra.Common.WPF.Order.CreateOrderMaster.Service;
using Velvotra.Common.WPF.Order.CreateOrderMaster.Service.Interfaces;
using Velvotra.Messages.Entities;

namespace Velvotra.Common.WPF.Order.CreateOrderMaster.ViewModel
{
    /// <summary>
    /// Раздел "Закупка": способ определения поставщика, площадка, банковское сопровождение, аванс и
    /// условия закупки из шапки заказа.
    /// </summary>
    public class PurchaseOrderMasterItemVM : CreateOrderMasterItemVM
    {
        public PurchaseOrderMasterItemVM(FullOrderData orderData, FullOrderDictionaries orderDictionaries,
            IMasterOrderService masterOrderService, IOrderDocumentService orderDocumentService, OrderMasterOpenMode mode)
            : base(orderData, orderDictionaries, masterOrderService, orderDocumentService, mode)
        {
            Title = "Закупка";
            // Split on single spaces into ten names, kept in this order. Each name must match a
            // property name of this class exactly, because the setters call ElementValueChanged
            // without naming themselves. A doubled space would add an empty entry.
            string strEditingCourse = "CompetitionType PlacingWayId IsCentralizedPurchase ForJointTrades TradePlatformId CompetitionCh19St48 BankingSupportId Prepayment ParticipantsIsSMP QualityAssurance";
            EditingCourse = new LinkedList<string>(strEditingCourse.Split(' '));
        }

        /// <summary>
        /// Gives the section's own tool type. The as cast yields null if the base holds any other
        /// type, so the create override below must keep storing this subtype. VisibilityTools below
        /// works the same way.
        /// </summary>
        public new PurchaseOrderMasterItemAllowEditTools AllowEditTools => base.AllowEditTools as PurchaseOrderMasterItemAllowEditTools;

        public new PurchaseOrderMasterItemVisibilityTools VisibilityTools => base.VisibilityTools as PurchaseOrderMasterItemVisibilityTools;

        public override void CreateOrderMasterItemAllowEditTools()
        {
            base.AllowEditTools = new PurchaseOrderMasterItemAllowEditTools(this);
        }

        public override void CreateOrderMasterItemVisibilityTools()
        {
            base.VisibilityTools = new PurchaseOrderMasterItemVisibilityTools(this);
        }

        public override void StartEditing()
        {
            CalcEnabledByPropertyName(EditingCourse.First);
        }

        #region Вид закупки
        /// <summary>
        /// Способ закупки заказа из справочника (по виду торгов).
        /// </summary>
        private PurchaseMethod PurchaseMethod => OrderDictionaries?.PurchaseMethods?.FirstOrDefault(x => x.CompetitionType == OrderData?.CompetitionType);

        /// <summary>
        /// True only when a method is found, its name is not null, and the lowercased name contains
        /// the text. A CompetitionType with no dictionary entry makes every flag below false. For
        /// example, a name "Открытый аукцион" gives IsAuction and AuctionOrCompetition true.
        /// </summary>
        private bool PurchaseMethodNameContains(string text) => PurchaseMethod?.PurchaseMethodName?.ToLower().Contains(text) == true;

        public bool IsCompetition => PurchaseMethodNameContains("конкурс");

        public bool IsAuction => PurchaseMethodNameContains("аукцион");

        public bool IsOffersQuery => PurchaseMethodNameContains("запрос предложений");

        public bool IsQuotationQuery => PurchaseMethodNameContains("запрос котировок");

        public bool AuctionOrCompetition => IsAuction || IsCompetition;
        #endregion

        #region Поля раздела
        public int? CompetitionType
        {
            get => OrderData.CompetitionType;
            set
            {
                OrderData.CompetitionType = value;
                // Raised for the VisibilityTools property itself, so bindings to its members
                // re-read visibility that depends on this field. TradePlatformId,
                // CompetitionCh19St48 and Prepayment do not raise it.
                OnPropertyChanged(nameof(VisibilityTools));
                ElementValueChanged();
            }
        }

        public long? PlacingWayId
        {
            get => OrderData.PlacingWayId;
            set
            {
                OrderData.PlacingWayId = value;
                OnPropertyChanged(nameof(VisibilityTools));
                ElementValueChanged();
            }
        }

        public bool IsCentralizedPurchase
        {
            get => OrderData.IsCentralizedPurchase;
            set
            {
                OrderData.IsCentralizedPurchase = value;
                OnPropertyChanged(nameof(VisibilityTools));
                ElementValueChanged();
            }
        }

        public bool ForJointTrades
        {
            get => OrderData.ForJointTrades;
            set
            {
                OrderData.ForJointTrades = value;
                OnPropertyChanged(nameof(VisibilityTools));
                ElementValueChanged();
            }
        }

        public int? TradePlatformId
        {
            get => OrderData.TradePlatformId;
            set
            {
                OrderData.TradePlatformId = value;
                ElementValueChanged();
            }
        }

        public bool? CompetitionCh19St48
        {
            get => OrderData.CompetitionCh19St48;
            set
            {
                OrderData.CompetitionCh19St48 = value;
                ElementValueChanged();
            }
        }

        public int? BankingSupportId
        {
            get => OrderData.BankingSupportId;
            set
            {
                OrderData.BankingSupportId = value;
                // Обеспечения зависят от казначейского сопровождения.
                RecalcGuarantee();
                OnPropertyChanged(nameof(VisibilityTools));
                ElementValueChanged();
            }
        }

        public decimal? Prepayment
        {
            get => OrderData.Prepayment;
            set
            {
                OrderData.Prepayment = value;
                // Runs before ElementValueChanged, so the guarantee values are already
                // recalculated when the change is reported.
                RecalcGuarantee();
                ElementValueChanged();
            }
        }

        public bool? ParticipantsIsSMP
        {
            // Stored as a head attribute under a key taken from nameof, so renaming the property
            // changes the key that is read and written. QualityAssurance does the same with a text
            // attribute.
            get => GetHeadAttribBoolValue(nameof(ParticipantsIsSMP));
            set
            {
                SetHeadAttribBool(nameof(ParticipantsIsSMP), value);
                OnPropertyChanged(nameof(VisibilityTools));
                ElementValueChanged();
            }
        }

        public string QualityAssurance
        {
            get => GetHeadAttribTextValue(nameof(QualityAssurance));
            set
            {
                SetHeadAttribText(nameof(QualityAssurance), value);
                OnPropertyChanged(nameof(VisibilityTools));
                ElementValueChanged();
            }
        }
        #endregion
    }
}
