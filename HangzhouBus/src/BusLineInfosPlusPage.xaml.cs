/*
 * Shows one bus line's details and its stops in each direction, and lets the user share them by
 * SMS or open a tapped stop. On load the page takes the line list that another page left in
 * Global, fills the header and fare texts from the first entry, and builds one stop list per
 * direction from Global.allStationlst. It also records the line in the stored line history. The
 * SMS handler reads curLineLst, which the load handler sets, and the tap handler passes the
 * matching stations to the station page through Global.stationlst.
 */
using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Navigation;
using System.Text;
using HangzhouBus.Common;
using HangzhouBus.LocalInfo;

namespace HangzhouBus
{
    public partial class BusLineInfosPlusPage : Microsoft.Phone.Controls.PhoneApplicationPage
    {
        public BusLineInfosPlusPage()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Filled from Global.lineInfolst on the first load and kept on later loads. Only element 0
        /// is ever read, so an empty list throws at the first index.
        /// </summary>
        List<LocalBusLine> curLineLst;

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Any value works here, because only the presence of the key moves the pivot to its
            // second item.
            if (this.NavigationContext.QueryString.Keys.Contains("defaultPanaromaItem"))
            {
                this.pvt.SelectedIndex = 1;
            }
            if (curLineLst == null)
            {
                curLineLst = Global.lineInfolst;
            }
            tbBusName.Text = curLineLst[0].BusName;
            tbkConstStartAndEnd.Text = "起点与终点：";
            // A "-" time marks a direction with no trip, and in that case its text block is left
            // unchanged.
            if (curLineLst[0].DtStation1ToStation2 != "-")
            {
                tbStartAndEnd1.Text = string.Format("{0}-{1} ({2})", curLineLst[0].Station1, curLineLst[0].Station2, curLineLst[0].DtStation1ToStation2);
            }
            if (curLineLst[0].DtStation2ToStation1 != "-")
            {
                tbStartAndEnd2.Text = string.Format("{0}-{1} ({2})", curLineLst[0].Station2, curLineLst[0].Station1, curLineLst[0].DtStation2ToStation1);
            }

            // A zero fare shows "-" for the plain fare and the line's SpecialPrice for the
            // air-conditioned fare. Any other value gets two decimals.
            this.tbNoAirPrice.Text = string.Format("非空调车价格(￥)：{0}", curLineLst[0].NoAirPrice == 0 ? "-" : curLineLst[0].NoAirPrice.ToString("F2"));
            this.tbAirPrice.Text = string.Format("空调车价格(￥)：{0}", curLineLst[0].AirPrice == 0 ? curLineLst[0].SpecialPrice : curLineLst[0].AirPrice.ToString("F2"));
            this.tbNoCard.Text = string.Format("公交卡类型：{0}", curLineLst[0].Cards);
            this.tbNoServiceTime.Text = string.Format("服务时间：{0}", curLineLst[0].ServiceTime);

            List<LinePart> lplst = new List<LinePart>();

            IOrderedEnumerable<LocalLineStation> allStationLineLites =
                from station in Global.allStationlst
                where station.LineId == curLineLst[0].Id
                orderby station.Direction, station.OrderNumber
                select station;

            //计算出每个线路的站点序列
            List<LocalLineStation> lineStations = new List<LocalLineStation>(allStationLineLites);
            // s1 takes the direction '2' stops and is labelled Station1-Station2, while s2 takes
            // the direction '1' stops and is labelled Station2-Station1. The SMS text uses the
            // same pairing.
            IOrderedEnumerable<LocalLineStation> selectStationLineLite2 =
                from station in lineStations
                where station.Direction == '2'
                orderby station.OrderNumber
                select station;
            List<LocalLineStation> s1 = new List<LocalLineStation>(selectStationLineLite2);

            IOrderedEnumerable<LocalLineStation> selectStationLineLite1 =
                from station in lineStations
                where station.Direction == '1'
                orderby station.OrderNumber
                select station;
            List<LocalLineStation> s2 = new List<LocalLineStation>(selectStationLineLite1);

            LinePart lp;
            StationLite sll;
            bool find;
            if (s1.Count != 0)
            {
                lp = new LinePart();
                lp.StationToStation = string.Format("{0}-{1}", curLineLst[0].Station1, curLineLst[0].Station2);
                lp.Stations = new List<StationLite>();
                foreach (var item in s1)
                {
                    sll = new StationLite(item);
                    // A stop is compared by name against the other direction only when both
                    // directions have stops, and a stop not found there is coloured orange. For
                    // example, with s1 as A,B,C and s2 as C,A, B is marked in the first list.
                    if (s1.Count != 0 && s2.Count != 0)
                    {
                        find = true;
                        foreach (var it in s2)
                        {
                            if (it.StationName == item.StationName)
                            {
                                find = false;
                                break;
                            }
                        }
                        if (find)
                        {
                            sll.NameBrush = new SolidColorBrush(Colors.Orange);
                        }
                    }
                    lp.Stations.Add(sll);
                }
                lplst.Add(lp);
            }
            

            if (s2.Count != 0)
            {
                lp = new LinePart();
                lp.StationToStation = string.Format("{0}-{1}", curLineLst[0].Station2, curLineLst[0].Station1);
                lp.Stations = new List<StationLite>();
                foreach (var item in s2)
                {
                    sll = new StationLite(item);
                    if (s1.Count != 0 && s2.Count != 0)
                    {
                        find = true;
                        foreach (var it in s1)
                        {
                            if (it.StationName == item.StationName)
                            {
                                find = false;
                                break;
                            }
                        }
                        if (find)
                        {
                            sll.NameBrush = new SolidColorBrush(Colors.Orange);
                        }
                    }
                    lp.Stations.Add(sll);
                }
                lplst.Add(lp);
            }

