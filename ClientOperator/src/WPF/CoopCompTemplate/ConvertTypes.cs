/*
 * Three multi-value converters style a DevExpress grid cell from a list of ErrorRecord objects:
 * each takes the list as its first bound value and the cell's EditGridCellData as its second. Each
 * picks the records whose ColumnId equals the cell column's FieldName and whose RowNumber equals
 * the row's "Number" value. The converters then show an icon, build a tooltip or paint the cell
 * red. None supports converting back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using DevExpress.Xpf.Grid;

namespace Velvotra.Client.Operator.WPF.CoopCompTemplate
{
  /// <summary>
  /// An error is tied to a cell by RowNumber, matched against the row's "Number" column rather than
  /// its grid position, and by ColumnId, matched against the column's FieldName.
  /// </summary>
  public class ErrorRecord
  {
    public int RowNumber { get; set; }
    public string ColumnId { get; set; }
    public string ErrorText { get; set; }
  }

  public class InputColumn
  {
    public int? CorrelateId { get; set; }
    public string CorrelateDisplayName { get; set; }
  }

  public class CorrelateRecord
  {
    public string IdName { get; set; }
    public string DisplayName { get; set; }
    public int? CorrelateId { get; set; }
    public string CorrelateDisplayName { get; set; }
    public string Type { get; set; }
  }

  public class ProcessedGridCellTemplateImageVisibleTipConverter : IMultiValueConverter
  {
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
      // If either bound value is missing or of another type, the as-cast gives null and the method
      // falls through to Collapsed.
      List<ErrorRecord> errorRecords = values[0] as List<ErrorRecord>;
      EditGridCellData cell = values[1] as EditGridCellData;
      if (errorRecords != null && cell != null)
      {
        var erRecords = errorRecords.Where(x =>
        {
          // Only rows backed by a DataRowView can match; the "Number" value must convert to an
          // int, so a cell in column "Price" of a row whose Number is 5 matches a record with
          // RowNumber 5 and ColumnId "Price".
          DataRowView dataRow = cell.RowData.Row as DataRowView;
          return dataRow != null && (x.ColumnId == cell.Column.FieldName &&
                                     x.RowNumber == System.Convert.ToInt32(dataRow["Number"]));
        }).ToList();

        if (erRecords.Any())
          return Visibility.Visible;
      }
      return Visibility.Collapsed;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
      // These converters only feed values to the view, so converting back is refused.
      throw new NotSupportedException();
    }
  }

  public class ProcessedGridCellTemplateToolTipConverter : IMultiValueConverter
  {
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
      List<ErrorRecord> errorRecords = values[0] as List<ErrorRecord>;
      EditGridCellData cell = values[1] as EditGridCellData;
      if (errorRecords != null && cell != null)
      {
        var erRecords = errorRecords.Where(x =>
       {
         DataRowView dataRow = cell.RowData.Row as DataRowView;
         return dataRow != null && (x.ColumnId == cell.Column.FieldName && x.RowNumber == System.Convert.ToInt32(dataRow["Number"]));
       }).ToList();
        
        // Every matching message is kept, so two errors on one cell give "Empty; Too long".
        if (erRecords.Any())
          return string.Join("; ", erRecords.Select(x => x.ErrorText).ToList());
      }
      // Returning null leaves the cell without a tooltip.
      return null;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
      throw new NotSupportedException();
    }
  }
  public class ProcessedGridCellTemplateBackgroundConverter : IMultiValueConverter
  {
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
      List<ErrorRecord> errorRecords = values[0] as List<ErrorRecord>;
      EditGridCellData cell = values[1] as EditGridCellData;
      var isEr = false;
      if (errorRecords != null && cell != null)
      {
        isEr = errorRecords.Where(x =>
        {
          DataRowView dataRow = cell.RowData.Row as DataRowView;
          return dataRow != null && (x.ColumnId == cell.Column.FieldName &&
                                     x.RowNumber == System.Convert.ToInt32(dataRow["Number"]));
        }).Any();
      }
      
      // A null brush leaves the cell's background unset instead of painting it.
      return isEr ? new SolidColorBrush(Colors.Red) : null;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
      throw new NotSupportedException();
    }
  }
}
