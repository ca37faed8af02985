/*
 * Tests that the data value types compare by content and that the marshallers reject bad input. A
 * copy made with the copy constructor must be equal by ==, by Equals and by hash code. Changing
 * one member of the copy, including a nested object or a list element, must then make it unequal,
 * so the copy cannot share those nested parts with the original. Encoding a null non-optional list
 * and decoding a negative element count must each fail with a specific exception.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace Ixvera.IFace.Pmmi.Tests
{
    /// <summary>
    /// Job 13, and the error paths the marshallers check.
    /// </summary>
    public class DataValueTests
    {
        /// <summary>
        /// A copy is equal and hashes alike; after the change it is not equal.
        /// </summary>
        private static void AssertValue(dynamic original, dynamic copy, Action<dynamic> change)
        {
            // Both arguments are dynamic, so == and != bind at run time to the operators of the
            // actual type; with a static object type they would only compare references.
            Assert.True(copy == original);
            Assert.True(copy.Equals(original));
            Assert.Equal(original.GetHashCode(), copy.GetHashCode());
            // The change touches only the copy; if the copy shared a nested object or list with
            // the original, both would change and the inequality checks below would fail.
            change(copy);
            // != and Equals are checked separately because a type can implement them separately.
            Assert.True(copy != original);
            Assert.False(copy.Equals(original));
        }

        [Fact]
        public void CopiesAreEqualAndHashAlikeUntilOneMemberChanges()
        {
            var media = new MediaInfo { Name = "Plain", Weight = 80, Width = 210, Length = 297, Tab = true };
            var contradiction = new RuntimeContradiction { RuntimeContradictionType = RuntimeContradictionType.MediaNotAvailable, TrayId = 3, Media = media };
            var sheets = new SheetsToRemoveFromLocation { OutputLocation = "stacker", NrSheets = 2 };
            var general = new GeneralInfo { OutputTrayLinking = OutputTrayLinking.Fast };
            var action = new ReconditionAction { ReconditionActionType = ReconditionActionType.RemoveSheets, SheetsToRemoveFromLocations = new List<SheetsToRemoveFromLocation> { sheets } };
            var stop = new TransactionPrintStopInfo { LastPrintedPage = 5, RuntimeContradictions = new List<RuntimeContradiction> { contradiction } };
            var possible = new PossibleValues { SubKeys = new List<string> { "tray1" }, Values = new List<List<string>> { new List<string> { "A4" } } };
            var item = new SettingItem { Key = "language", Value = "nl" };
            var usage = new CleanSheetsHourlyUsage { Simplex = 3, Duplex = 5 };

            // Each line pairs an original, its copy and one change that the copy must notice; c is
            // dynamic, so the member assignments bind at run time.
            AssertValue(media, new MediaInfo(media), c => c.CycleCount = 1);
            // The change goes through the nested Media object, so RuntimeContradiction must copy
            // Media and compare it by content.
            AssertValue(contradiction, new RuntimeContradiction(contradiction), c => c.Media.Weight = 90);
            // Clearing NrSheets to null must count as a difference from 2.
            AssertValue(sheets, new SheetsToRemoveFromLocation(sheets), c => c.NrSheets = null);
            // The original never sets SecurePrintingEnabled, so assigning false must differ from
            // its default.
            AssertValue(general, new GeneralInfo(general), c => c.SecurePrintingEnabled = false);
            AssertValue(action, new ReconditionAction(action), c => c.SheetsToRemoveFromLocations[0].PossiblyInInternalGatherStation = true);
            AssertValue(stop, new TransactionPrintStopInfo(stop), c => c.RuntimeContradictions[0].TrayId = null);
            // Adding to an inner list must break equality, so the copy needs its own inner lists
            // and equality has to compare them element by element.
            AssertValue(possible, new PossibleValues(possible), c => c.Values[0].Add("A3"));
            AssertValue(item, new SettingItem(item), c => c.Value = "en");
            AssertValue(usage, new CleanSheetsHourlyUsage(usage), c => c.Duplex = 6);
        }

        [Fact]
        public void ANullListInPossibleValuesFailsWithTheAssertMessage()
        {
            var writer = new BinaryWriter(new MemoryStream());
            // Encoding stops at the check, so the same writer can be reused; the message names the
            // element as item.SubKeys.
            var noSubKeys = Assert.Throws<InvalidOperationException>(() => PossibleValuesMarshaller.Encode(writer, new PossibleValues { SubKeys = null }, null, new InterfaceBrokers()));
            Assert.Contains("Non-optional element 'item.SubKeys'", noSubKeys.Message);
            var noValues = Assert.Throws<InvalidOperationException>(() => PossibleValuesMarshaller.Encode(writer, new PossibleValues { Values = null }, null, new InterfaceBrokers()));
            Assert.Contains("Non-optional element 'item.Values'", noValues.Message);
        }

        [Fact]
        public void ANegativeElementCountIsInvalidData()
        {
            // The stream holds only the four bytes of -1 as an element count. BinaryReader reads
            // little-endian and BitConverter follows machine order, so this matches on
            // little-endian machines.
            var reader = new BinaryReader(new MemoryStream(BitConverter.GetBytes(-1)));
            Assert.Throws<InvalidDataException>(() => SettingKeysMarshaller.Decode(reader, null, new InterfaceBrokers()));
        }
    }
}
