/*
 * Picks one of four image values for a multi-binding according to a message's TypeOfMessage,
 * falling back to the default image when the type is null or is not one of the three handled
 * kinds.
 */
using System;
using Velvotra.Messages.Entities.MailObjects;
using System.Windows.Data;

namespace Velvotra.Mail.Converters
{
    /// <summary>
    /// Converter for getting the image that combines the 
    /// unread message images and the type of message images
    /// </summary>
    public class TypeOfMessageToImageConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The binding must supply five values in this order: the nullable message type, then
            // the input, internal, output and default images, and the chosen image is returned as
            // given, without conversion.
            TypeOfMessage? type = (TypeOfMessage?)values[0];
            object imageInput = values[1];
            object imageInternal = values[2];
            object imageOutput = values[3];
            object imageDefault = values[4];

            if(!type.HasValue)
                return imageDefault;

            switch(type.Value)
            {
                case TypeOfMessage.Input: return imageInput;
                case TypeOfMessage.Internal: return imageInternal;
                case TypeOfMessage.Output: return imageOutput;
                default: return imageDefault;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
