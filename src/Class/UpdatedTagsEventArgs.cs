/*
 * Carries a list of tag items in an event and renders them as readable lines or as one TLV string.
 * ToString writes one line per item. A command element whose value parses as hex is shown by its
 * command description. Other items are shown as a description and their raw value.
 */
using static EvviZo.Class.Tags;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace EvviZo.Class
{
    /// <summary>
    /// Event class used to handle tags update notifications
    /// </summary>
    public class UpdatedTagsEventArgs : EventArgs
    {
        public List<TagItem> TagList { get; private set; }

        public UpdatedTagsEventArgs(List<TagItem> tagList)
        {
            // The caller's list reference is stored, not copied, so later changes to that list
            // show in both outputs.
            TagList = tagList;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            string tagDesc = "";
            int result;
            foreach(TagItem t in TagList)
            {
                tagDesc = "";
                result = 0;
                if (t.IsPrivateElement == true)
                {
                    // The value is read as hex, so "0A" becomes 10 before the cast to Command; if
                    // parsing fails the raw value is shown instead.
                    if (t.PrivateElement == PrivateElement.T001_COMMAND && Int32.TryParse(t.TagValue, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out result))
                    {
                        tagDesc = t.PrivateElement.ToDescription() + " - " + ((TxnObject.Command) result).ToDescription();
                    }
                    else
                    {
                        tagDesc = t.PrivateElement.ToDescription() + " - " + t.TagValue;
                    }
                }
                else
                {
                    tagDesc = t.TagID.ToDescription() + " - " + t.TagValue;
                }
                sb.AppendLine(tagDesc);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Returns the entire collection as a TLV
        /// </summary>
        /// <returns></returns>
        public string ToTLV()
        {
            StringBuilder sb = new StringBuilder();
            foreach(TagItem t in TagList)
            {
                // Item encodings are joined in list order with no separator.
                sb.Append(t.ToTLV());
            }
            return sb.ToString();
        }
    }
}
