/*
 * Multi-binding converter that decides whether an item may be selected, using a level range and a
 * flag. As a MarkupExtension it returns itself, so it can be written inline in a binding without a
 * resource entry.
 */
using System;
using System.Windows.Data;
using System.Windows.Markup;

namespace Velvotra.Common.WPF.Tools.InternalControls
{
    public class LevelToAllowSelectConverter : MarkupExtension, IMultiValueConverter
    {
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                var levelStart = values[0] as int?;  //уровень (от)
                var levelEnd = values[1] as int?;    //уровень (до)
                var mask = values[2] as bool?;	   //разрешить выделение

                // && binds tighter than ||, so both levels present with start <= end gives true
                // whatever the flag (2 and 5 gives true). If either level is missing, only the
                // flag decides (null and 3 with flag true gives true). Both present with 5 and 2
                // gives false even when the flag is true.
                if (levelStart.HasValue && levelEnd.HasValue && levelStart <= levelEnd || 
                    (!levelStart.HasValue || !levelEnd.HasValue) && mask == true)
                {
                    return true;
                }

                return false;
            }
            catch
            {
            }

            // This is reached only if the block above throws, for example when fewer than three
            // values are bound; the caller then gets an empty string instead of a bool.
            return string.Empty;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
