/*
 * End-to-end tests of the bus-line search, driven through TestPhone.Run scripts ("type", "tap",
 * "show") whose printed screens are searched for page addresses and control texts. They cover the
 * search result page, the suggestion list, the colours of one-way stops, blank or special prices,
 * the SMS text, the line history file and the parsing of Lines.txt.
 */
using System;
using System.Collections.Generic;
using System.IO;
using HangzhouBus.LocalInfo;
using Xunit;

namespace HangzhouBus.Tests
{
    public class LineTests
    {
        [Fact]
        public void LineSearchOpensTheLinePageAndEntersTheLineHistory()
        {
            TestPhone.Fresh();
            // Typing "1" finds "1路"; tapping the stop 吴山广场 on the line page opens the station page
            // with that name as its query.
            string screen = TestPhone.Run("type tbxBusLine 1", "tap btnLineSearch", "show", "tap 吴山广场", "show");
            Assert.Contains("page: /BusLineInfosPlusPage.xaml", screen);
            Assert.Contains("tbBusName: 1路", screen);
            Assert.Contains("tbStartAndEnd1: 城站-灵隐 (5:30-21:00)", screen);
            Assert.Contains("tbStartAndEnd2: 灵隐-城站 (6:00-21:30)", screen);
            // Prices are shown with two decimals, so 1 becomes "1.00".
            Assert.Contains("tbNoAirPrice: 非空调车价格(￥)：1.00", screen);
            Assert.Contains("tbNoCard: 公交卡类型：IC卡,月票", screen);
            Assert.Contains("page: /BusStationInfoPlusPage.xaml?query=吴山广场", screen);
            using (var isf = TestPhone.Store())
            {
                // The history stores the resolved name "1路", not the typed "1".
                var history = LocalFiles.ReadSpecifiedHistoryFromFile<HistoryEntities.LineHistory>(isf);
                Assert.Equal("1路", Assert.Single(history).BusName);
            }
        }

        [Fact]
        public void SuggestionsMatchAtTheStartOrAfterANonDigitAndAnUnknownNameStays()
        {
            TestPhone.Fresh();
            // The script shows the suggestions for "1", then searches an unknown "999" and an
            // empty box; both searches must leave the main page in place.
            string screen = TestPhone.Run("type tbxBusLine 1", "show", "type tbxBusLine 999", "tap btnLineSearch", "type tbxBusLine", "tap btnLineSearch", "show");
            // Only the screen printed before "lbx1" holds the suggestions for "1": "1路" matches at
            // the start and "K1路" after the letter K, while "21路" is left out because its 1
            // follows a digit.
            string suggested = screen.Substring(0, screen.IndexOf("lbx1"));
            Assert.Contains("[0] 1路", suggested);
            Assert.Contains("[1] K1路", suggested);
            Assert.DoesNotContain("21路", suggested);
            string last = screen.Substring(screen.LastIndexOf("page:"));
            Assert.StartsWith("page: /MainPage.xaml", last);
            // In the last screen, the first list printed before the station box must hold no
            // items.
            Assert.DoesNotContain("[0]", last.Substring(last.IndexOf("ListBox lbx"), last.IndexOf("tbxBusStation") - last.IndexOf("ListBox lbx")));
        }

        [Fact]
        public void StopsServedOneWayAreOrangeAndAMissingTimeOrPriceShowsAsBlankOrSpecial()
        {
            TestPhone.Fresh();
            string twoWay = TestPhone.Run("type tbxBusLine 1路", "tap btnLineSearch", "show");
            Assert.Contains("TextBlock: 吴山广场 {Orange}", twoWay);
            Assert.Contains("TextBlock: 龙翔桥 {White}", twoWay);
            Assert.DoesNotContain("龙翔桥 {Orange}", twoWay);

            string oneWay = TestPhone.Run("type tbxBusLine 21路", "tap btnLineSearch", "show");
            Assert.Contains("TextBlock tbStartAndEnd2" + Environment.NewLine, oneWay);
            Assert.DoesNotContain("{Orange}", oneWay);

            string special = TestPhone.Run("type tbxBusLine 308路", "tap btnLineSearch", "show");
            // 308路 has a special price, which takes the place of the air-conditioned price; K1路
            // has no non-air-conditioned price, which shows as "-".
            Assert.Contains("tbAirPrice: 空调车价格(￥)：2-5", special);
            string noAir = TestPhone.Run("type tbxBusLine K1路", "tap btnLineSearch", "show");
            Assert.Contains("tbNoAirPrice: 非空调车价格(￥)：-", noAir);
        }