            // One LinePart is bound for each non-empty direction, so a line with stops in only one
            // direction shows a single list with none of its stops coloured orange.
            this.items.ItemsSource = lplst;


            // Reads the stored line history, adds this line by its bus name, and writes the whole
            // list back. InsertToLineHistory takes the list by ref, so it may replace the list
            // before the write.
            using (IsolatedStorageFile icfile = IsolatedStorageFile.GetUserStoreForApplication())
            {
                List<HistoryEntities.LineHistory> lhlst = LocalFiles.ReadSpecifiedHistoryFromFile<HistoryEntities.LineHistory>(icfile);
                HistoryEntities.LineHistory ls = new HistoryEntities.LineHistory(curLineLst[0].BusName);
                HistoryEntities.InsertToLineHistory(ref lhlst, ls);
                LocalFiles.WriteHistoryToFile<HistoryEntities.LineHistory>(icfile, lhlst);
            }
        }

        /// <summary>
        /// Builds an SMS body with the same fields and stop lists as the page, then opens the
        /// phone's compose screen with that body filled in for the user to send.
        /// </summary>
        private void btnMsg_Click(object sender, EventArgs e)
        {
            Microsoft.Phone.Tasks.SmsComposeTask smsTask = new Microsoft.Phone.Tasks.SmsComposeTask();


            StringBuilder stb = new StringBuilder(1024);
            LocalBusLine busLine = curLineLst[0];
            stb.AppendFormat("线路:{0}", busLine.BusName);
            stb.AppendLine();
            stb.Append("起点与终点:");
            stb.AppendLine();
            // The outbound line is always written, even when its time is "-", whereas the page
            // leaves that text unchanged.
            stb.AppendFormat("{0}-{1} ({2})",busLine.Station1,busLine.Station2,busLine.DtStation1ToStation2);
            stb.AppendLine();
            // The reverse line is written when the line has direction '1' stops, as listed below.
            if (Global.allStationlst.Any(station => station.LineId == busLine.Id && station.Direction == '1'))
            {
                stb.AppendFormat("{0}-{1} ({2})", busLine.Station2, busLine.Station1, busLine.DtStation2ToStation1);
                stb.AppendLine();
            }
            stb.AppendFormat("非空调车价格(￥):{0}", busLine.NoAirPrice == 0 ? "-" : busLine.NoAirPrice.ToString("F2"));
            stb.AppendLine();
            stb.AppendFormat("空调车价格(￥):{0}", busLine.AirPrice == 0 ? busLine.SpecialPrice : busLine.AirPrice.ToString("F2"));
            stb.AppendLine();
            stb.AppendFormat("公交卡类型:{0}",busLine.Cards);
            stb.AppendLine();
            stb.AppendFormat("服务时间:{0}",busLine.ServiceTime);
            stb.AppendLine();

            // Rebuilds the direction lists from Global.allStationlst instead of reading them from
            // the page, and s1 again holds the direction '2' stops.
            IOrderedEnumerable<LocalLineStation> allStationLineLites =
            from station in Global.allStationlst
            where station.LineId == curLineLst[0].Id
            orderby station.Direction,station.OrderNumber
            select station;

            //计算出每个线路的站点序列
            List<LocalLineStation> lineStations = new List<LocalLineStation>(allStationLineLites);
            IOrderedEnumerable<LocalLineStation> selectStationLineLite2 =
                from station in lineStations
                where station.Direction == '2'
                orderby station.OrderNumber
                select station;
            List<LocalLineStation> s1 = new List<LocalLineStation>(selectStationLineLite2);

            IOrderedEnumerable<LocalLineStation> selectStationLineLite1 =
                from station in lineStations
                where station.Direction == '1'
                orderby station.OrderNumber
                select station;
            List<LocalLineStation> s2 = new List<LocalLineStation>(selectStationLineLite1);

            // j marks the first stop of a list, which is written without a leading comma. It is
            // reset before the second list, so each list reads as "A,B,C".
            int j = 0;
            if (s1.Count != 0)
            {
                stb.AppendFormat("{0}-{1}: ", busLine.Station1, busLine.Station2);
                foreach (var item in s1)
                {
                    if (j == 0)
                    {
                        stb.Append(item.StationName);
                        j++;
                        continue;
                    }
                    stb.AppendFormat(",{0}", item.StationName);
                }
                stb.AppendLine();
            }


            if (s2.Count != 0)
            {
                j = 0;
                stb.AppendFormat("{0}-{1}: ", busLine.Station2, busLine.Station1);
                foreach (var item in s2)
                {
                    if (j == 0)
                    {
                        stb.Append(item.StationName);
                        j++;
                        continue;
                    }
                    stb.AppendFormat(",{0}", item.StationName);
                }
            }

            // The second stop list ends without a line break, so when that list is written the
            // body has no trailing newline.
            smsTask.Body = stb.ToString();
            smsTask.Show();
        }

        private void TextBlock_Tap(object sender, GestureEventArgs e)
        {
            // The text of the tapped text block is the station name to search for.
            string query = (sender as TextBlock).Text;
            List<BusStation> bslst = LocalData.GetStation(query);
            // When nothing matches, a message is shown and the user stays on this page.
            if (bslst.Count == 0)
            {
                MessageBox.Show("站点无法找到");
                return;
            }
            // The station page reads its results from Global.stationlst, so the list is set before
            // navigating, and the name also goes into the query string.
            Global.stationlst = bslst;
            NavigationService.Navigate(new Uri("/BusStationInfoPlusPage.xaml?query=" + query, UriKind.RelativeOrAbsolute));
        }
    }
}
