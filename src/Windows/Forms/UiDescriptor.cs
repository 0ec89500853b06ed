/*
 * Holds an integer topic id; the TypeConverter attribute lets TypeDescriptor-based code convert it
 * to and from that id's text.
 */
using System.ComponentModel;

namespace Peltaro.Windows.Forms
{
    [TypeConverter(typeof(UiDescriptorConverter))]
    public class UiDescriptor
{
        public int TopicId;
        public UiDescriptor(int topicId)
        {
            this.TopicId = topicId;
        }
    }
}
