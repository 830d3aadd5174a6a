using System;
using System.Collections.Generic;
using Velvotra.Common.WPF.Order.CreateOrderMaster.Service;
using Velvotra.Common.WPF.Order.CreateOrderMaster.ViewModel;
using Velvotra.Messages.Entities;
using System.Linq;

namespace Velvotra.Common.WPF.Order.CreateOrderMaster.ViewModel.HeadAttribs
{
    /// <summary>
    /// Реализует тип аттрибута в виде текстового поля или чекбокса
    /// </summary>
    public class HeadAttribVM : BaseViewModel
    {
        /// <summary>
        /// Setting the source raises change notifications for every property derived from it.
        /// </summary>
        private Uniform_Head _source;
        /// <summary>
        /// Ссылка на экземпляр аттрибута ордера
        /// </summary>
        public Uniform_Head Source
        {
            get => _source;
            set
            {
                _source = value;
                OnPropertyChanged(nameof(Source));
                OnPropertyChanged(nameof(TextValue));
                OnPropertyChanged(nameof(BoolValue));
                OnPropertyChanged(nameof(FieldName));
                OnPropertyChanged(nameof(Type));
            }
        }

        protected List<DocumentAttribEnums> DocumentAttribEnums { get; set; }

        /// <summary>
        /// Идентификатор свойства
        /// </summary>
        public int Id => Source.Id;

        /// <summary>
        /// Идентификатор типа аттрибута
        /// </summary>
        public int AttribId => Source.DocumentAttrib_Id;

        /// <summary>
        /// Колонка БД, соответствующая свойству
        /// </summary>
        public string FieldName => Source.Document_Attrib_FieldName;

        /// <summary>
        /// Заголовок свойства в оболочке пользователя
        /// </summary>
        public string Name => Source.Document_Attrib_Name;

        /// <summary>
        /// Текстовое значение свойства
        /// </summary>
        public string TextValue
        {
            // Reads and writes go straight to the source entity, so edits land in the order data
            // without a separate save step.
            get => Source.Attrib_TextValue;
            set
            {
                Source.Attrib_TextValue = value;
                OnPropertyChanged(nameof(TextValue));
            }
        }

        /// <summary>
        /// Логическое значение свойства
        /// </summary>
        public bool BoolValue
        {
            get => Source.Attrib_BoolValue;
            set
            {
                Source.Attrib_BoolValue = value;
                OnPropertyChanged(nameof(BoolValue));
            }
        }

        /// <summary>
        /// Колонка БД, соответствующая типу аттрибута
        /// </summary>
        public int Type => Source.Document_Attrib_Type.GetValueOrDefault();

        public int TemplatePosId => Source.Template_Pos_Id.GetValueOrDefault();

        public int Parent => 0;

        public HeadAttribVM(Uniform_Head source, List<DocumentAttribEnums> enums)
        {
            Source = source;
            DocumentAttribEnums = enums;
        }

        /// <summary>
        /// Проверяет видимость аттрибутов по условиям в ordervisibility в зависимости от их идентификаторов 
        /// </summary>
        /// <param name="orderData">Контейнер ордера с печатными формами</param>
        /// <param name="dictionaries">Справочники для груза</param>
        /// <param name="visibilityTools">Интерфейс сервиса по управлению видимостью аттрибутов заявки</param>
        public static IEnumerable<HeadAttribVM> CreateHeadAttribVMCollection(
            FullOrderData orderData,
            FullOrderDictionaries dictionaries,
            IHeadAttribVmFilter visibilityTools)
        {
            // Deleted or detached rows are skipped before the visibility filter. The enum
            // catalogue is copied to a new list for each attribute, and the sequence is lazy, so
            // each enumeration builds new view models.
            return orderData.Order_HeadContractProject
                .Where(x => !x.IsDeletedOrDetachedState() && visibilityTools.IsVisibleHeadAttrib(x))
                .Select(item => CreateHeadAttribVM(item, Catalogs.DocumentAttribEnums.ToList(), orderData));
        }

        /// <summary>
        /// Создает экземпляр аттрибута, выбирая наиболее удобный для работы с ним экземпляр 
        /// </summary>
        /// <param name="source">Ссылка на экземпляр аттрибута ордера</param>
        /// <param name="enums">набор энумов из сервиса</param>
        /// <param name="orderData">Контейнер ордера с печатными формами</param>
        public static HeadAttribVM CreateHeadAttribVM(Uniform_Head source, List<DocumentAttribEnums> enums, FullOrderData orderData)
        {
            // Decimal attributes also get a single-choice list. Any unknown or null type falls
            // back to the plain text or check field.
            switch (source.Document_Attrib_Type)
            {
                case (int)EnumType.Date:
                case (int)EnumType.Int:
                case (int)EnumType.Memo:
                case (int)EnumType.Boolean:
                    return new HeadAttribVM(source, enums);

                case (int)EnumType.Decimal:
                case (int)EnumType.Enumerable:
                    return new HeadAttribComboboxVM(source, enums, orderData);

                case (int)EnumType.MultiEnumerable:
                    return new HeadAttribMultiSelectComboboxVM(source, enums, orderData);
            }

            return new HeadAttribVM(source, enums);
        }
    }
}
