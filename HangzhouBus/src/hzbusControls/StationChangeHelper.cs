/*
 * Plain data holder with three read-write properties, a start-and-end text, a route-detail text
 * and a station count; Global.changelst holds a list of them.
 */
using System.Windows.Markup;
using System.Windows.Controls;

namespace HangzhouBus.hzbusControls
{
    public class StationChangeHelper
    {
        #region simple properties
        private string startAndEnd;
        public string StartAndEnd
        {
            get { return startAndEnd; }
            set { startAndEnd = value; }
        }

        private string routeDetail;
        public string RouteDetail
        {
            get { return routeDetail; }
            set { routeDetail = value; }
        }

        private int stationNumbers;
        public int StationNumbers
        {
            get { return stationNumbers; }
            set { stationNumbers = value; }
        }

        #endregion
    }
}
