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
        /// Every value converts to the same fixed text, whatever its TopicId.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (typeof(String) != destinationType)
            {
                return null;
            }

            return "Gut";
        }

        /// <summary>
        /// Any string yields a descriptor with topic id 1000. The text is not parsed.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (!(value is String))
                return null;

            return new UiDescriptor(1000);
        }
    }
}
