/*
 * Lets a filter take a budget classification code as six separate text boxes and exchanges their
 * contents as one KBKDataStruct value. The boxes are created with the control and stacked
 * vertically in a fixed order. KBKValue reads or writes all six at once; nothing is validated or
 * joined into one string here.
 */
using System.Windows.Controls;

namespace Velvotra.Common.WPF.Tools.InternalControls
{
    /// <summary>
    /// Окно ввода КБК в фильтре: раздельные поля частей кода (ведомство, раздел, статья, вид расходов, КОСГУ, доп.)
    /// </summary>
    public class KBKCustomFilterControl_PART : UserControl
    {
        /// <summary>
        /// MaxLength caps what the user can type in each part: 3, 4, 10, 3 and 3 characters; the
        /// additional classification box has no cap.
        /// </summary>
        private readonly TextBox _department = new TextBox { MaxLength = 3, ToolTip = "Ведомство" };
        private readonly TextBox _section = new TextBox { MaxLength = 4, ToolTip = "Раздел, подраздел" };
        private readonly TextBox _task = new TextBox { MaxLength = 10, ToolTip = "Целевая статья" };
        private readonly TextBox _typeExpenditure = new TextBox { MaxLength = 3, ToolTip = "Вид расходов" };
        private readonly TextBox _kosgu = new TextBox { MaxLength = 3, ToolTip = "КОСГУ" };
        private readonly TextBox _additionKL = new TextBox { ToolTip = "Дополнительная классификация" };

        public KBKCustomFilterControl_PART()
        {
            var panel = new StackPanel();
            foreach (var textBox in new[] { _department, _section, _task, _typeExpenditure, _kosgu, _additionKL })
                panel.Children.Add(textBox);
            Content = panel;
        }

        /// <summary>
        /// Код КБК по частям
        /// </summary>
        public KBKDataStruct KBKValue
        {
            get
            {
                // Each read builds a new value from the current box texts, so edits to the
                // returned value reach the boxes only when it is assigned back.
                return new KBKDataStruct
                {
                    DepartmentTextValue = _department.Text,
                    SectionTextValue = _section.Text,
                    TaskTextValue = _task.Text,
                    TypeExpenditureTextValue = _typeExpenditure.Text,
                    KOSGUTextValue = _kosgu.Text,
                    AdditionKLTextValue = _additionKL.Text
                };
            }
            set
            {
                // MaxLength does not apply to text set from code, so longer parts pass into the
                // boxes unchanged.
                _department.Text = value.DepartmentTextValue;
                _section.Text = value.SectionTextValue;
                _task.Text = value.TaskTextValue;
                _typeExpenditure.Text = value.TypeExpenditureTextValue;
                _kosgu.Text = value.KOSGUTextValue;
                _additionKL.Text = value.AdditionKLTextValue;
            }
        }
    }
}
