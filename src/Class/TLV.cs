using System;
using System.Globalization;

namespace EvviZo.Class
{
    /// <summary>
    /// One TLV record: 4 characters of element id, the value's length in 4 hex digits, then the
    /// value. A private element is written "T" and its number in 3 hex digits (T00A), an EMV
    /// element in 4 hex digits (9F02, 005A). An EMV number over 0xFFFF puts the part above the
    /// last 3 hex digits in one base-36 digit, so 0x19F26 is written PF26.
    /// </summary>
    public class TLV
    {
        private const string Digits = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";

        public int Name { get; set; }
        public string Value { get; set; }
        public Type ElementType { get; set; }

        public TLV()
        {
        }

        public TLV(string record)
        {
            string id = record.Substring(0, 4);
            int length = Convert.ToInt32(record.Substring(4, 4), 16);
            Value = record.Substring(8, length);
            int low = Convert.ToInt32(id.Substring(1), 16);
            if (id[0] == 'T')
            {
                ElementType = typeof(Tags.PrivateElement);
                Name = low;
            }
            else
            {
                int high = Digits.IndexOf(char.ToUpperInvariant(id[0]));
                if (high < 0)
                    throw new FormatException("Invalid element id " + id);
                ElementType = typeof(Tags.EmvElement);
                Name = (high << 12) + low;
            }
        }

        public override string ToString()
        {
            string value = Value ?? "";
            string id = ElementType == typeof(Tags.PrivateElement) ? "T" + Name.ToString("X3", CultureInfo.InvariantCulture)
                : Digits[Name >> 12] + (Name & 0xFFF).ToString("X3", CultureInfo.InvariantCulture);
            return id + value.Length.ToString("X4", CultureInfo.InvariantCulture) + value;
        }
    }
}
