/*
 * Lists the transfer routes held in LocalInfo.Global.srlst and records the trip in ride history.
 * On page load each StationRoute becomes a StationChangeHelper, with a start-to-end label, a
 * station count and a detail string built from its RouteNode legs, and the list is bound to lbx.
 * The first route's start and end are then added to the ride history kept in isolated storage.
 * TreeHelpers adds extension methods that walk up the visual tree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Text;
using Microsoft.Phone.Controls;
using System.IO.IsolatedStorage;

namespace HangzhouBus
{
    public partial class StationChangePage : PhoneApplicationPage
    {
        public StationChangePage()
        {
            InitializeComponent();
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            // The history step below reads route[0], so this list must hold at least one route
            // when the page loads.
            List<StationRoute> route = LocalInfo.Global.srlst;
            List<hzbusControls.StationChangeHelper> resource = new List<hzbusControls.StationChangeHelper>();
            for (int i = 0; i < route.Count; i++)
            {
                hzbusControls.StationChangeHelper shl = new hzbusControls.StationChangeHelper();
                shl.StartAndEnd = route[i].StationStart + "-->" + route[i].StationEnd;
                shl.StationNumbers = route[i].StationNumber;

                // For legs (Line "B1", StationName "X") then (Line "B2", no name), the builder
                // yields "|-B1->X-B2->|".
                StringBuilder sb = new StringBuilder();
                sb.Append("|");
                foreach (RouteNode rn in route[i].RouteDetail)
                {
                    // A leg without a station name adds only its line, with no arrow after it.
                    if (String.IsNullOrEmpty(rn.StationName) == true)
                    {
                        sb.AppendFormat("-{0}", rn.Line);
                    }
                    else
                    {
                        sb.AppendFormat("-{0}->{1}", rn.Line, rn.StationName);
                    }
                }
                sb.Append("->|");
                shl.RouteDetail = sb.ToString();
                resource.Add(shl);
            }
            this.lbx.ItemsSource = resource;


            //add to history records
            using(IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // Read, insert, then write back in this order, since InsertToRideHistory takes the
                // list by ref and may replace it before it is saved.
                List<LocalInfo.HistoryEntities.RideHistory> rideRecords = LocalInfo.LocalFiles.ReadSpecifiedHistoryFromFile<LocalInfo.HistoryEntities.RideHistory>(store);
                LocalInfo.HistoryEntities.RideHistory rideItem = new LocalInfo.HistoryEntities.RideHistory(route[0].StationStart, route[0].StationEnd);
                LocalInfo.HistoryEntities.InsertToRideHistory(ref rideRecords, rideItem);
                LocalInfo.LocalFiles.WriteHistoryToFile<LocalInfo.HistoryEntities.RideHistory>(store, rideRecords);                
            }
        }
    }

    /// <summary>
    /// One candidate route: its endpoints, its station count and its ordered legs.
    /// </summary>
    public class StationRoute
    {
        private string stationStart;
        public string StationStart
        {
            get { return stationStart; }
            set { stationStart = value; }
        }

        private string stationEnd;
        public string StationEnd
        {
            get { return stationEnd; }
            set { stationEnd = value; }
        }

        private List<RouteNode> routeDetail;
        public List<RouteNode> RouteDetail
        {
            get { return routeDetail; }
            set { routeDetail = value; }
        }

        private int stationNumber;

        public int StationNumber
        {
            get { return stationNumber; }
            set { stationNumber = value; }
        }
    }

    /// <summary>
    /// One leg of a route; Direction appears only in ToString, not in the text the page displays.
    /// </summary>
    public class RouteNode
    {
        private string stationName;
        public string StationName
        {
            get { return stationName; }
            set { stationName = value; }
        }

        private string line;
        public string Line
        {
            get { return line; }
            set { line = value; }
        }

        private char direction;
        public char Direction
        {
            get { return direction; }
            set { direction = value; }
        }

        public override string ToString()
        {
            return String.Format("line:{0},direction:{1}",this.line,this.direction);
        }
    }

    //helper class
    static class TreeHelpers
    {
        /// <summary>
        /// Lazily yields parents from the nearest upward, stopping at the first missing or
        /// non-FrameworkElement parent.
        /// </summary>
        public static IEnumerable<FrameworkElement> GetVisualAncestors(this FrameworkElement node)
        {
            FrameworkElement parent = node.GetVisualParent();

            while (parent != null)
            {
                yield return parent;
                parent = parent.GetVisualParent();
            }
        }

        public static FrameworkElement GetVisualParent(this FrameworkElement node)
        {
            // The as cast returns null for a parent that is not a FrameworkElement, which ends the
            // walk above.
            return VisualTreeHelper.GetParent(node) as FrameworkElement;
        }
    }
}
