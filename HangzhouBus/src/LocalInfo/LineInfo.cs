/*
 * Two plain data classes. LinePart pairs a segment name with a list of StationLite entries.
 * LocalLineStation is one row of the flat stop table in Global.allStationlst, holding the line it
 * belongs to, the stop name, its position and a direction character.
 */
using System;
using System.Collections.Generic;

namespace HangzhouBus.LocalInfo
{
    public class LinePart
    {
        private String stationToStation;
        /// <summary>
        /// 路段名
        /// </summary>
        public String StationToStation
        {
            get { return stationToStation; }
            set { stationToStation = value; }
        }

        private List<StationLite> stations = new List<StationLite>();
        /// <summary>
        /// 为该路段的总站名
        /// </summary>
        public List<StationLite> Stations
        {
            get { return stations; }
            set { stations = value; }
        }
    }
}

namespace HangzhouBus
{
    /// <summary>
    /// 本地局部站点
    /// </summary>
    public class LocalLineStation
    {
        private int lineId;
        private string stationName;
        private int orderNumber;
        private char direction;

        public int LineId
        {
            get { return lineId; }
            set { lineId = value; }
        }

        public string StationName
        {
            get { return stationName; }
            set { stationName = value; }
        }

        /// <summary>
        /// LocalData.GetStationTransfer treats 0 as the first stop of a direction and expects the
        /// rows of one line to stay together in stop order.
        /// </summary>
        public int OrderNumber
        {
            get { return orderNumber; }
            set { orderNumber = value; }
        }

        public char Direction
        {
            get { return direction; }
            set { direction = value; }
        }
        public LocalLineStation()
        {

        }
        public LocalLineStation(int _lineId, string _stationName, int _orderNumber, char _direction)
        {
            lineId = _lineId;
            stationName = _stationName;
            orderNumber = _orderNumber;
            direction = _direction;
        }
    }
}
