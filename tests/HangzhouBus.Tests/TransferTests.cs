/*
 * Tests the transfer search end to end and through LocalData.GetStationTransfer, and the ride
 * history and the history page. Routes are checked for order, stop counts and the change station.
 * The Texts helper pulls the unnamed text blocks out of a printed page so whole route lists can be
 * compared in order.
 */
using System.Collections.Generic;
using System.IO;
using HangzhouBus.LocalInfo;
using Xunit;

namespace HangzhouBus.Tests
{
    public class TransferTests
    {
        [Fact]
        public void TransferSearchFromTheMainPageListsRoutesAndEntersTheRideHistory()
        {
            TestPhone.Fresh();
            // The start and end fields open an input box: the start takes suggestion 0, the end is
            // accepted with Enter.
            string screen = TestPhone.Run("tap tbkStart", "type tbSSInput 武林", "select lbxss 0",
                "tap tbkEnd", "type tbSSInput 龙翔", "key tbSSInput Enter", "tap btnSSSearch", "show");
            string page = screen.Substring(screen.IndexOf("page: /StationChangePage.xaml"));
            // Each route prints as a start-->end header, its stop count and its line, so K1路 with
            // 1 stop comes before 1路 with 2.
            Assert.Equal(new[] { "武林广场-->龙翔桥", "1", "|-K1路->|", "武林广场-->龙翔桥", "2", "|-1路->|" }, Texts(page));
            using (var isf = TestPhone.Store())
            {
                var ride = Assert.Single(LocalFiles.ReadSpecifiedHistoryFromFile<HistoryEntities.RideHistory>(isf));
                Assert.Equal(("武林广场", "龙翔桥", 1), (ride.StationStartName, ride.StationEndName, ride.SearchCount));
            }
        }

        [Fact]
        public void SwapKeepsThePlaceholdersAndNoRouteStaysOnTheMainPage()
        {
            TestPhone.Fresh();
            // The start is set to 六和塔 and swapped, so the start shows its placeholder 出发站; then 城站
            // is chosen as the start, and no route links it to 六和塔.
            string screen = TestPhone.Run("tap tbkStart", "type tbSSInput 六和塔", "key tbSSInput Enter", "tap btnChange", "show",
                "tap tbkStart", "type tbSSInput 城站", "key tbSSInput Enter", "tap btnSSSearch", "show");
            Assert.Contains("tbkStart: 出发站", screen);
            Assert.Contains("tbkEnd: 六和塔", screen);
            Assert.Contains("[MessageBox] 未找到合适的换乘路线", screen);
            Assert.StartsWith("page: /MainPage.xaml", screen.Substring(screen.LastIndexOf("page:")));
        }

        [Fact]
        public void DirectRoutesComeAloneSortedByStopsThenLine()
        {
            TestPhone.Fresh();
            TestPhone.Run();
            var direct = LocalData.GetStationTransfer("武林广场", "龙翔桥");
            // Direct routes are ordered by stop count and then line, and each has a single step
            // because no change is needed.
            Assert.Equal(new[] { "K1路:1", "1路:2" }, direct.ConvertAll(r => r.RouteDetail[0].Line + ":" + r.StationNumber));
            Assert.All(direct, r => Assert.Single(r.RouteDetail));
            // Data that skips a line number: line 1 keeps its own rows.
            Global.allStationlst.RemoveAll(s => s.LineId == 2);
            Assert.Equal(2, Assert.Single(LocalData.GetStationTransfer("城站", "龙翔桥")).StationNumber);
        }

        [Fact]
        public void WithoutADirectLineOneChangeIsFoundInTravelDirectionOnly()
        {
            TestPhone.Fresh();
            TestPhone.Run();
            // With no direct line, the only route rides 21路 to 武林广场 and changes to K1路, 6 stops in
            // all.
            var route = Assert.Single(LocalData.GetStationTransfer("古荡", "火车东站"));
            Assert.Equal(6, route.StationNumber);
            Assert.Equal(("21路", "武林广场"), (route.RouteDetail[0].Line, route.RouteDetail[0].StationName));
            Assert.Equal("K1路", route.RouteDetail[1].Line);
            Assert.Contains(LocalData.GetStationTransfer("古荡", "龙翔桥"), r => r.RouteDetail[0].StationName == "凤起路" && r.RouteDetail[1].Line == "1路");
            // Reversed trips find nothing, since 21路 is counted only in its travel direction, and
            // a trip from a station to itself gives an empty list.
            Assert.Empty(LocalData.GetStationTransfer("火车东站", "古荡"));
            Assert.Empty(LocalData.GetStationTransfer("武林广场", "古荡"));
            Assert.Empty(LocalData.GetStationTransfer("城站", "城站"));
        }

