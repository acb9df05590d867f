/*
 * Answers the app's line, stop and transfer queries by scanning the in-memory tables in Global,
 * and saves settings. GetBus and GetStation match names exactly and return empty lists when
 * nothing matches. GetStationTransfer first indexes each line's span of rows in
 * Global.allStationlst and returns direct routes if any exist. Otherwise it pairs a line through
 * the start with a line through the end that share a stop, measuring legs with GetTwoStationCount
 * and GetStationIndex. Both tables must be loaded into Global before any query runs.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Resources;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using CommonLib;
using HangzhouBus.Common;
using HangzhouBus.LocalInfo;

namespace HangzhouBus
{
    public static class LocalData
    {
        /// <summary>
        /// Linear scan with exact, case-sensitive string equality; several records can share one
        /// name, so all of them are returned in table order.
        /// </summary>
        public static List<LocalBusLine> GetBus(string busFullName)
        {
            List<LocalBusLine> lst = new List<LocalBusLine>();
            foreach (var item in Global.allLinelst)
            {
                if (item.BusName == busFullName)
                {
                    lst.Add(item);
                }
            }
            return lst;
        }

        /// <summary>
        /// 获取站点信息
        /// </summary>
        /// <param name="stationName"></param>
        /// <returns></returns>
        public static List<BusStation> GetStation(string stationName)
        {
            //创建一个这个站点名
            List<BusStation> lstStationFound = new List<BusStation>();
            // All matching rows fold into this single BusStation, so the result has zero or one
            // entries.
            BusStation bs = new BusStation();
            bs.StationName = stationName;
            foreach (var stationitem in Global.allStationlst)
            {
                if (stationitem.StationName == stationName)//如果此站点的名字和查询的站名相同
                {
                    // Only the first line whose Id equals the row's LineId is used; every exit
                    // from this inner loop is a break.
                    foreach (var lineitem in Global.allLinelst)
                    {
                        if (stationitem.LineId == lineitem.Id)//此站点和那条路线相同
                        {
                            bool findFlag = false;
                            for (int i = 0; i < bs.LinesLst.Count; ++i)
                            {//新添加的路线和原来的是同一条则改变属性
                                if (bs.LinesLst[i].LineId == lineitem.Id)
                                {
                                    bs.LinesLst[i].LineType = ThroughType.Double;
                                    bs.LinesLst[i].ImagePath = new Uri("/image/doubleDir7272.jpg", UriKind.Relative);
                                    findFlag = true;
                                    break;
                                }
                            }
                            if (findFlag == true) break;//找到了

                            LineLite available = new LineLite()
                            {
                                LineId = stationitem.LineId,
                                LineName = lineitem.BusName,
                                LineType = ThroughType.Single,
                                ImagePath = new Uri("/image/singleDir7272.jpg", UriKind.Relative)
                            };
                            bs.LinesLst.Add(available);
                            break;
                        }
                    }
                }
            }
            // A name with no rows, or rows whose LineId matches no line, yields an empty list
            // rather than a stop with no lines.
            if (bs.LinesLst.Count != 0) lstStationFound.Add(bs);
            return lstStationFound;
        }

        /// <summary>
        /// 获取Lineid和线路名的映射
        /// </summary>
        /// <returns></returns>
        public static SerializableDictionary<int, string> GetAllLineIdAndName()
        {
            // One entry per line record, keyed by its Id and mapping to its BusName.
            SerializableDictionary<int, string> lineidAndname = new SerializableDictionary<int, string>();
            foreach (var item in Global.allLinelst)
            {
                lineidAndname.Add(item.Id, item.BusName);
            }
            return lineidAndname;
        }

        /// <summary>
        /// 更新配置文件，返回是否成功
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public static bool UpdateConfig(string key, string value)
        {
            // Adds or overwrites the key in memory, then writes the whole dictionary back to
            // isolated storage, so the file mirrors Global.allConfigs after each update.
            if (!Global.allConfigs.ContainsKey(key))
            {
                Global.allConfigs.Add(key, value);
            }
            else
            {
                Global.allConfigs[key] = value;
            }
            using (IsolatedStorageFile isFile = IsolatedStorageFile.GetUserStoreForApplication())
            {
                LocalFiles.SerializeNewFile(isFile, Global.allConfigs, "Configs", true, "data");
            }
            return true;
        }

        /// <summary>
        /// 获取两个站的距离
        /// </summary>
        /// <param name="station1"></param>
        /// <param name="station2"></param>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        private static int GetTwoStationCount(string station1, string station2, int start, int end, out char direction)
        {
            List<LocalLineStation> lst = Global.allStationlst;
            int busCount = 0;
            bool findStationEnd = false;
            direction = lst[start].Direction;
            for (int i = start; i <= end; i++)
            {
                if (direction != lst[i].Direction)
                {
                    busCount = 0;
                    direction = lst[i].Direction;
                }
                if (lst[i].StationName == station1)
                {
                    busCount++;
                }
                else
                {
                    if (busCount > 0) busCount++;
                    if (lst[i].StationName == station2 && busCount > 0)
                    {
                        findStationEnd = true;
                        break;
                    }
                }
            }
            if (!findStationEnd) return 0;
            // busCount counted station1 itself; the stops ridden are one fewer.
            return busCount - 1;
        }

        /// <summary>
        /// Finds routes from start to end, ranked by stop count: direct rides on one line when any
        /// exist, otherwise routes with one change. Equal names return an empty list at once.
        /// </summary>
        public static List<StationRoute> GetStationTransfer(string start, string end)
        {
            List<StationRoute> srlst = new List<StationRoute>();
            if (start == end) return srlst;//起点和终点相同
            bool findLine = false;
            // Assumes the rows of one line are contiguous and in stop order, with OrderNumber 0
            // marking the first stop of each direction.
            List<LocalLineStation> lls = Global.allStationlst;
            Dictionary<int, string> allLineIdAndName = Global.lineIdAndName;
            List<int> startstationlineid = new List<int>();
            List<char> startstationdirection = new List<char>();
            List<int> endstationlineid = new List<int>();
            List<char> endstationdirection = new List<char>();
            // Per-line indexes addressed by LineId, so every id must be below 500. Example: a line
            // on rows 100–119 whose return direction starts at row 110 gets start 100, middle 110
            // and end 119; a one-direction line gets middle equal to end.
            int[] lineStartIndex = new int[500];
            int[] linemiddleEndIndex = new int[500];
            int[] lineEndIndex = new int[500];
            lineStartIndex[0] = 0;
            int currentlineId = 0;
            bool beFindMiddle = false;
            int i;
            for (i = 0; i < lls.Count; i++)
            {
                // On each change of line the previous line's end (i - 1) is stored under the
                // previous line's Id.
                if (currentlineId != lls[i].LineId)
                {
                    beFindMiddle = false;

                    if (linemiddleEndIndex[currentlineId] == 0)
                    {
                        linemiddleEndIndex[currentlineId] = i - 1;
                    }
                    lineEndIndex[currentlineId] = i - 1;
                    currentlineId = lls[i].LineId;
                }
                // The first OrderNumber 0 of a line marks its start; a later one marks where the
                // return direction begins.
                if (lls[i].OrderNumber == 0)
                {
                    if (!beFindMiddle)
                    {
                        lineStartIndex[lls[i].LineId] = i;
                        beFindMiddle = true;
                    }
                    else
                    {
                        linemiddleEndIndex[lls[i].LineId] = i;
                    }

                }
                // Each line is recorded once, with the direction of its first row at that stop;
                // since start differs from end, one row can match at most one of them.
                if (lls[i].StationName == start && !startstationlineid.Contains(lls[i].LineId))
                {
                    startstationlineid.Add(lls[i].LineId);
                    startstationdirection.Add(lls[i].Direction);
                }
                else if (lls[i].StationName == end && !endstationlineid.Contains(lls[i].LineId))
                {
                    endstationlineid.Add(lls[i].LineId);
                    endstationdirection.Add(lls[i].Direction);
                }
            }
            // The last line is never followed by a change of LineId, so its middle and end are
            // closed here after the loop.
            if (linemiddleEndIndex[currentlineId] == 0)
            {
                linemiddleEndIndex[currentlineId] = i - 1;
            }
            lineEndIndex[currentlineId] = i - 1;

            //直达部分
            for (int i1 = 0; i1 < startstationlineid.Count; i1++)
            {
                for (int i2 = 0; i2 < endstationlineid.Count; i2++)
                {
                    if (startstationlineid[i1] == endstationlineid[i2])
                    {
                        char direction;
                        // The count is taken over the whole line span; 0 means end does not follow
                        // start in one direction, so that shared line gives no direct route.
                        int count = GetTwoStationCount(start, end, lineStartIndex[startstationlineid[i1]], lineEndIndex[startstationlineid[i1]], out direction);
                        if (count != 0)
                        {
                            findLine = true;
                            StationRoute sr = new StationRoute();
                            sr.StationStart = start;
                            sr.StationEnd = end;
                            sr.RouteDetail = new List<RouteNode>();
                            RouteNode rn = new RouteNode();
                            // lineIdAndName must hold every LineId in the table, or the Dictionary
                            // lookup throws.
                            rn.Line = allLineIdAndName[startstationlineid[i1]];
                            rn.Direction = direction;
                            sr.RouteDetail.Add(rn);
                            sr.StationNumber = count;
                            srlst.Add(sr);
                        }
                    }
                }
            }
            // Direct routes take priority: when any exist, transfer routes are not searched.
            if (findLine)
            {
                // Fewest stops first, ties broken by the first line's name with the default string
                // comparison.
                srlst.Sort((sr1, sr2) =>
                {
                    if (sr1.StationNumber == sr2.StationNumber)
                    {
                        //如果站数相同，按线路名排序
                        return sr1.RouteDetail[0].Line.CompareTo(sr2.RouteDetail[0].Line);
                    }
                    return sr1.StationNumber.CompareTo(sr2.StationNumber);
                });
                return srlst;
            }

            //中转部分
            for (int j = 0; j != startstationlineid.Count; j++)
            {
                // Every row after start on this line, within the same direction, is tried as a
                // change stop; tempIndex keeps start's row so the first leg is i1 - tempIndex
                // stops.
                int lineid1 = startstationlineid[j];
                bool findStation = false;
                int tempIndex = 0;
                for (int i1 = lineStartIndex[lineid1]; i1 <= lineEndIndex[lineid1]; i1++)
                {
                    // Reaching the first stop of the return direction resets the state, so a
                    // change stop must come after start in the same direction.
                    if (i1 == linemiddleEndIndex[lineid1] && lls[i1].OrderNumber == 0)
                    {
                        findStation = false;
                    }
                    if (lls[i1].StationName == start)
                    {
                        findStation = true;
                        tempIndex = i1;
                    }
                    else if (findStation)
                    {
                        for (int j1 = 0; j1 < endstationlineid.Count; j1++)
                        {
                            int lineid2 = endstationlineid[j1];
                            bool beFindStation = true;
                            // Scans the end line for a row with the change stop's name;
                            // beFindStation turns false after the last occurrence of end and back
                            // on at the middle index, so a change stop after end is skipped.
                            for (int i2 = lineStartIndex[lineid2]; i2 <= lineEndIndex[lineid2]; i2++)
                            {
                                if (i2 == linemiddleEndIndex[lineid2])
                                {
                                    beFindStation = true;
                                }
                                if (beFindStation && lls[i1].StationName == lls[i2].StationName)//比较至end站点
                                {
                                    int endIntervIndex;
                                    // GetStationIndex returns the first row at or after i2 that
                                    // names end within i2's direction, or -1; only a result later
                                    // than i2 forms a route.
                                    if ((endIntervIndex = GetStationIndex(end, i2, linemiddleEndIndex[lineid2], lineEndIndex[lineid2])) > i2)
                                    {
                                        StationRoute sr = new StationRoute();
                                        sr.StationStart = start;
                                        sr.StationEnd = end;
                                        sr.RouteDetail = new List<RouteNode>();
                                        RouteNode rn1 = new RouteNode();
                                        rn1.Line = allLineIdAndName[lls[i1].LineId];
                                        rn1.StationName = lls[i1].StationName;
                                        rn1.Direction = lls[i1].Direction;
                                        sr.RouteDetail.Add(rn1);
                                        RouteNode rn2 = new RouteNode();
                                        rn2.Line = allLineIdAndName[lls[i2].LineId];
                                        rn2.Direction = lls[i2].Direction;
                                        // The first node names the change stop; the second leg
                                        // finishes at end, so its stop name stays empty.
                                        rn2.StationName = string.Empty;
                                        sr.RouteDetail.Add(rn2);
                                        // Example: start at row 100 and change at row 104 give 4
                                        // stops; the change stop at row 210 and end at row 213 on
                                        // the second line give 3, so StationNumber is 7.
                                        int startbusCount = i1 - tempIndex;
                                        int endbusCount = endIntervIndex - i2;
                                        sr.StationNumber = startbusCount + endbusCount;
                                        srlst.Add(sr);
                                    }

                                }
                                // If end occurs again later on this line, as on a loop line,
                                // matching continues past this row.
                                if (lls[i2].StationName == end)//是否还有这个站(是否是环线)
                                {
                                    bool find = false;
                                    for (int k = lineStartIndex[lineid2]; k <= lineEndIndex[lineid2]; k++)
                                    {
                                        if (lls[k].StationName == end && k > i2)
                                        {
                                            find = true;
                                            break;
                                        }
                                    }
                                    if (!find)
                                    {
                                        beFindStation = false;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Same ordering as the direct case; a stop pair with no route at all returns an empty
            // list.
            srlst.Sort((sr1, sr2) =>
            {
                if (sr1.StationNumber == sr2.StationNumber)
                {
                    //如果站数相同，按线路名排序
                    return sr1.RouteDetail[0].Line.CompareTo(sr2.RouteDetail[0].Line);
                }
                return sr1.StationNumber.CompareTo(sr2.StationNumber);
            });
            return srlst;
        }

        /// <summary>
        /// From before middle the search stops at middle, otherwise at end, keeping it to one
        /// direction's rows. Example: current 103, middle 110 and end 119 search rows 103–110.
        /// Returns -1 when dest is absent.
        /// </summary>
        private static int GetStationIndex(string dest, int current, int middle, int end)
        {
            end = current >= middle ? end : middle;
            for (int i = current; i <= end; i++)
            {
                if (Global.allStationlst[i].StationName == dest)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
