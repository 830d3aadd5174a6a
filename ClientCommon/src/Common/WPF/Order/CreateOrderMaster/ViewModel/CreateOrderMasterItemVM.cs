/*
 * Base view model for the pages of the order master, built on the shared FullOrderData and
 * FullOrderDictionaries that it hands to its base class. It takes page errors from the master
 * order service. It answers WPF IDataErrorInfo queries by finding a static Check<Property> method
 * on CheckOrder through reflection and joining the error texts that method returns. It also tracks
 * highlighting: a property change marks the matching sequence element as changed, and the focus
 * command flips that element's focus flag. Other helpers read and write head attributes in
 * OrderData.Order_Head, recompute guarantees from the order sum, decide which commission
 * collections survive, and pass intermediate saves to the service.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using Velvotra.Common.WPF.Order.CreateOrderMaster.Service;
using Velvotra.Common.WPF.Order.CreateOrderMaster.Service.Interfaces;
using Velvotra.Common.WPF.Order.CreateOrderMaster.Tools;
using Velvotra.Common.WPF.Order.CreateOrderMaster.ViewModel.HeadAttribs;
using Velvotra.Common.WPF.Tools.ViewModels;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Entities.FullOrderDataFolder.InterdepartmentalCommissions;
using Velvotra.Messages.Orders;
using Velvotra.Messages.Tools;

namespace Velvotra.Common.WPF.Order.CreateOrderMaster.ViewModel
{
    public abstract class CreateOrderMasterItemVM
    : SequentialOrderMasterItemVM, IMasterOrderChecker, IDataErrorInfo, IHighlighter
    {

        /// <summary>
        /// Bound command that turns its parameter into a string and passes it to MouseOverChanged.
        /// A null parameter becomes null, which MouseOverChanged ignores.
        /// </summary>
        public ICommand SetIsFocusedCommand { get; }

        /// <summary>
        /// True only when the banking support whose Id equals OrderData.BankingSupportId has the
        /// value TREASURE_SUPPORT. Missing dictionaries, missing order data or no matching entry
        /// all give false. The result feeds guarantee recalculation.
        /// </summary>
        public bool IsTreasureSupport => OrderDictionaries?.BankingSupports?
            .FirstOrDefault(x => x.Id == OrderData?.BankingSupportId)?.Value == "TREASURE_SUPPORT";        

     
        /// <summary>
        /// Supplies page error messages and performs intermediate saves. It is set once in the
        /// constructor. ErrorMessagesList reads it with a null-conditional, so a null service
        /// yields a null list there.
        /// </summary>
        protected readonly IMasterOrderService _serviceData;        

        /// <summary>
        /// Сервис для работы с файлами документов данного макета
        /// </summary>
        public IOrderDocumentService OrderDocumentService { get; }

        public OrderMasterOpenMode OpenMode { get; set; }

        #region Управление сортировкой
        /// <summary>
        /// Holds the elements whose IsChanged and IsFocused flags are set by SetChangingMark and
        /// MouseOverChanged. When this is null, or no element matches a name, those calls do
        /// nothing.
        /// </summary>
        public OrderMasterHighlightingSequence HighlightingSequence { get; set; }
        #endregion

        #region Ошибки страницы
        public override IEnumerable<ErrorMessage> ErrorMessagesList => _serviceData?.ErrorMessages;

        public override string PageErrorType
        {
            get
            {
                // Errors outrank warnings: the warning type is asked for only when
                // GetMessageType(Error) returns null. The matching icon resource key is returned,
                // or an empty string when neither type is present.
                switch (GetMessageType(MessageType.Error) ?? GetMessageType(MessageType.Warning))
                {
                    case MessageType.Warning:
                        return "WarningStatusIcon";
                    case MessageType.Error:
                        return "error_16x16";
                    default:
                        return string.Empty;
                }
            }
        }
        #endregion

        #region Конструктор
        protected CreateOrderMasterItemVM(
            FullOrderData orderData,
            FullOrderDictionaries orderDictionaries,
            IMasterOrderService masterOrderService,
            IOrderDocumentService orderDocumentService,
            OrderMasterOpenMode mode = OrderMasterOpenMode.Create)
            : base(orderData, orderDictionaries)
        {
            _serviceData = masterOrderService;
            
            SetIsFocusedCommand = new RelayCommand(x =>
            {
                MouseOverChanged(x?.ToString());
            });

            OrderDocumentService = orderDocumentService;
            OpenMode = mode;
        }
        #endregion

        #region DeleteDocument
        /// <summary>
        /// Удаление документа
        /// </summary>
        /// <param name="document"></param>
        protected void DeleteDocument(OrderDocument document)
        {
            // Ids above zero mark documents that were stored before; these stay in the list and
            // are only flagged with Delete. Documents with an id of zero or less are new, so they
            // are dropped from OrderData.Documents, along with every other entry that has the same
            // Id.
            if (document.Id > 0)//ранее был сохранен
            {
                document.Delete();
            }
            else //документ новый - не сохраненный
            {
                OrderData.Documents.RemoveAll(x => x.Id == document.Id);
            }
        }
        #endregion

        #region HeadAttrib
        /// <summary>
        /// Вспомогательный метод для установки флага-атрибута Закупки в определенном заказе (тип Bool)
        /// </summary>
        /// <param name="fieldName"></param>
        /// <param name="value"></param>
        protected void SetHeadAttribBool(string fieldName, bool? value)
        {
            // The agency id falls back from the order's AuthorizedAgencyId to the globally
            // selected agency, and then to -3 when neither exists. The boolean goes in the value
            // slot and the text slot stays null.
            UC_Uniform_Head.AddNewHead(
                OrderData.Order_Head,
                OrderData.AuthorizedAgencyId ?? GlobalOperatorInfo.SelectedAuthorizedAgency?.Id ?? -3,
                fieldName, value, null);
        }

        /// <summary>
        /// Вспомогательный метод для присвоения значений HeadAttrib (тип Text)
        /// </summary>
        /// <param name="fieldName"></param>
        /// <param name="value"></param>
        protected void SetHeadAttribText(string fieldName, string value)
        {
            // Same call and agency fallback as SetHeadAttribBool, but the value goes in the text
            // slot and the boolean slot is null.
            UC_Uniform_Head.AddNewHead(
                OrderData.Order_Head,
                OrderData.AuthorizedAgencyId ?? GlobalOperatorInfo.SelectedAuthorizedAgency?.Id ?? -3,
                fieldName, null, value);
        }

        /// <summary>
        /// Вспомогательный метод для получения полей Обоснований позиций
        /// </summary>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        protected HeadAttribVM GetHeadAttribVM(string fieldName)
        {
            // AddNewHead is called with both values null, and the DocumentAttrib_Id of its result
            // picks the dropdown entries from Catalogs.DocumentAttribEnums. A null catalog gives
            // an empty list instead of failing.
            var headAttrib = UC_Uniform_Head.AddNewHead(
                OrderData.Order_Head,
                OrderData.AuthorizedAgencyId ?? GlobalOperatorInfo.SelectedAuthorizedAgency?.Id ?? -3,
                fieldName, null, null);

            // Значения для подставления в выпадающий список
            var listValues = Catalogs.DocumentAttribEnums?
                .Where(x => x.Document_Attrib_Id == headAttrib.DocumentAttrib_Id) ?? Enumerable.Empty<DocumentAttribEnums>();

            return HeadAttribVM.CreateHeadAttribVM(headAttrib, listValues.ToList(), OrderData);
        }

        public string GetHeadAttribTextValue(string fieldName)
        {
            // Returns the text of the first Order_Head entry with this field name. It gives an
            // empty string when there is no such entry or its text is null. Order_Head itself is
            // dereferenced without a null check here.
            return OrderData.Order_Head.Find(x => x.Document_Attrib_FieldName == fieldName)?.Attrib_TextValue ?? string.Empty;
        }
        public bool? GetHeadAttribBoolValue(string fieldName)
        {
            // Returns null both when no entry exists and when the entry's boolean is unset, so
            // callers cannot tell these two cases apart.
            return OrderData.Order_Head.Find(x => x.Document_Attrib_FieldName == fieldName)?.Attrib_BoolValue;
        }
        #endregion

        #region Обеспечения заявки
        /// <summary>
        /// Each guarantee is recomputed from OrderSum, Prepayment and IsTreasureSupport as they
        /// stand when this runs, so the results follow whatever values are current at that moment.
        /// </summary>
        public void RecalcGuarantee()
        {
            foreach (var guarantee in OrderData.Guarantees)
            {
                CalcGuaranteeSum(guarantee);
            }
        }

        private void CalcGuaranteeSum(Guarantee guarantee)
        {
            if (guarantee == null) return;

            // A missing prepayment is passed as 0. Null entries in Guarantees are skipped by the
            // guard above.
            guarantee.RecalcGuaranteeByorderSum(OrderData.OrderSum, OrderData.Prepayment ?? 0,IsTreasureSupport);
        }

        #endregion

        #region Расчеты
        /// <summary>
        /// Вычисляет сумму квалификаторов заказа
        /// </summary>
        /// <returns></returns>
        public decimal GetQualifierSum()
        {
            // Without the Is223 flag, the result is the sum of qualifiers not marked deleted. For
            // example, live sums of 100 and 250 plus a deleted 50 give 350. With the flag set,
            // OrderSum is returned unchanged.
            if (!SystemUUID.Is223)
            {
                return OrderData.Qualifiers.Where(p => !p.IsDeleted).Sum(p => p.Sum);
            }
            else
            {
                return OrderData.OrderSum;
            }
        }
        #endregion
     

        #region Расчеты - предложения о закупках

        #region Поиск атрибутов заказа в Objed_Head

        /// <summary>
        /// Значение атрибута в Order_Head (строковое значение)
        /// </summary>
        /// <param name="attribName"></param>
        /// <returns></returns>
        protected string GetHeadTemplateAttribValue(string attribName)
        {
            // Unlike GetHeadAttribTextValue, this tolerates a null Order_Head. A missing list, a
            // missing entry or null text all return the literal "Не установлено" instead of an
            // empty string.
            return OrderData.Order_Head?.FirstOrDefault(x => x.Document_Attrib_FieldName == attribName)?.Attrib_TextValue ?? "Не установлено";
        }

        /// <summary>
        /// Заполняет поля 'шапки' из 'шаблонов', если соответствующее поле видимо и не заполнено
        /// </summary>
        /// <param name="propName">Свойство, куда сохраняется результат</param>
        /// <param name="fieldName">Имя поля в шаблоне</param>
        /// <param name="queueRefresh">Если true - значение присваивается свойству, если false - сохраняется в header и отправляется Property Changed</param>
        protected void SetStringHeadTemplateAttribValue(string propName, string fieldName, bool queueRefresh = true)
        {
            // The property is resolved by name. If it cannot be found, currentValue stays null and
            // is treated as empty.
            PropertyInfo propInfo = GetProperty(propName);

            string currentValue = propInfo?.GetValue(this, null)?.ToString();

            // The template value is filled in only when the property's visibility flag is exactly
            // true and its current value is null or empty. A visible property that already holds
            // "abc" is left alone, and so is a hidden empty one.
            if (GetIsVisiblePropertyValue(propName) == true && string.IsNullOrEmpty(currentValue))
            {
                string value = GetHeadTemplateAttribValue(fieldName);
                // With queueRefresh set, the value goes through the property setter by reflection,
                // which does nothing if propInfo is null. Otherwise it is written straight into
                // the head attribute named fieldName, and the change notification for propName is
                // raised by hand.
                if (queueRefresh)
                {
                    propInfo?.SetValue(this, value, null);
                }
                else
                {
                    SetHeadAttribText(fieldName, value);

                    OnPropertyChanged(propName);
                }
            }
        }

        #endregion

        #region События заказа(OrderApproval)
        /// <summary>
        /// Возвращает OrderApproval для вставки. Created == null => заполняется при сохранении.
        /// </summary>
        /// <returns></returns>
        public OrderApproval GetNewOrderApproval()
        {
            // New approvals get an id below every existing one and never above -1. With no
            // approvals the id is -1. With ids 5 and -2 the minimum minus one is -3, so -3 is
            // used. With ids 5 and 7 the minimum minus one is 4, so Math.Min gives -1.
            return new OrderApproval
            {
                Id = OrderData.OrderApprovals.Any() ? Math.Min(-1, OrderData.OrderApprovals.Min(p => p.Id) - 1) : -1,
                OrderId = OrderData.OrderId
            };
        }
        #endregion
        #region Комиссии
        /// <summary>
        /// Chooses one of three outcomes from flags and the order sum. Any drug flag, an essential
        /// position, a sum above 5000000, a target program or socially significant facilities keeps
        /// the interdepartmental commission and clears the work group. A sum from 1000000 to
        /// 5000000 inclusive keeps the work group and clears the commission. Any other case clears
        /// both. For example, exactly 5000000 with no flags falls in the second branch, and 5000001
        /// falls in the first.
        /// </summary>
        protected void SetIsInterdepartmentalCommission()
        {
            decimal orderSumm = OrderData.OrderSum;
            bool? isDrugPurchase = OrderData.IsDrugPurchase;
            // Only positions not marked deleted count, and the code matches anywhere inside
            // OkpdCode, not just at the start.
            bool isDrugEssentialPurchase = OrderData.Positions.Any(x => !x.IsDeleted && x.OkpdCode.Contains("20.11.11.150"));
            var isTargetProgram = OrderData.Order_Head.Find(x => x.Document_Attrib_FieldName == "IsTargetProgram")?.Attrib_BoolValue;
            var socialFacilities = OrderData.Order_Head.Find(x => x.Document_Attrib_FieldName == "SociallySignificantFacilities")?.Attrib_BoolValue;

            if (isDrugPurchase == true || isDrugEssentialPurchase || orderSumm > 5000000 || isTargetProgram == true || socialFacilities == true)
            {
                OrderData.IsInterdepartmentalCommission = true;

                // Unsaved members are removed first, so Delete is then applied only to entries
                // that were stored before. The same two-step clearing is used for both collections
                // below.
                OrderData.WorkGroup.RemoveAll(o => o.IsNew);

                OrderData.WorkGroup.ForEach(x => x.Delete());

                return;
            }


            if (orderSumm >= 1000000 && orderSumm <= 5000000)
            {
                OrderData.IsInterdepartmentalCommission = false;

                OrderData.InterdepartmentalCommission.RemoveAll(o => o.IsNew);

                OrderData.InterdepartmentalCommission.ForEach(x => x.Delete());

                return;
            }

            OrderData.IsInterdepartmentalCommission = false;

            OrderData.WorkGroup.RemoveAll(o => o.IsNew);
            OrderData.WorkGroup.ForEach(x => x.Delete());

            OrderData.InterdepartmentalCommission.RemoveAll(o => o.IsNew);
            OrderData.InterdepartmentalCommission.ForEach(x => x.Delete());
        }
        #endregion

        #region HasPreference - информация о преимуществах
        public bool? HasPreference(Constants.Preference preferenceId)
        {
            // Casts the enum to its int value and returns OrderData's answer, which may be null.
            return OrderData.HasPreference((int)preferenceId);
        }
        #endregion

        #endregion

        /// <summary>
        /// Промежуточное сохранение Мастера Заявок - вызывается перед проверкой заполнения Мастера и самостоятельно из дочерних вью-моделей.
        /// </summary>
        public void IntermediateSave()
        {
            // Sends the whole OrderData to the service in one call.
            _serviceData.IntermediateSaveFullOrderData(OrderData);
        }
        #region Реализация IMasterOrderChecker

        /// <summary>
        /// Проверяет, есть ли на данной странице блокирующие/информационные ошибки
        /// </summary>
        /// <returns></returns>
        public virtual bool CheckMasterPage()
        {
            // The base page reports no blocking errors. Derived pages override this to run their
            // own checks.
            return true;
        }

        #region Реализация IDataErrorInfo
        public string Error
        {
            // The object-level error is always null, so WPF shows only the per-property errors
            // that come from the indexer.
            get { return null; }
        }

        /// <summary>
        /// Class - declared virtual to enable overriding in derived classes
        /// </summary>
        public virtual string this[string columnName] => OnValidate(columnName);
        #endregion

        public string OnValidate(string propertyName)
        {
            if (string.IsNullOrEmpty(propertyName))
                throw new ArgumentException("Property may not be null or empty", propertyName);

            // The property name may be redirected by a ValidationSourceProperty attribute. Then
            // the public static method "Check" plus that name on CheckOrder is invoked with
            // OrderData and OrderDictionaries. For example, a property Title without the attribute
            // is checked by CheckOrder.CheckTitle. If no such method exists, or it returns
            // something other than List<ErrorMessage>, the result is an empty string.
            return GetErrorMessage(
                GetCheckMethodForProperty(GetPropertyNameForCheckMethod(propertyName))?
                    .Invoke(null, new object[] { OrderData, OrderDictionaries }) as List<ErrorMessage>);
        }

        private static string GetErrorMessage(List<ErrorMessage> messages)
        {
            if (messages == null)
                return string.Empty;

            // Only Error-type messages count; warnings are ignored. The texts are joined with
            // newlines.
            var messageTopics = messages
                .Where(x => x.Type == MessageType.Error)
                .Select(x => x.Text);

            if (!messageTopics.Any())
                return string.Empty;

            return string.Join("\n", messageTopics);
        }

        private string GetPropertyNameForCheckMethod(string propertyName)
        {
            var attribute = GetValidationSourcePropertyAttribute(propertyName);

            return attribute?.PropertyName ?? propertyName;
        }

        private ValidationSourcePropertyAttribute GetValidationSourcePropertyAttribute(string propertyName)
        {
            // GetType() returns the runtime derived type, so attributes placed on properties
            // declared in subclasses are found too.
            var propertyInfo = GetType().GetProperty(propertyName);

            if (propertyInfo != null)
            {
                var attribute = Attribute.GetCustomAttribute(propertyInfo,
                    typeof(ValidationSourcePropertyAttribute));

                if (attribute != null) return (ValidationSourcePropertyAttribute)attribute;
            }

            return null;
        }

        private static MethodInfo GetCheckMethodForProperty(string propertyName)
        {
            var methodName = "Check" + propertyName;

            // Only public static methods match. Invoke fails if the method's parameters cannot
            // take FullOrderData and FullOrderDictionaries.
            return typeof(CheckOrder).GetMethod(methodName, BindingFlags.Static | BindingFlags.Public);
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Marks as changed the highlighting element whose SourcePropertyName equals the changed
        /// property. Unlike the focus toggle, this raises no change notification.
        /// </summary>
        protected override void SetChangingMark(string propertyName)
        {
            SetChangeMarkForHighlightingSequenceElement(GetHighlightingSequenceElement(propertyName));
        }

        private static void SetChangeMarkForHighlightingSequenceElement(OrderMasterHighlightingSequenceElement element)
        {
            if (element == null) return;

            element.IsChanged = true;
        }

        private OrderMasterHighlightingSequenceElement GetHighlightingSequenceElement(string propertyName)
        {
            return HighlightingSequence
                ?.HighlightingSequence?
                .FirstOrDefault(x => x.SourcePropertyName == propertyName);
        }
        public void MouseOverChanged(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
                return;

            ChangeHighlightingSequenceElementIsFocused(GetHighlightingSequenceElement(name));
        }

        private void ChangeHighlightingSequenceElementIsFocused(OrderMasterHighlightingSequenceElement element)
        {
            if (element == null) return;

            // This flips the flag instead of setting it, so two calls with the same name restore
            // the original state. Notifying "HighlightingSequence" then makes bindings re-read the
            // whole sequence.
            element.IsFocused = !element.IsFocused;

            OnPropertyChanged("HighlightingSequence");
        }

        #endregion
    }
}
