/*
 * Tests the station search end to end through TestPhone.Run, the station suggestions, the merging
 * of lines in LocalData.GetStation, and station history counting. Screens are checked for page
 * addresses, control texts and the image that marks each line's direction type.
 */
using System.Collections.Generic;
using HangzhouBus.Common;
using HangzhouBus.LocalInfo;
using Xunit;

namespace HangzhouBus.Tests
{
    public class StationTests
    {
        [Fact]
        public void StationSearchOpensTheStationPageAndALineThereOpensItsStops()
        {
            TestPhone.Fresh();
            // The partial "武林" is resolved to 武林广场, and tapping 21路 on the station page opens that
            // line's page at its stops.
            string screen = TestPhone.Run("type tbxBusStation 武林", "tap btnStationSearch", "show", "tap 21路", "show");
            Assert.Contains("page: /BusStationInfoPlusPage.xaml?query=武林广场", screen);
            Assert.Contains("tbHeader: 武林广场", screen);
            // Three lines pass this station; a line served both ways gets the double-direction
            // image, and the one-way 21路 gets the single-direction one.
            Assert.Contains("tbNumber:  x 3", screen);
            Assert.Contains("Image /image/doubleDir7272.jpg" + System.Environment.NewLine + "      TextBlock: K1路", screen);
            Assert.Contains("Image /image/singleDir7272.jpg" + System.Environment.NewLine + "      TextBlock: 21路", screen);
            Assert.Contains("page: /BusLineInfosPlusPage.xaml?defaultPanaromaItem=1", screen);
            // defaultPanaromaItem=1 in the address selects pivot item 1, the stop list.
            Assert.Contains("[1]* PivotItem: 站点", screen);
            using (var isf = TestPhone.Store())
            {
                var history = LocalFiles.ReadSpecifiedHistoryFromFile<HistoryEntities.StationHistory>(isf);
                Assert.Equal("武林广场", Assert.Single(history).StationName);
            }
        }

        [Fact]
        public void SuggestionsAreDistinctNamesLatinTextKeepsThemAndNoMatchStays()
        {
            TestPhone.Fresh();
            string screen = TestPhone.Run("type tbxBusStation 广场", "type tbxBusStation 广场a", "show", "type tbxBusStation 火星", "tap btnStationSearch", "show");
            // Only the first suggestion list is checked: it must hold exactly three distinct
            // names, still the ones for "广场" after the Latin "a" was added.
            string first = screen.Substring(screen.IndexOf("ListBox lbx1"), screen.IndexOf("tbkStart") - screen.IndexOf("ListBox lbx1"));
            Assert.Contains("[0] 吴山广场", first);
            Assert.Contains("[1] 武林广场", first);
            Assert.Contains("[2] 西湖文化广场", first);
            Assert.DoesNotContain("[3]", first);
            string last = screen.Substring(screen.LastIndexOf("page:"));
            // A search for an unknown station stays on the main page.
            Assert.StartsWith("page: /MainPage.xaml", last);
        }

        [Fact]
        public void GetStationMergesBothDirectionsOfALineIntoOneDoubleEntry()
        {
            TestPhone.Fresh();
            TestPhone.Run();
            var station = Assert.Single(LocalData.GetStation("武林广场"));
            // Each line appears once even though it passes in both directions; the order is 1路,
            // K1路, 21路, and the one-way 21路 is Single.
            Assert.Equal(new[] { "1路", "K1路", "21路" }, station.LinesLst.ConvertAll(l => l.LineName));
            Assert.Equal(new[] { ThroughType.Double, ThroughType.Double, ThroughType.Single }, station.LinesLst.ConvertAll(l => l.LineType));
            Assert.Equal(ThroughType.Single, Assert.Single(Assert.Single(LocalData.GetStation("吴山广场")).LinesLst).LineType);
            // An unknown station gives an empty list, not null.
            Assert.Empty(LocalData.GetStation("火星"));
        }

        [Fact]
        public void TheStationHistoryCountsRepeatsAtTheFront()
        {
            // Only an in-memory list is used, so no fresh phone is needed.
            var stations = new List<HistoryEntities.StationHistory>();
            HistoryEntities.InsertToStationHistory(ref stations, new HistoryEntities.StationHistory("城站"));
            HistoryEntities.InsertToStationHistory(ref stations, new HistoryEntities.StationHistory("灵隐"));
            HistoryEntities.InsertToStationHistory(ref stations, new HistoryEntities.StationHistory("城站"));
            Assert.Equal(new[] { "城站", "灵隐" }, stations.ConvertAll(h => h.StationName));
            Assert.Equal(new[] { 2, 1 }, stations.ConvertAll(h => h.SearchCount));
        }
    }
}
