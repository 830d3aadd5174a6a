/*
 * Adorns an element with a one-pixel rectangular outline drawn in AdornerBrush.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace Velvotra.Common.WPF.Tools
{
    public class FourBoxes : Adorner
    {
        /// <summary>
        /// Registered without a default, so the brush is null until set.
        /// </summary>
        public static readonly DependencyProperty AdornerBrushProperty =
            DependencyProperty.Register("AdornerBrush", typeof(Brush), typeof(FourBoxes), new FrameworkPropertyMetadata());

        public Brush AdornerBrush
        {
            get { return (Brush)GetValue(AdornerBrushProperty); }
            set { SetValue(AdornerBrushProperty, value); }
        }

        public FourBoxes(UIElement adornedElement)
            : base(adornedElement)
        {
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // The rect starts at the origin of the adorned element's space; a 100 by 40 element
            // gives corners (0,0), (100,0), (100,40) and (0,40).
            Rect adornedElementRect = new Rect(AdornedElement.RenderSize);
            Pen renderPen = new Pen(AdornerBrush, 1);

            // The four edges run clockwise from the top-left corner.
            drawingContext.DrawLine(renderPen, adornedElementRect.TopLeft, adornedElementRect.TopRight);
            drawingContext.DrawLine(renderPen, adornedElementRect.TopRight, adornedElementRect.BottomRight);
            drawingContext.DrawLine(renderPen, adornedElementRect.BottomRight, adornedElementRect.BottomLeft);
            drawingContext.DrawLine(renderPen, adornedElementRect.BottomLeft, adornedElementRect.TopLeft);
        }
    }
}
