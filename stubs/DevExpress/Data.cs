// Stands in for the DevExpress suite (DevExpress.Data, DevExpress.Utils, DevExpress.XtraEditors), not the real library: only the members the project uses.
using System;
using System.Collections.Generic;

namespace DevExpress.Data
{
    public enum SummaryItemType { Sum, Count, Custom }
    public enum UnboundColumnType { Integer, String, Boolean, Object }
    public enum ColumnSortOrder { None, Ascending, Descending }

    public class CustomSummaryEventArgs : EventArgs
    {
        public object Item { get; set; }
        public object TotalValue { get; set; }
    }

    public delegate void CustomSummaryEventHandler(object sender, CustomSummaryEventArgs e);

    public abstract class DataControllerBase
    {
        public const int InvalidRow = int.MinValue + 1;
    }

    public class GroupRowInfo
    {
        public int Handle { get; set; }
        public int Level { get; set; }
    }

    /// <summary>The stand-in keeps no rows, so no groups.</summary>
    public class DataController : DataControllerBase
    {
        private readonly List<GroupRowInfo> groupInfo = new List<GroupRowInfo>();
        public IList<GroupRowInfo> GroupInfo { get { return groupInfo; } }
    }
}

namespace DevExpress.Utils
{
    public enum DefaultBoolean { True, False, Default }
}

namespace DevExpress.XtraEditors.DXErrorProvider
{
    public enum ErrorType { None, Critical }
}

namespace DevExpress.Data.Filtering
{
    public enum FilterCondition { Contains, Default }

    public enum BinaryOperatorType { Equal, Less, GreaterOrEqual }

    public abstract class CriteriaOperator
    {
        /// <summary>The stand-in has no criteria language: no text gives a criterion.</summary>
        public static CriteriaOperator Parse(string criteria, params object[] parameters) { return null; }
    }

    public class CriteriaOperatorCollection : List<CriteriaOperator>
    {
    }

    public class OperandProperty : CriteriaOperator
    {
        public OperandProperty(string propertyName) { PropertyName = propertyName; }
        public string PropertyName { get; set; }
    }

    public class OperandValue : CriteriaOperator
    {
        public OperandValue(object value) { Value = value; }
        public object Value { get; set; }
    }

    public class BinaryOperator : CriteriaOperator
    {
        public CriteriaOperator LeftOperand { get; set; }
        public CriteriaOperator RightOperand { get; set; }
        public BinaryOperatorType OperatorType { get; set; }
    }

    public class FunctionOperator : CriteriaOperator
    {
        private readonly CriteriaOperatorCollection operands = new CriteriaOperatorCollection();
        public CriteriaOperatorCollection Operands { get { return operands; } }
    }

    public class GroupOperator : CriteriaOperator
    {
        private readonly CriteriaOperatorCollection operands = new CriteriaOperatorCollection();
        public CriteriaOperatorCollection Operands { get { return operands; } }
    }
}

namespace DevExpress.Data.Filtering.Helpers
{
    using System.ComponentModel;

    public class ExpressionEvaluator
    {
        private readonly CriteriaOperator criteria;
        /// <summary>
        /// The properties and caseSensitive arguments are dropped here, unlike DevExpress, where
        /// the evaluator reads the object's values through these property descriptors and uses the
        /// flag for text comparison; only the criterion is kept.
        /// </summary>
        public ExpressionEvaluator(PropertyDescriptorCollection properties, CriteriaOperator criteria, bool caseSensitive) { this.criteria = criteria; }

        /// <summary>The stand-in evaluates no criteria: only "no criterion" is known, and everything fits it.</summary>
        public bool Fit(object theObject)
        {
            if (criteria == null)
                return true;
            throw new NotSupportedException("The DevExpress stand-in does not evaluate filter criteria.");
        }
    }
}

namespace DevExpress.Xpf.Data
{
    public class RowHandle
    {
        public RowHandle(int value) { Value = value; }
        public int Value { get; private set; }
    }
}
