using System.Collections.Generic;
using System.Linq;
using Velvotra.Common;
using Velvotra.Messages.Entities;

namespace Velvotra.Messages.Tools
{
    /// <summary>
    /// Проверки позиций заявки по ОКПД2: перечни товаров учреждений УИС и организаций инвалидов
    /// (отметки позиций CriminalExecution/DisabledsUnions) и преимущества заявки из шапки
    /// (PenalSystemAdvantages/DisabilityOrganizationsAdvantages).
    /// </summary>
    public static class CheckOrderOKPD
    {
        private static List<Position> LivePositions(FullOrderData order) => order.Positions?.Where(x => !x.IsDeleted).ToList() ?? new List<Position>();

        private static bool HeadBool(FullOrderData order, string fieldName) =>
            order.Order_Head?.FirstOrDefault(x => x.Document_Attrib_FieldName == fieldName)?.Attrib_BoolValue == true;

        /// <summary>
        /// В заявке есть позиции обоих перечней.
        /// </summary>
        public static List<ErrorMessage> CheckForDisabledsUnionsPlusForCriminalExecution(FullOrderData order)
        {
            var output = new List<ErrorMessage>();
            var positions = LivePositions(order);
            if (positions.Any(x => x.CriminalExecution) && positions.Any(x => x.DisabledsUnions))
                output.Add(new ErrorMessage("Заявка содержит позиции из перечней товаров учреждений УИС и организаций инвалидов одновременно", MessageType.Warning));
            return output;
        }

        /// <summary>
        /// Из перечня УИС только часть позиций.
        /// </summary>
        public static List<ErrorMessage> CheckPartiallyCriminalExecution(FullOrderData order)
        {
            var output = new List<ErrorMessage>();
            var positions = LivePositions(order);
            if (positions.Any(x => x.CriminalExecution) && !positions.All(x => x.CriminalExecution))
                output.Add(new ErrorMessage("Не все позиции заявки входят в перечень товаров учреждений УИС", MessageType.Warning));
            return output;
        }

        /// <summary>
        /// Из перечня организаций инвалидов только часть позиций.
        /// </summary>
        public static List<ErrorMessage> CheckPartiallyForDisabledsUnions(FullOrderData order)
        {
            var output = new List<ErrorMessage>();
            var positions = LivePositions(order);
            if (positions.Any(x => x.DisabledsUnions) && !positions.All(x => x.DisabledsUnions))
                output.Add(new ErrorMessage("Не все позиции заявки входят в перечень товаров организаций инвалидов", MessageType.Warning));
            return output;
        }

        /// <summary>
        /// Есть позиции перечня УИС, а преимущество учреждениям УИС не установлено.
        /// </summary>
        public static List<ErrorMessage> CheckCriminalExecutionWithPreference(FullOrderData order)
        {
            var output = new List<ErrorMessage>();
            if (LivePositions(order).Any(x => x.CriminalExecution) && !HeadBool(order, "PenalSystemAdvantages"))
                output.Add(new ErrorMessage("Заявка содержит позиции из перечня товаров учреждений УИС: необходимо установить преимущество учреждениям УИС", MessageType.Error));
            return output;
        }

        /// <summary>
        /// Преимущество учреждениям УИС установлено без позиций перечня.
        /// </summary>
        public static List<ErrorMessage> CheckCriminalExecutionWithoutPreference(FullOrderData order)
        {
            var output = new List<ErrorMessage>();
            if (!LivePositions(order).Any(x => x.CriminalExecution) && HeadBool(order, "PenalSystemAdvantages"))
                output.Add(new ErrorMessage("Преимущество учреждениям УИС установлено, но в заявке нет позиций из перечня товаров УИС", MessageType.Error));
            return output;
        }

        /// <summary>
        /// Есть позиции перечня организаций инвалидов, а преимущество им не установлено.
        /// </summary>
        public static List<ErrorMessage> CheckForDisabledsUnionsWithPreference(FullOrderData order)
        {
            var output = new List<ErrorMessage>();
            if (LivePositions(order).Any(x => x.DisabledsUnions) && !HeadBool(order, "DisabilityOrganizationsAdvantages"))
                output.Add(new ErrorMessage("Заявка содержит позиции из перечня товаров организаций инвалидов: необходимо установить преимущество организациям инвалидов", MessageType.Error));
            return output;
        }

        /// <summary>
        /// Преимущество организациям инвалидов установлено без позиций перечня.
        /// </summary>
        public static List<ErrorMessage> CheckForDisabledsUnionsWithoutPreference(FullOrderData order)
        {
            var output = new List<ErrorMessage>();
            if (!LivePositions(order).Any(x => x.DisabledsUnions) && HeadBool(order, "DisabilityOrganizationsAdvantages"))
                output.Add(new ErrorMessage("Преимущество организациям инвалидов установлено, но в заявке нет позиций из перечня товаров организаций инвалидов", MessageType.Error));
            return output;
        }
    }

    /// <summary>
    /// Проверки обоснования цены заявки.
    /// </summary>
    public static class CheckOrderSubstantiation
    {
        /// <summary>
        /// Каждая позиция (без удаленных) должна иметь цену по обоснованию, и сумма позиции не должна
        /// превышать обоснованную (цена по обоснованию × количество).
        /// </summary>
        public static List<ErrorMessage> CheckSubstantiationSum(FullOrderData order)
        {
            var output = new List<ErrorMessage>();
            foreach (var position in order.Positions?.Where(x => !x.IsDeleted) ?? Enumerable.Empty<Position>())
            {
                decimal? price = order.Substantiation?.CalculateMainPrice(position.Id);
                if (price.GetValueOrDefault() == 0)
                    output.Add(new ErrorMessage($"Позиция \"{position.Name}\": цена не обоснована", MessageType.Error));
                else if (position.Sum > price.Value * (position.Quantity ?? 1))
                    output.Add(new ErrorMessage($"Позиция \"{position.Name}\": сумма ({position.Sum:N2}) превышает обоснованную ({price.Value * (position.Quantity ?? 1):N2})", MessageType.Error));
            }
            return output;
        }
    }
}
