/*
 * Converts a UiDescriptor to and from the text of its TopicId, and reports string as the only type
 * it converts with, without deferring to the base converter.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace Peltaro.Windows.Forms
{
    public class UiDescriptorConverter : TypeConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return typeof(String) == destinationType;
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return typeof(String) == sourceType;
        }

        /// <summary>
        /// A descriptor converts to the text of its TopicId.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (typeof(String) != destinationType)
            {
                return null;
            }

            // value must be a UiDescriptor; a null culture formats with the current culture.
            return ((UiDescriptor)value).TopicId.ToString(culture);
        }

        /// <summary>
        /// The string is parsed as the TopicId.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (!(value is String))
                return null;

            // Text that is not an integer makes int.Parse throw a FormatException, and a value
            // outside the Int32 range throws an OverflowException.
            return new UiDescriptor(int.Parse((String)value, culture));
        }
    }
}
