/*
 * Keeps three kinds of search history: bus lines, stations and start-to-end rides. Each entry
 * holds its key, the time of its last search and how many times it was searched. Each insert
 * method takes a list read from storage, removes the first entry with the same key, carries that
 * entry's count over to the new one and puts the new entry at the front, so the list runs from
 * newest to oldest. Callers such as the station page read the list, insert, then write it back
 * within one isolated storage scope, while the history page only reads the three lists.
 */
using System;
using System.Collections.Generic;

namespace HangzhouBus.LocalInfo
{
    /// <summary>
    /// SearchCount here is hidden by each subclass's own SearchCount, so the insert methods work on
    /// the subclass value.
    /// </summary>
    public abstract class History
    {
        /// <summary>
        /// Backs History.SearchCount, which is reached only through a reference typed as History.
        /// </summary>
        private int searchCount;
        public int SearchCount
        {
            get { return searchCount; }
            set { searchCount = value; }
        }
    }
    /// <summary>
    /// 本地历史记录类
    /// </summary>
    public class HistoryEntities
    {
        #region 功能模块历史记录类
        /// <summary>
        /// 公交线路历史记录。也用于查看公交线路信息，相同的线路的搜索累加。
        /// </summary>
        public class LineHistory : History
        {
            private string busName;
            /// <summary>
            /// Holds DateTime.MinValue until an insert method stamps it.
            /// </summary>
            private DateTime lastSearchTime;
            /// <summary>
            /// Backs the subclass SearchCount, which the insert methods and any code holding a
            /// LineHistory read and write; History.searchCount is left untouched by them.
            /// </summary>
            private int searchCount;

            public string BusName
            {
                get { return busName; }
                set { busName = value; }
            }
            public DateTime LastSearchTime
            {
                get { return lastSearchTime; }
                set { lastSearchTime = value; }
            }
            public int SearchCount
            {
                get { return searchCount; }
                set { searchCount = value; }
            }

            //表的各项赋值成员函数
            public LineHistory(string _busName)
            {
                // Only the name is set; count and time stay at their defaults until the entry goes
                // through InsertToLineHistory.
                busName = _busName;
            }

            public LineHistory()
            {

            }
        }

        /// <summary>
        /// 站点历史记录。也用于查看站点信息，相同的站点的搜索累加。
        /// </summary>
        public class StationHistory : History
        {
            private string stationName;
            private DateTime lastSearchTime;
            private int searchCount;

            public string StationName
            {
                get { return stationName; }
                set { stationName = value; }
            }
            public DateTime LastSearchTime
            {
                get { return lastSearchTime; }
                set { lastSearchTime = value; }
            }
            public int SearchCount
            {
                get { return searchCount; }
                set { searchCount = value; }
            }

            //表的各项赋值成员函数
            public StationHistory(string _queryStationName)
            {
                stationName = _queryStationName;
            }

            /// <summary>
            /// Leaves stationName null; such an entry matches only another entry whose name is also
            /// null in InsertToStationHistory.
            /// </summary>
            public StationHistory()
            {

            }
        }

        /// <summary>
        /// 从某站到某站历史记录，相同的线路的搜索累加。
        /// </summary>
        public class RideHistory : History
        {
            private string stationStartName;
            private string stationEndName;
            private DateTime lastSearchTime;
            private int searchCount;

            public string StationStartName
            {
                get { return stationStartName; }
                set { stationStartName = value; }
            }
            public string StationEndName
            {
                get { return stationEndName; }
                set { stationEndName = value; }
            }
            public DateTime LastSearchTime
            {
                get { return lastSearchTime; }
                set { lastSearchTime = value; }
            }
            public int SearchCount
            {
                get { return searchCount; }
                set { searchCount = value; }
            }

            //表的各项赋值成员函数
            public RideHistory(string _stationStartName, string _stationEndName)
            {
                stationStartName = _stationStartName;
                stationEndName = _stationEndName;
            }

            /// <summary>
            /// Leaves both names null, to be set afterwards through the properties.
            /// </summary>
            public RideHistory()
            {

            }
        }
        #endregion

        #region 插入历史记录
        /// <summary>
        /// Moves an existing entry with the same name to the front, adds one to its count and
        /// stamps it with the current time. A new name starts at count 1. Only the first duplicate
        /// is removed.
        /// </summary>
        public static void InsertToLineHistory(ref List<LineHistory> lhlst, LineHistory newLineHistory)
        {
            // Starts at 0 so a new name ends at 1 after the increment; an existing entry with
            // count 3 gives the new one 4.
            int count = 0;
            for (int i = 0; i < lhlst.Count; i++)//如果站点历史表中已经搜索过
            {
                //把原来的记录拿到
                if (lhlst[i].BusName == newLineHistory.BusName)
                {
                    count = lhlst[i].SearchCount;
                    lhlst.RemoveAt(i);
                    // Breaking right after RemoveAt stops the loop before it walks over the
                    // shifted indexes.
                    break;
                }
            }
            newLineHistory.LastSearchTime = DateTime.Now;
            newLineHistory.SearchCount = ++count;
            // Example: a list [B, A, C] with A searched again becomes [A, B, C], with A's count
            // raised by one.
            lhlst.Insert(0, newLineHistory);
        }

        /// <summary>
        /// Same rules as the line history, matching on station name.
        /// </summary>
        public static void InsertToStationHistory(ref List<StationHistory> shlst, StationHistory newStationHistory)
        {
            // The list is changed in place; the ref parameter is never assigned a new list.
            int count = 0;
            for (int i = 0; i < shlst.Count; i++)//如果站点历史表中已经搜索过
            {
                //把原来的记录拿到
                if (shlst[i].StationName == newStationHistory.StationName)
                {
                    count = shlst[i].SearchCount;
                    shlst.RemoveAt(i);
                    break;
                }
            }
            // DateTime.Now is the device's local time, so the stamp follows its clock and time
            // zone.
            newStationHistory.LastSearchTime = DateTime.Now;
            newStationHistory.SearchCount = ++count;
            shlst.Insert(0, newStationHistory);
        }

        /// <summary>
        /// A ride matches only on the same start and end, so a reversed trip is kept as a separate
        /// entry.
        /// </summary>
        public static void InsertToRideHistory(ref List<RideHistory> rhlst, RideHistory newRideHistory)
        {
            int count = 0;
            for (int i = 0; i < rhlst.Count; i++)//如果历史表中已经搜索过
            {
                //把原来的记录拿到
                if (rhlst[i].StationStartName == newRideHistory.StationStartName
                    && rhlst[i].StationEndName == newRideHistory.StationEndName)
                {
                    count = rhlst[i].SearchCount;
                    rhlst.RemoveAt(i);
                    break;
                }
            }
            newRideHistory.LastSearchTime = DateTime.Now;
            newRideHistory.SearchCount = ++count;
            rhlst.Insert(0, newRideHistory);
        }
        #endregion
    }

}
