using System.Collections.Generic;
using System.Windows.Controls;
using System.Resources;
using CommonLib;
using HangzhouBus.hzbusControls;

namespace HangzhouBus.LocalInfo
{
    /// <summary>
    /// Shared state passed between pages; pages must set the relevant list before navigating to a
    /// page that reads it.
    /// </summary>
    public static class Global
    {
        /// <summary>
        /// 多条公交线路页面所需的数据
        /// </summary>
        public static List<LocalBusLine> lineInfolst;

        /// <summary>
        /// 站点页的所需数据
        /// </summary>
        public static List<BusStation> stationlst;

        /// <summary>
        /// 换乘页面的数据
        /// </summary>
        public static List<StationChangeHelper> changelst;

        /// <summary>
        /// 本地整个站点，用来查询换乘
        /// </summary>
        public static List<LocalLineStation> allStationlst;

        /// <summary>
        /// 本地整个线路
        /// </summary>
        public static List<LocalBusLine> allLinelst;

        /// <summary>
        /// 线路Id和线路名字的映射
        /// </summary>
        public static SerializableDictionary<int, string> lineIdAndName;

        /// <summary>
        /// 公交的单箭头指标（两列中间的指标）
        /// </summary>
        public static Image singleDirection;

        /// <summary>
        /// 公交的向上和向下指标（两列中间的指标）
        /// </summary>
        public static Image doubleDirection;

        /// <summary>
        /// 换乘线路
        /// </summary>
        public static List<StationRoute> srlst;

        /// <summary>
        /// 配置信息
        /// </summary>
        public static SerializableDictionary<string, string> allConfigs = new SerializableDictionary<string, string>();
    }

}
