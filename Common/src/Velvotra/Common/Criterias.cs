/*
 * Classifies, describes and validates procurement evaluation criteria that are identified by the
 * names of CriteriaType members. TypeIsCriteria, AllowComissionMark and TypeByString take type
 * names as strings and match them case-sensitively against enum member names. The Check methods
 * take the enum value plus a raw object, and test its ToString() text with regular expressions or
 * Utils.StringIsDecimal. Each Check method returns a bool and puts a Russian message for the user
 * in the out parameter, which is empty on success. CheckCriteriaWeightSums reads top-level
 * criterion rows from a DataTable and totals their weights for each type through GetWeightValue.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Data;

namespace Velvotra.Common
{
    public class Criterias
    {
        /// <summary>
        /// Price through CapacityQuality (codes 0 to 7) are the only members that the
        /// string-matching methods below recognise, and Other is what TypeByString returns for
        /// anything else.
        /// </summary>
        public enum CriteriaType
        {
            Price = 0,
            Description = 1,
            Quality = 2,
            Operation = 3,
            Service = 4,
            Delivery = 5,
            PeriodQuality = 6,
            CapacityQuality = 7,
            Other = 8,
            // критерий-цена, введенная текстом (OfferCriteria копирует ее в цену предложения); код в коде не приведен
            DEC = 9,
            // типы строк деревьев критериев и шапки лота (CriteriaTreeView, CriteriaTreeListView, CompLotHead); коды в коде не приведены
            Continuous, Discrete, Element, Integer, Interval, PowerUnit, PowerUnitState, Set,
            Object, MainGroup, Addition, Position, Criteria, Requirements, Parent, ObjectProperty,
            Enum, Bool, BinaryRange, Decimal, Lookup, ReferenceData, Quantitative
        }

        /// <summary>
        /// Returns true only when the text exactly equals one of the eight names Price through
        /// CapacityQuality. The comparison is ordinal and case-sensitive, so "price" or "Other"
        /// gives false, and a null argument throws NullReferenceException from the Equals call.
        /// </summary>
        public static bool TypeIsCriteria(string type)
        {
            if (type.Equals(CriteriaType.Price.ToString()))
                return true;
            if (type.Equals(CriteriaType.Description.ToString()))
                return true;
            if (type.Equals(CriteriaType.Quality.ToString()))
                return true;
            if (type.Equals(CriteriaType.Operation.ToString()))
                return true;
            if (type.Equals(CriteriaType.Service.ToString()))
                return true;
            if (type.Equals(CriteriaType.Delivery.ToString()))
                return true;
            if (type.Equals(CriteriaType.PeriodQuality.ToString()))
                return true;
            if (type.Equals(CriteriaType.CapacityQuality.ToString()))
                return true;
            return false;
        }

        /// <summary>
        /// Only the Description and Quality names return true, with the same exact, case-sensitive
        /// matching and null behaviour as TypeIsCriteria.
        /// </summary>
        public static bool AllowComissionMark(string type)
        {
            if (type.Equals(CriteriaType.Description.ToString()))
                return true;
            if (type.Equals(CriteriaType.Quality.ToString()))
                return true;
            return false;
        }

        /// <summary>
        /// Maps the same eight names as TypeIsCriteria to their members. Any other text, including
        /// "Other", "DEC" or a name with different casing, yields Other, so the result cannot tell
        /// an unknown string from a real Other.
        /// </summary>
        public static CriteriaType TypeByString(string type)
        {
            if (type.Equals(CriteriaType.Price.ToString()))
                return CriteriaType.Price;
            if (type.Equals(CriteriaType.Description.ToString()))
                return CriteriaType.Description;
            if (type.Equals(CriteriaType.Quality.ToString()))
                return CriteriaType.Quality;
            if (type.Equals(CriteriaType.Operation.ToString()))
                return CriteriaType.Operation;
            if (type.Equals(CriteriaType.Service.ToString()))
                return CriteriaType.Service;
            if (type.Equals(CriteriaType.Delivery.ToString()))
                return CriteriaType.Delivery;
            if (type.Equals(CriteriaType.PeriodQuality.ToString()))
                return CriteriaType.PeriodQuality;
            if (type.Equals(CriteriaType.CapacityQuality.ToString()))
                return CriteriaType.CapacityQuality;
            return CriteriaType.Other;
        }

        /// <summary>
        /// Returns the official Russian wording for the eight criteria types and an empty string
        /// for Other, DEC and every tree-row member, which then shows as an empty quoted name in
        /// the message from CheckCriteriaWeight.
        /// </summary>
        public static string GetCriteriaDescriprion(CriteriaType type)
        {
            string result = "";

            switch (type)
            {
                case CriteriaType.Price:
                    result = "Цена контракта";
                    break;
                case CriteriaType.Description:
                    result = "Функциональные характеристики (потребительские свойства) или качественные характеристики товара";
                    break;
                case CriteriaType.Quality:
                    result = "Качество работ, услуг и (или) квалификация участника конкурса при размещении заказа на выполнение работ, оказание услуг";
                    break;
                case CriteriaType.Operation:
                    result = "Расходы на эксплуатацию товара";
                    break;
                case CriteriaType.Service:
                    result = "Расходы на техническое обслуживание товара";
                    break;
                case CriteriaType.Delivery:
                    result = "Сроки (периоды) поставки товара, выполнения работ, оказания услуг";
                    break;
                case CriteriaType.PeriodQuality:
                    result = "Срок предоставления гарантии качества товара, работ, услуг";
                    break;
                case CriteriaType.CapacityQuality:
                    result = "Объем предоставления гарантий качества товара, работ, услуг";
                    break;
                default:
                    break;
            }

            return result;
        }

        /// <summary>
        /// Validates a value entered in an offer. Delivery and PeriodQuality must be whole numbers,
        /// the money and capacity types must satisfy Utils.StringIsDecimal, and every other type
        /// passes. Unlike CheckCriteriaValue, this method rejects an interval such as "20-40". A
        /// null val throws NullReferenceException from ToString().
        /// </summary>
        public static bool CheckOfferCriterisValue(CriteriaType type, object val, out string error)
        {
            Regex rr = new Regex(@"^([0-9]+-)[0-9]+$", RegexOptions.Compiled | RegexOptions.Singleline);
            Regex rrr = new Regex(@"^[0-9]+$", RegexOptions.Compiled | RegexOptions.Singleline);
            switch (type)
            {
                case CriteriaType.Delivery:
                case CriteriaType.PeriodQuality:
                    // The pattern allows only ASCII digits from start to end, so "20" and "007"
                    // pass while "", "-5", "2.5" and " 20" fail.
                    if (!rrr.Match(val.ToString()).Success)
                    {
                        error = "Значение неверно! Значение необходимо записывать в виде числа (например 20)";
                        return false;
                    }
                    break;
                case CriteriaType.Price:
                case CriteriaType.Operation:
                case CriteriaType.Service:
                case CriteriaType.CapacityQuality:
                    if (!Utils.StringIsDecimal(val.ToString()))
                    {
                        error = "Значение неверно! Проверьте правильность заполнения поля.";
                        return false;
                    }
                    break;
                // Types without a rule, including Other and DEC, are accepted as they are.
                default:
                    error = string.Empty;
                    break;
            }

            error = string.Empty;
            return true;
        }

        /// <summary>
        /// Validates a value set for a criterion. It differs from CheckOfferCriterisValue only for
        /// Delivery, which also accepts an interval "min-max" and then enforces proportions between
        /// its two ends.
        /// </summary>
        public static bool CheckCriteriaValue(CriteriaType type, object val, out string error)
        {
            Regex rr = new Regex(@"^([0-9]+-)[0-9]+$", RegexOptions.Compiled | RegexOptions.Singleline);
            Regex rr1 = new Regex(@"^([0-9]+-){0,1}[0-9]+$", RegexOptions.Compiled | RegexOptions.Singleline);
            Regex rrr = new Regex(@"^[0-9]+$", RegexOptions.Compiled | RegexOptions.Singleline);
            switch (type)
            {
                case CriteriaType.Delivery:
                    // Accepts one number ("20") or two numbers joined by a single hyphen
                    // ("20-40"), while "20-", "-20" and "20-30-40" fail.
                    if (!rr1.Match(val.ToString()).Success)
                    {
                        error = "Значение неверно! Значение необходимо записывать в виде интервала (например 20-40), либо числа (например, 20)";
                        return false;
                    }

                    string[] dlvParts = val.ToString().Split('-');
                    int dLvMin = 0, dlvMax = 0;
                    // A single number gives one part and skips the interval rules. If either end
                    // is too large for int, TryParse fails and the rules are also skipped, so the
                    // value is accepted.
                    if (dlvParts.Length > 1 && int.TryParse(dlvParts[0], out dLvMin) && int.TryParse(dlvParts[1], out dlvMax))
                    {
                        // Together with the next check, this keeps min between 50% and 75% of max.
                        // For "10-40", 10 < 20, so the value is rejected here.
                        if (dLvMin < dlvMax * 0.5)
                        {
                            error = "Значение неверно! Минимальное значение не должно быть менее половины максимального!";
                            return false;
                        }
                        // For "35-40", 40 - 35 = 5 < 10, so the value is rejected. For "20-40", 20
                        // is not below 20 and 20 is not below 10, so it passes. A reversed
                        // interval such as "40-20" fails here because the difference is negative.
                        if (dlvMax - dLvMin < dlvMax * 0.25)
                        {
                            error = "Значение неверно! Разница максимального и минимального значений не должна быть менее 25% максимального срока!";
                            return false;
                        }
                    }
                    break;
                case CriteriaType.PeriodQuality:
                    if (!rrr.Match(val.ToString()).Success)
                    {
                        error = "Значение неверно! Значение необходимо записывать в виде числа (например 20)";
                        return false;
                    }
                    break;
                case CriteriaType.Price:
                case CriteriaType.Operation:
                case CriteriaType.Service:
                case CriteriaType.CapacityQuality:
                    if (!Utils.StringIsDecimal(val.ToString()))
                    {
                        error = "Значение неверно! Проверьте правильность заполнения поля.";
                        return false;
                    }
                    break;
                default:
                    error = string.Empty;
                    break;
            }

            error = string.Empty;
            return true;
        }

        /// <summary>
        /// Requires the weight text to satisfy Utils.StringIsDecimal and its Utils.StringToDecimal
        /// value to be at most 100. Exactly 100 passes, and no lower bound is checked here. The
        /// error message names the criterion through GetCriteriaDescriprion.
        /// </summary>
        public static bool CheckCriteriaWeight(CriteriaType type, object val, int compType, out string error)
        {
            if (!Utils.StringIsDecimal(val.ToString()))
            {
                error = "Значение должно быть числовым!";
                return false;
            }
            
            decimal maxWeight = 100;

            if (Utils.StringToDecimal(val.ToString()) > maxWeight)
            {
                error = string.Format("Значимость критерия \"{0}\" должна составлять не более {1}%", GetCriteriaDescriprion(type), maxWeight);
                return false;
            }

            error = string.Empty;
            return true;
        }

        /// <summary>
        /// Only the integer codes 2 and 3 return true, and every other value gives false.
        /// </summary>
        public static bool AllowSubcriteria(int type)
        {
            if (type == 2 || type == 3)
                return true;
            return false;
        }

        /// <summary>
        /// Sums the Weight column over the given rows, counting a null or empty Weight as 0, so an
        /// empty array gives 0.
        /// </summary>
        private static decimal GetWeightValue(DataRow[] crit)
        {
            decimal res = 0;
            foreach (var row in crit)
            {
                // decimal.Parse uses the current culture, so text that is not a number in that
                // culture throws FormatException and aborts the caller.
                res += decimal.Parse(row.IsNull("Weight")||row["Weight"].ToString().Equals(string.Empty) ? "0" : row["Weight"].ToString());
            }
            return res;
        }

        /// <summary>
        /// For each of the eight criteria types, selects top-level rows (Parent = 0) whose
        /// FieldName equals the type name and whose Criteria column equals 1, then totals their
        /// weights with GetWeightValue. The out error is set to an empty string and the result is
        /// true.
        /// </summary>
        public static bool CheckCriteriaWeightSums(DataTable dt, int CompType, out string error, string PrimaryKey)
        {
            // These filters are DataTable.Select expressions, so dt must contain Parent, FieldName
            // and Criteria columns or Select throws. FieldName matching follows the table's own
            // case-sensitivity setting.
            var priceRows = dt.Select(string.Format("[Parent] = 0 AND FieldName = 'Price' AND Criteria = 1"));
            var descriptionRows = dt.Select(string.Format("[Parent] = 0 AND FieldName = 'Description' AND Criteria = 1"));
            var qualityRows = dt.Select(string.Format("[Parent] = 0 AND FieldName = 'Quality' AND Criteria = 1"));
            var operationRows = dt.Select(string.Format("[Parent] = 0 AND FieldName = 'Operation' AND Criteria = 1"));
            var serviceRows = dt.Select(string.Format("[Parent] = 0 AND FieldName = 'Service' AND Criteria = 1"));
            var deliveryRows = dt.Select(string.Format("[Parent] = 0 AND FieldName = 'Delivery' AND Criteria = 1"));
            var periodQualityRows = dt.Select(string.Format("[Parent] = 0 AND FieldName = 'PeriodQuality' AND Criteria = 1"));
            var capacityQualityRows = dt.Select(string.Format("[Parent] = 0 AND FieldName = 'CapacityQuality' AND Criteria = 1"));
            decimal priceWeight = GetWeightValue(priceRows);
            decimal descriptionWeight = GetWeightValue(descriptionRows);
            decimal qualityWeight = GetWeightValue(qualityRows);
            decimal operationWeight = GetWeightValue(operationRows);
            decimal serviceWeight = GetWeightValue(serviceRows);
            decimal deliveryWeight = GetWeightValue(deliveryRows);
            decimal periodQualityWeight = GetWeightValue(periodQualityRows);
            decimal capacityQualityWeight = GetWeightValue(capacityQualityRows);

            error = string.Empty;
            return true;
        }
    }
}