        [Fact]
        public void TheRideHistoryKeepsAReversedTripApartAndSurvivesTheFile()
        {
            TestPhone.Fresh();
            var rides = new List<HistoryEntities.RideHistory>();
            HistoryEntities.InsertToRideHistory(ref rides, new HistoryEntities.RideHistory("城站", "灵隐"));
            HistoryEntities.InsertToRideHistory(ref rides, new HistoryEntities.RideHistory("灵隐", "城站"));
            // 城站>灵隐 and 灵隐>城站 stay as separate entries, and repeating the first raises its count
            // to 2 and moves it back to the front.
            HistoryEntities.InsertToRideHistory(ref rides, new HistoryEntities.RideHistory("城站", "灵隐"));
            using (var isf = TestPhone.Store())
            {
                LocalFiles.WriteHistoryToFile(isf, rides);
                var read = LocalFiles.ReadSpecifiedHistoryFromFile<HistoryEntities.RideHistory>(isf);
                Assert.Equal(new[] { "城站>灵隐:2", "灵隐>城站:1" }, read.ConvertAll(r => r.StationStartName + ">" + r.StationEndName + ":" + r.SearchCount));
            }
        }

        [Fact]
        public void AHistoryEntryReopensItsPageAndOneTheDataLacksGivesItsMessage()
        {
            TestPhone.Fresh();
            // Two line searches fill the history; selecting entry 1 (308路) reopens its line page,
            // and coming back shows 308路 at the front with count 2.
            string screen = TestPhone.Run("type tbxBusLine 308路", "tap btnLineSearch", "back", "type tbxBusLine K1路", "tap btnLineSearch", "back",
                "tap TiltGridhistory", "show", "select lbxLine 1", "show", "back", "show");
            string history = screen.Substring(screen.IndexOf("page: /HistoryPage.xaml"));
            // Texts with a slash are dropped, leaving names and counts in list order.
            Assert.Equal(new[] { "K1路", "1", "308路", "1" }, Texts(history.Substring(0, history.IndexOf("lbxStation"))).FindAll(t => !t.Contains("/")));
            string reopened = history.Substring(history.IndexOf("page: /BusLineInfosPlusPage.xaml"));
            Assert.Contains("tbBusName: 308路", reopened);
            string back = reopened.Substring(reopened.IndexOf("page: /HistoryPage.xaml"));
            Assert.Equal(new[] { "308路", "2", "K1路", "1" }, Texts(back.Substring(0, back.IndexOf("lbxStation"))).FindAll(t => !t.Contains("/")));

            using (var isf = TestPhone.Store())
            {
                // Entries that name no line, station or route in the data are written straight to
                // the history files.
                LocalFiles.WriteHistoryToFile(isf, new List<HistoryEntities.LineHistory> { new HistoryEntities.LineHistory("99路") });
                LocalFiles.WriteHistoryToFile(isf, new List<HistoryEntities.StationHistory> { new HistoryEntities.StationHistory("火星") });
                LocalFiles.WriteHistoryToFile(isf, new List<HistoryEntities.RideHistory> { new HistoryEntities.RideHistory("火车东站", "古荡") });
            }
            string stale = TestPhone.Run("tap TiltGridhistory", "select lbxLine 0", "select lbxStation 0", "select lbxRide 0", "show");
            Assert.Contains("[MessageBox] 线路名称有误", stale);
            Assert.Contains("[MessageBox] 请输入正确的站点名称", stale);
            Assert.Contains("[MessageBox] 未找到合适的换乘路线", stale);
            // Each stale entry shows its message and the app stays on the history page.
            Assert.Contains("page: /HistoryPage.xaml", stale.Substring(stale.LastIndexOf("page:")));
        }

        /// <summary>The texts of unnamed text blocks on a printed page, in order.</summary>
        static List<string> Texts(string page)
        {
            var texts = new List<string>();
            foreach (var line in new StringReader(page).ReadToEnd().Split('\n'))
            {
                // Trim removes the indentation and any '\r' left by splitting on '\n'.
                string trimmed = line.Trim();
                if (trimmed.StartsWith("TextBlock: ")) texts.Add(trimmed.Substring("TextBlock: ".Length));
            }
            return texts;
        }
    }
}
