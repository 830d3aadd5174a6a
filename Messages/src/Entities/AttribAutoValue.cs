/*
 * Holds one record as plain settable properties with no behaviour: two integer keys, a table and
 * field name, a text value and several nullable integer, string and boolean fields.
 */
using System;
using System.Data.Common;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{
    public class AttribAutoValue
    {
        public Int32 Id { get; set; }
        public Int32 Code { get; set; }
        public String TableName { get; set; }
        public String AttribFieldName { get; set; }
        public Int32? DeliveryWorkId { get; set; }
        public Int32? CompetitionType { get; set; }
        public String Text { get; set; }
        public String PlacingWayCode { get; set; }
        public Boolean? IsDrugPurchase { get; set; }
        public Boolean? IsMedicalProduct { get; set; }
    }
}
