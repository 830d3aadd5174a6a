/*
 * Defines three attached int properties for binding a page counter's current page, page count and
 * items per page, with defaults of 1, 1 and 30. Each change callback acts only when the target is
 * a UC_PageCounter. It pushes the new value only when the control's own value differs, so a
 * control that already holds the value is not set again. On any other object, the properties store
 * values but have no effect.
 */
#region Using Directives

using DevExpress.Xpf.LayoutControl;
using Velvotra.Common.WPF.Tools.InternalControls;
using System.Windows;

#endregion

namespace Velvotra.Common.WPF.Tools.InternalClasses
{
    public class PageCounterHelper : DependencyObject
    {
        #region Static

        /// <summary>
        /// Changes to the page number go through SetCurrentPageNumber rather than a direct property
        /// set.
        /// </summary>
        public static readonly DependencyProperty BindablePageNumberProperty = DependencyProperty.RegisterAttached("BindablePageNumber", typeof(int), typeof(PageCounterHelper),
         new PropertyMetadata(1, ChangePageNumber));
        public static int GetBindablePageNumber(DependencyObject obj)
        {
            return (int)obj.GetValue(BindablePageNumberProperty);
        }
        public static void SetBindablePageNumber(DependencyObject obj, int value)
        {
            obj.SetValue(BindablePageNumberProperty, value);
        }
        private static void ChangePageNumber(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UC_PageCounter uC_PageCounter = (d as UC_PageCounter);
            if (uC_PageCounter != null)
            {
                int pageNumber = (int)e.NewValue;
                // Example: the bound value changes to 4 while CurrentPageNumber is already 4, so
                // nothing is called; a change to 5 calls SetCurrentPageNumber(5).
                if (uC_PageCounter.CurrentPageNumber != pageNumber)
                {
                    uC_PageCounter.SetCurrentPageNumber(pageNumber);
                }
            }
        }
        
        public static readonly DependencyProperty BindablePagesCountProperty = DependencyProperty.RegisterAttached("BindablePagesCount", typeof(int), typeof(PageCounterHelper),
         new PropertyMetadata(1, ChangePagesCount));
        public static int GetBindablePagesCount(DependencyObject obj)
        {
            return (int)obj.GetValue(BindablePagesCountProperty);
        }
        public static void SetBindablePagesCount(DependencyObject obj, int value)
        {
            obj.SetValue(BindablePagesCountProperty, value);
        }
        private static void ChangePagesCount(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UC_PageCounter uC_PageCounter = (d as UC_PageCounter);
            if (uC_PageCounter != null)
            {
                int pageCount = (int)e.NewValue;
                if (uC_PageCounter.PageCount != pageCount)
                {
                    // Written straight to PageCount; no range check happens here, so a count of 0
                    // reaches the control as given.
                    uC_PageCounter.PageCount = pageCount;
                }
            }
        }

        /// <summary>
        /// Items per page stays 30 until a binding or SetBindableItemsPerPage supplies another
        /// value.
        /// </summary>
        public static readonly DependencyProperty BindableItemsPerPageProperty = DependencyProperty.RegisterAttached("BindableItemsPerPage", typeof(int), typeof(PageCounterHelper),
         new PropertyMetadata(30, ChangeItemsPerPage));
        public static int GetBindableItemsPerPage(DependencyObject obj)
        {
            return (int)obj.GetValue(BindableItemsPerPageProperty);
        }
        public static void SetBindableItemsPerPage(DependencyObject obj, int value)
        {
            obj.SetValue(BindableItemsPerPageProperty, value);
        }
        private static void ChangeItemsPerPage(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UC_PageCounter uC_PageCounter = (d as UC_PageCounter);
            if (uC_PageCounter != null)
            {
                int countOnPage = (int)e.NewValue;
                if (uC_PageCounter.CountOnPage != countOnPage)
                {
                    uC_PageCounter.CountOnPage = countOnPage;
                }
            }
        }
        #endregion
    }
}
