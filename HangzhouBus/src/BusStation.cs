/*
 * Holds one stop's name and the lines that serve it. ToString writes the name and a line break,
 * then a "lines:" label with the lines joined by commas, or nothing more when the list is empty.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Text;
using HangzhouBus.Common;

namespace HangzhouBus
{
    public class BusStation
    {
        private string stationName;

        public string StationName
        {
            get { return stationName; }
            set { stationName = value; }
        }

        /// <summary>
        /// Starts empty so that ToString's loop works without a null check.
        /// </summary>
        List<LineLite> linesLst = new List<LineLite>();

        public List<LineLite> LinesLst
        {
            get { return linesLst; }
            set { linesLst = value; }
        }

        public BusStation()
        {

        }
        public override string ToString()
        {
            StringBuilder stb = new StringBuilder();
            stb.AppendFormat("stationName:{0}", stationName);
            stb.AppendLine();
            for (int i = 0; i < linesLst.Count; i++)
            {
                if (i == 0)
                {
                    stb.AppendFormat("lines:{0}", this.linesLst[0]);
                    continue;
                }
                stb.AppendFormat(",{0}", this.linesLst[i]);
            }
            return stb.ToString();
        }
    }
}
