/*
 * Tests Tags, the store of EMV and private elements. They cover round trips through XML
 * (Serialize) and TLV (ToTLV, StringToList), the decoding of TVR and CVM values into readable
 * lines, and TlvToString on short input. They also cover how setting a cryptogram keeps the
 * earlier value and how the UpdatedTagsEvent handler and its event args behave.
 */
using System;
using System.Linq;
using EvviZo.Class;
using Xunit;

namespace CTE.Tests
{
    public class TagsTests
    {
        [Fact]
        public void XmlAndTlv_GiveBackTheSameElements()
        {
            var tags = new Tags();
            // Every element gets a distinct value taken from its own enum number, so any mix-up
            // between elements changes the compared strings.
            foreach (Tags.EmvElement element in Enum.GetValues(typeof(Tags.EmvElement)))
                tags.SetStringValue(element, "E" + (int)element);
            foreach (Tags.PrivateElement element in Enum.GetValues(typeof(Tags.PrivateElement)))
                tags.SetStringValue(element, "P" + (int)element);

            var fromXml = new Tags(tags.Serialize()).ToList;
            // Both order and content must survive XML, and the value is checked through two XML
            // entry points.
            Assert.Equal(tags.ToList.Select(t => t.ID + "=" + t.TagValue), fromXml.Select(t => t.ID + "=" + t.TagValue));
            Assert.Equal(tags.ToList.Select(Key), fromXml.Select(Key));
            var setFromXml = new Tags();
            setFromXml.SetSerializeTags(tags.Serialize());
            Assert.Equal(tags.ToList.Select(Key), setFromXml.ToList.Select(Key));

            var fromTlv = Tags.StringToList(tags.ToTLV());
            Assert.Equal(tags.ToList.Select(Key), fromTlv.Select(Key));
            // The enum value of t19F26_1ST_CRYPTOGRAM is 0x19F26, which is 106278, so the expected
            // value is "E106278".
            Assert.Equal("E" + 0x19F26, fromTlv.Single(t => !t.IsPrivateElement && t.TagID == Tags.EmvElement.t19F26_1ST_CRYPTOGRAM).TagValue);
        }

        /// <summary>
        /// ID alone can't tell an EMV tag from a private one, so the key carries a P or E prefix
        /// plus the element and value.
        /// </summary>
        private static string Key(Tags.TagItem t)
        {
            return (t.IsPrivateElement ? "P" + t.PrivateElement : "E" + t.TagID) + "=" + t.TagValue;
        }

        [Fact]
        public void ToExtendedString_DecodesTvrAndCvm()
        {
            var tvr = new Tags.TagItem(Tags.EmvElement.t95_TVR, "8000000400").ToExtendedString();
            // Five TVR bytes give 40 lines, eight per byte. Index 32 is byte 5 bit 8, and index 29
            // is byte 4 bit 3, which is set by the 0x04 in byte 4. A four-byte value is not
            // decoded at all.
            Assert.Equal(40, tvr.Count);
            Assert.Equal("Byte1 Bit8: 1 - Offline data authentication was not performed", tvr[0]);
            Assert.Equal("Byte5 Bit8: 0 - Default TDOL used", tvr[32]);
            Assert.Equal("      Bit3: 1 - RFU", tvr[29]);
            Assert.Empty(new Tags.TagItem(Tags.EmvElement.t95_TVR, "80000004").ToExtendedString());

            var cvm = new Tags.TagItem(Tags.EmvElement.t9F34_CVM, "4A0302").ToExtendedString();
            Assert.Equal("      Bit7: 1 - Apply succeeding CVR if CVM Unseccessful", cvm[1]);
            // In 0x4A, bit 7 (0x40) is set, and the low six bits 0x0A are not a known CVM code.
            Assert.Equal("      Bit6-1: 0A - Error, Unknown Value", cvm[2]);
            Assert.Equal("Byte3 '02' - Successful (e.g. for Offline PIN)", cvm.Last());
        }

        [Fact]
        public void TlvToString_OfATruncatedRecord_IsEmpty()
        {
            // Records are a four-character ID, a four-digit length and the value, so "T00A0001" +
            // "0" reads as code 0. "T00A00" stops inside the length and gives an empty string.
            Assert.Equal("", Tags.TlvToString("T00A00"));
            Assert.Contains("T00A_RESULT_CODE     - 0", Tags.TlvToString("T00A00010"));
        }

        [Fact]
        public void ChangedCryptogram_KeepsTheOldValue()
        {
            var tags = new Tags();
            tags.SetStringValue(Tags.EmvElement.t9F26_CRYPTOGRAM, "1111");
            // Setting the same cryptogram twice keeps nothing. Only a changed value moves the old
            // one into t19F26_1ST_CRYPTOGRAM.
            tags.SetStringValue(Tags.EmvElement.t9F26_CRYPTOGRAM, "1111");
            Assert.Null(tags.GetTagItem(Tags.EmvElement.t19F26_1ST_CRYPTOGRAM));
            tags.SetStringValue(Tags.EmvElement.t9F26_CRYPTOGRAM, "2222");
            Assert.Equal("1111", tags.GetStringValue(Tags.EmvElement.t19F26_1ST_CRYPTOGRAM));
            Assert.Equal("2222", tags.GetStringValue(Tags.EmvElement.t9F26_CRYPTOGRAM));
            // An element that was never set reads as -1 through GetIntValue.
            Assert.Equal(-1, tags.GetIntValue(Tags.PrivateElement.T005_TIMEOUT));
        }

        [Fact]
        public void ThrowingUpdatedTagsHandler_MakesTheSetterThrow()
        {
            var tags = new Tags();
            tags.UpdatedTagsEvent += (s, e) => { throw new InvalidOperationException("handler"); };
            // An exception from an event handler comes out of the setter wrapped in TxnException,
            // with the handler's message kept in the text.
            var ex = Assert.Throws<TxnException>(() => tags.SetIntValue(Tags.PrivateElement.T005_TIMEOUT, 5));
            Assert.Contains("handler", ex.Message);
        }

        [Fact]
        public void UpdatedTagsEventArgs_ListsAndEncodesTheTags()
        {
            UpdatedTagsEventArgs args = null;
            var tags = new Tags();
            tags.UpdatedTagsEvent += (s, e) => args = e;
            tags.SetStringValue(Tags.PrivateElement.T001_COMMAND, "004");
            tags.SetStringValue(Tags.EmvElement.t5A_APP_PAN, "4761");
            // Args from the last event list both tags, not only the one just set. In TLV the EMV
            // tag 5A is padded to "005A", followed by length "0004" and "4761".
            Assert.Equal("Command - Process EMV" + Environment.NewLine + "Application PAN - 4761" + Environment.NewLine, args.ToString());
            Assert.Equal("T0010003004005A00044761", args.ToTLV());
        }
    }
}
