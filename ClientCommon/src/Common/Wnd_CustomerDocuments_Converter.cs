/*
 * Turns a customer document's numeric type into the type's display name for the document selection
 * form. On each conversion it fetches the full table of document types from the server and picks
 * the row whose CustomerDocType_Id equals the document's DocType. The conversion runs one way
 * only.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Velvotra.Common;
using Velvotra.CustomerDocuments;
using System.Data;

namespace Velvotra.Common
{
    public class Wnd_CustomerDocuments_Converter : IValueConverter
    {
        // конвретируем типы документов и отображаем их в форме выбора документов
        public object Convert(object value, Type targetType, object parameter,
                              System.Globalization.CultureInfo culture)
        {
            // The parameter selects the conversion; with no usable parameter, or with any
            // parameter other than getDocType, the result is null.
            if (parameter == null || string.IsNullOrWhiteSpace(parameter.ToString()))
            {
                return null;
            }
            switch (parameter.ToString())
            {
                // конвертирование типов документов
                case "getDocType":
                    {
                        string resultValue = String.Empty;
                        // получаем список всех типов документов
                        DataSet ds = GlobalOperatorInfo.ServerProxyCommon_Instance_GetCustomerDocTypes();
                        if (ds == null)
                        {
                            return "{при загрузке возникла ошибка}";
                        }
                        try
                        {
                            if (ds.Tables[0].Rows.Count > 0)
                            {
                                // value must be a CustomerDocumentInfo, and the filter reads, for
                                // example, CustomerDocType_Id = 3. If the cast fails or no row
                                // matches, indexing [0] throws, the empty catch below absorbs it,
                                // and the method ends by returning null.
                                resultValue = ds.Tables[0].Select("CustomerDocType_Id = " + ((CustomerDocumentInfo)value).DocType.ToString())[0]["TypeName"].ToString();
                            }
                            else
                            {
                                resultValue = "{неизвестно}";
                            }
                            return resultValue;
                        }
                        catch
                        {
 
                        }
                        break;
                    }
            }
            return null;
        }

        // определяем обратную операцию конвертирования
        public object ConvertBack(object value, Type targetType, object parameter,
                                  System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
