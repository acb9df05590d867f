/*
 * Plain data record for one bus line: its id and name, the two terminal stops, a time text for
 * each direction, two fares plus a fallback fare text, card and service-time text, and the stop
 * names for each direction. The properties only read and write their backing fields. ToString is
 * the one method with logic, and it flattens the record into labelled text lines.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Text;

namespace HangzhouBus
{
    public class BusLineInfo
    {

        /// <summary>
        /// Starts as an empty list so ToString can loop over it without a null check, though the
        /// setter can still replace it with null.
        /// </summary>
        List<string> lineToStation1 = new List<string>();

        List<string> lineToStation2 = new List<string>();

        /// <summary>
        /// Shown in place of the air-conditioned fare whenever that fare is zero or below. It stays
        /// "-" unless the eleven-argument constructor or the setter supplies other text.
        /// </summary>
        private string specialPrice = "-";
        
        private int id;

        public int Id
        {
            get { return id; }
            set { id = value; }
        }
        private string busName;

        public string BusName
        {
            get { return busName; }
            set { busName = value; }
        }

        private string station1;

        public string Station1
        {
            get { return station1; }
            set { station1 = value; }
        }

        private string station2;

        public string Station2
        {
            get { return station2; }
            set { station2 = value; }
        }

        private string dtStation1ToStation2;

        public string DtStation1ToStation2
        {
            get { return dtStation1ToStation2; }
            set { dtStation1ToStation2 = value; }
        }

        private string dtStation2ToStation1;

        public string DtStation2ToStation1
        {
            get { return dtStation2ToStation1; }
            set { dtStation2ToStation1 = value; }
        }

        private decimal noAirPrice;

        public decimal NoAirPrice
        {
            get { return noAirPrice; }
            set { noAirPrice = value; }
        }

        private decimal airPrice;

        public decimal AirPrice
        {
            get { return airPrice; }
            set { airPrice = value; }
        }

        private string cards;

        public string Cards
        {
            get { return cards; }
            set { cards = value; }
        }

        private string serviceTime;

        public string ServiceTime
        {
            get { return serviceTime; }
            set { serviceTime = value; }
        }

        public List<string> LineToStation1
        {
            get { return lineToStation1; }
            set { lineToStation1 = value; }
        }

        public List<string> LineToStation2
        {
            get { return lineToStation2; }
            set { lineToStation2 = value; }
        }

        private string remark;

        public string Remark
        {
            get { return remark; }
            set { remark = value; }
        }

        public string SpecialPrice
        {
            get { return specialPrice; }
            set { specialPrice = value; }
        }
        public BusLineInfo()
        {

        }
        /// <summary>
        /// The parameter named for the time to Station2 fills the Station1-to-Station2 field, and
        /// the reverse, so each field holds the time of the trip heading toward the named end stop.
        /// SpecialPrice keeps its "-" default here.
        /// </summary>
        public BusLineInfo(int _id,string _name, string _Station1, string _Station2,
            string _TimeToStation1, string _TimeToStation2, 
            decimal _NoAirPrice, decimal _AirPrice,
            string _Cards, string _ServiceTime)
        {
            this.id = _id;
            this.busName = _name;
            this.station1 = _Station1;
            this.station2 = _Station2;
            this.dtStation1ToStation2 = _TimeToStation2;
            this.dtStation2ToStation1 = _TimeToStation1;
            this.noAirPrice = _NoAirPrice;
            this.airPrice = _AirPrice;
            this.cards = _Cards;
            this.serviceTime = _ServiceTime;
         }

        /// <summary>
        /// Uses the same field mapping as the ten-argument constructor and also sets the fallback
        /// fare text.
        /// </summary>
        public BusLineInfo(int _id,string _name, string _Station1, string _Station2,
            string _TimeToStation1, string _TimeToStation2,
            decimal _NoAirPrice, decimal _AirPrice,
            string _Cards, string _ServiceTime,string _SpecialPrice)
        {
            this.id = _id;
            this.busName = _name;
            this.station1 = _Station1;
            this.station2 = _Station2;
            this.dtStation1ToStation2 = _TimeToStation2;
            this.dtStation2ToStation1 = _TimeToStation1;
            this.noAirPrice = _NoAirPrice;
            this.airPrice = _AirPrice;
            this.cards = _Cards;
            this.serviceTime = _ServiceTime;
            this.specialPrice = _SpecialPrice;
        }

        /// <summary>
        /// Builds all the text in one StringBuilder, and writes every field even when it is null or
        /// empty, except in the not-found case.
        /// </summary>
        public override string ToString()
        {
            StringBuilder stb = new StringBuilder();
            // With neither terminal stop set, the record counts as not found, and this fixed
            // message replaces all the other fields.
            if (string.IsNullOrEmpty(station1) && string.IsNullOrEmpty(station2))
            {
                return "can`t find the bus";
            }
            stb.AppendFormat("BusName:{0}", this.busName);
            stb.AppendFormat("\nStation1:{0}", this.station1);
            stb.AppendFormat("\nStation2:{0}", this.station2);
            stb.AppendFormat("\ndtStation1ToStation2:{0}", this.dtStation1ToStation2);
            stb.AppendFormat("\ndtStation2ToStation1:{0}", this.dtStation2ToStation1);
            // Zero or negative fares print as "-" for the plain fare and as SpecialPrice for the
            // air-conditioned fare. Positive fares get two decimals, so 2 becomes "2.00".
            stb.AppendFormat("\nnoAirPrice:{0}", noAirPrice <= 0 ? "-" : noAirPrice.ToString("F2"));
            stb.AppendFormat("\nairPrice:{0}", airPrice <= 0 ? this.specialPrice : airPrice.ToString("F2"));
            stb.AppendFormat("\ncards:{0}", this.cards);
            stb.AppendFormat("\nserviceTime:{0}", this.serviceTime);
            // The Station2 stop list prints first. Only its first stop carries the label and later
            // stops are joined with commas, so ["A","B"] gives "lineToStation2:A,B", and an empty
            // list adds nothing.
            for (int i = 0; i < lineToStation2.Count; i++)
            {
                if (i == 0)
                {
                    stb.AppendFormat("\nlineToStation2:{0}",lineToStation2[0]);
                    continue;
                }
                stb.AppendFormat(",{0}", this.lineToStation2[i]);
            }
            for (int i = 0; i < lineToStation1.Count; i++)
            {
                if (i == 0)
                {
                    stb.AppendFormat("\nlineToStation1:{0}", lineToStation1[0]);
                    continue;
                }
                stb.AppendFormat(",{0}", this.lineToStation1[i]);
            }
            return stb.ToString();
        }
    }
}
