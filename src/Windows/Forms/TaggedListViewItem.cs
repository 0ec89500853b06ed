/*
 * A ListViewItem built from a text, an image key and a Tag object; ToString shows the text and the
 * sub-item count, e.g. "Foo SubItems:1" for a fresh item.
 */
using System;
using System.Windows.Forms;

namespace Peltaro.Windows.Forms
{
    /// <summary>
    /// A ListViewItem with assigned tag object
    /// </summary>
    public class TaggedListViewItem : ListViewItem
    {
        public TaggedListViewItem( string text, string key, object tag )
            : base(text, key)
        {
            Tag = tag;
        }

        public override string ToString()
        {
            return string.Format( "{0} SubItems:{1}", Text, SubItems.Count );
        }
    }
}