        [Fact]
        public void TheSmsOfATwoWayLineHoldsBothDirections()
        {
            TestPhone.Fresh();
            string sms = TestPhone.Run("type tbxBusLine K1路", "tap btnLineSearch", "tap 短信");
            // A two-way line's SMS lists both directions' times and both stop sequences, each stop
            // sequence headed by its direction.
            Assert.Contains(string.Join(Environment.NewLine, "[SmsComposeTask] To: ",
                "线路:K1路", "起点与终点:", "武林广场-火车东站 (6:00-21:30)", "火车东站-武林广场 (6:30-22:00)",
                "非空调车价格(￥):-", "空调车价格(￥):2.00", "公交卡类型:IC卡", "服务时间:6:00-22:00",
                "武林广场-火车东站: 武林广场,龙翔桥,西湖文化广场,火车东站",
                "火车东站-武林广场: 火车东站,西湖文化广场,龙翔桥,武林广场"), sms.Replace("\n", Environment.NewLine));
        }

        [Fact]
        public void TheLineHistoryCountsRepeatsAtTheFrontAndSurvivesTheFile()
        {
            TestPhone.Fresh();
            var lines = new List<HistoryEntities.LineHistory>();
            // Searching 1路 again moves it back to the front with its count raised to 2 instead of
            // adding a second entry.
            HistoryEntities.InsertToLineHistory(ref lines, new HistoryEntities.LineHistory("1路"));
            HistoryEntities.InsertToLineHistory(ref lines, new HistoryEntities.LineHistory("K1路"));
            HistoryEntities.InsertToLineHistory(ref lines, new HistoryEntities.LineHistory("1路"));
            using (var isf = TestPhone.Store())
            {
                LocalFiles.WriteHistoryToFile(isf, lines);
                var read = LocalFiles.ReadSpecifiedHistoryFromFile<HistoryEntities.LineHistory>(isf);
                Assert.Equal(new[] { "1路", "K1路" }, read.ConvertAll(h => h.BusName));
                Assert.Equal(new[] { 2, 1 }, read.ConvertAll(h => h.SearchCount));
                // The times are compared as text, so only what ToString prints has to survive the
                // file.
                Assert.Equal(lines[0].LastSearchTime.ToString(), read[0].LastSearchTime.ToString());
            }
        }

        [Fact]
        public void LinesFileFieldsLandSwappedAndAMissingFileIsNamed()
        {
            TestPhone.Fresh();
            using (var isf = TestPhone.Store())
            {
                using (var writer = new StreamWriter(isf.CreateFile("Lines.txt")))
                {
                    // Fields are split on "|||"; the fifth and sixth must land in the two
                    // direction properties in swapped order, and the last field becomes
                    // SpecialPrice.
                    writer.WriteLine("7|||7路|||甲|||乙|||towards甲|||towards乙|||1.5|||0|||IC卡|||6:00-20:00|||3元");
                }
                var line = Assert.Single(LocalFiles.GetLinesFromFile(isf, "Lines.txt"));
                Assert.Equal("towards甲", line.DtStation2ToStation1);
                Assert.Equal("towards乙", line.DtStation1ToStation2);
                Assert.Equal(1.5m, line.NoAirPrice);
                Assert.Equal("3元", line.SpecialPrice);
                // A missing file throws a plain Exception with this exact message.
                var missing = Assert.Throws<Exception>(() => LocalFiles.GetLinesFromFile(isf, "none.txt"));
                Assert.Equal("找不到Lines所在的文件", missing.Message);
            }
        }
    }
}
