// Written from its callers: the chart kinds offered under the OLAP viewer's pivot grid.
using System;
using DevExpress.Xpf.Charts;
using DevExpress.Xpf.Editors;

namespace Velvotra.Common.WPF.Olap
{
    public static class ChartFactory
    {
        public static readonly Type XYDiagram2DType = typeof(XYDiagram2D);
        public static readonly Type SimpleDiagram2DType = typeof(SimpleDiagram2D);
        public static readonly Type SimpleDiagram3DType = typeof(SimpleDiagram3D);
        public static readonly Type XYDiagram3DType = typeof(XYDiagram3D);
        public static readonly Type DefaultSeriesType = typeof(BarSideBySideSeries2D);

        /// <summary>
        /// Пункты списка - виды диаграмм (Tag - тип)
        /// </summary>
        public static void InitComboBox(ComboBoxEdit comboBox, Type[] types)
        {
            comboBox.Items.Clear();
            foreach (var type in types)
                comboBox.Items.Add(new ComboBoxEditItem { Content = type.Name, Tag = type });
        }

        /// <summary>
        /// Диаграмма вида type; вид ряда (Series) дает двумерную диаграмму с рядами этого вида
        /// </summary>
        public static Diagram GenerateDiagram(Type type, bool showPointsLabels)
        {
            if (typeof(Series).IsAssignableFrom(type))
                return new XYDiagram2D { SeriesTemplate = (Series)Activator.CreateInstance(type) };
            return (Diagram)Activator.CreateInstance(type);
        }
    }
}
