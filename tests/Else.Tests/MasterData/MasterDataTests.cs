/*
 * Tests the shipped master data: the version and owner check, the order and counts of the state
 * lists, and prefix lookup of cities and zip codes. The nested OtherMasterData lets the theory
 * feed any version and owner into the same check.
 */
using System.Linq;
using System.Xml;
using Else.Model.MasterData;
using Xunit;

namespace Else.Tests.MasterData
{
    /// <summary>
    /// xUnit does not run tests of the same collection in parallel with each other.
    /// </summary>
    [Collection("Program")]
    public class MasterDataTests
    {
        private class OtherMasterData : Else.MasterData.MasterData
        {
            public string OtherVersion = "1.0";
            public string OtherOwner = "M";

            /// <summary>
            /// Version and Owner read the public fields, so an object initializer can set them
            /// before CheckVersion runs.
            /// </summary>
            public override string Version => OtherVersion;

            public override string Owner => OtherOwner;
        }

        [Fact]
        public void ShippedMasterDataLoadsAndPassesTheVersionCheck()
        {
            var masterData = new Else.MasterData.MasterData();

            masterData.CheckVersion();
            Assert.Equal("M", masterData.Owner);
            Assert.EndsWith("MasterData.data", masterData.FileName);
        }

        [Fact]
        public void StatesListGermanyFirstWithItsFederalStates()
        {
            var masterData = new Else.MasterData.MasterData();

            Assert.Equal("DEU", masterData.States.First().Key);
            // Deutschland is the very instance listed first, not an equal copy.
            Assert.Same(masterData.States.First(), masterData.Deutschland);
            Assert.Contains(masterData.States, MDState.IstDDR);
            Assert.Equal(16, masterData.FederalStatesDEU.Count());
            Assert.Equal(15, masterData.FederalStatesDDR.Count());
            Assert.Contains(masterData.SMBSStates, s => s.Key == "RUS");
            Assert.DoesNotContain(masterData.SMBSStates, s => s.Key == "FRA");
            Assert.Contains(masterData.NonParagraph13States, s => s.Key == "FRA");
        }

        [Fact]
        public void CitiesAndZipCodesAutoCompleteByPrefix()
        {
            var masterData = new Else.MasterData.MasterData();
            int count = 10;

            // The lower-case prefix "mü" still finds "München".
            Assert.Contains("München", masterData.Cities.GetMatches("mü", ref count).Select(m => m.Value));
            // count is passed by ref and the call can change it, so it is reset before each
            // lookup.
            count = 10;
            Assert.Contains("40213", masterData.Zips.GetMatches("40", ref count).Select(m => m.Value));
            count = 10;
            Assert.Empty(masterData.Zips.GetMatches("99999", ref count));
        }

        [Theory]
        [InlineData("0.9", "M")]
        [InlineData("1.0", "X")]
        [InlineData("", "M")]
        public void MasterDataOfWrongOwnerOrOlderVersionIsRefused(string version, string owner)
        {
            var masterData = new OtherMasterData { OtherVersion = version, OtherOwner = owner };

            // An older version, a foreign owner or an empty version each make CheckVersion throw
            // XmlException.
            Assert.Throws<XmlException>(() => masterData.CheckVersion());
        }
    }
}
