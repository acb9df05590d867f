/*
 * Plain holder for one line as listed at a stop: its name, numeric id, a ThroughType value and an
 * image URI, each a get/set property over its field with no checks.
 */
using System;

namespace HangzhouBus.Common
{
    public class LineLite
    {
        string lineName;
        ThroughType lineType;
        int lineId;

        System.Uri imagePath;

        public System.Uri ImagePath
        {
            get { return imagePath; }
            set { imagePath = value; }
        }

        public string LineName
        {
            get { return lineName; }
            set { lineName = value; }
        }
       
        public ThroughType LineType
        {
            get { return lineType; }
            set { lineType = value; }
        }
        
        public int LineId
        {
            get { return lineId; }
            set { lineId = value; }
        }
        
    }
}
