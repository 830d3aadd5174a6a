using System.Collections.Generic;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// All properties are get-only; ApplySubstantiation is the only member here that changes state.
    /// </summary>
    public interface ISubstantiationHolder
    {
        /// <summary>
        /// Способы обоснования
        /// </summary>
        PriceSubstantiation Substantiation { get; }
        
        /// <summary>
        /// Id Филиала-получателя
        /// </summary>
        int? RecipientId { get; }
        
        /// <summary>
        /// Вид работ
        /// </summary>
        int? DeliveryWorkId { get; }

        /// <summary>
        /// DrugPurchase and MedicalProduct share names with SubstantiationMethodType values 9 and
        /// 10.
        /// </summary>
        bool DrugPurchase { get; }
        
        bool MedicalProduct { get; }
        
        /// <summary>
        /// HasNumericAmount shares its name with the member on ISubstantiationPosition.
        /// </summary>
        bool HasNumericAmount { get; }
        
        bool RepeatTrade { get; }

        /// <summary>
        /// Позиции объекта закупки
        /// </summary>
        List<ISubstantiationPosition> GetSubstantiationPositions();

        /// <summary>
        /// Применить обоснование
        /// </summary>
        void ApplySubstantiation(bool applySubstantiationPrice);

        /// <summary>
        /// Имя варианта способа закупки
        /// </summary>
        string GetPathTypeName();

        /// <summary>
        /// Позиции в ТЗ
        /// </summary>
        IEnumerable<Position> GetPositions();
    }
}
