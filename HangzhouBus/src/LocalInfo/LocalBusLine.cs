/*
 * LocalBusLine holds one bus route's data: its two terminals, a time value for each direction,
 * fares, accepted cards, service hours, the stop list for each direction, a remark and a special
 * fare. It can be built with the parameterless constructor and then filled through setters, or
 * with the ten- or eleven-argument constructors. The eleven-argument constructor runs the
 * ten-argument one first and then sets specialPrice. ToString reads the fields back as
 * newline-separated "label:value" text.
 */
using System.Collections.Generic;
using System.Text;

namespace HangzhouBus.LocalInfo
{
    public class LocalBusLine
    {
        private int id;
        private string busName;
        private string station1;
        private string station2;
        private string dtStation1ToStation2;
        private string dtStation2ToStation1;
        /// <summary>
        /// Both fares count as absent when zero or below, which is also their default, so an unset
        /// fare prints as "-" or as the special fare in ToString.
        /// </summary>
        private decimal noAirPrice;
        private decimal airPrice;
        private string cards;
        private string serviceTime;
        /// <summary>
        /// Both stop lists begin empty, so ToString's loops run zero times instead of meeting null
        /// when nothing was added. The setters replace the list instance itself, so a caller still
        /// holding the old list no longer edits this line's stops.
        /// </summary>
        private List<string> lineToStation1 = new List<string>();
        private List<string> lineToStation2 = new List<string>();
        private string remark;
        /// <summary>
        /// Stays "-" unless the eleven-argument constructor or the setter replaces it.
        /// </summary>
        private string specialPrice = "-";//特殊票价，优先级低于airPrice。如果airPrice >0，则忽略specialPrice

        #region properties

        public int Id
        {
            get { return id; }
            set { id = value; }
        }
        public string BusName
        {
            get { return busName; }
            set { busName = value; }
        }
        public string Station1
        {
            get { return station1; }
            set { station1 = value; }
        }
        public string Station2
        {
            get { return station2; }
            set { station2 = value; }
        }
        public string DtStation1ToStation2
        {
            get { return dtStation1ToStation2; }
            set { dtStation1ToStation2 = value; }
        }
        public string DtStation2ToStation1
        {
            get { return dtStation2ToStation1; }
            set { dtStation2ToStation1 = value; }
        }
        public decimal NoAirPrice
        {
            get { return noAirPrice; }
            set { noAirPrice = value; }
        }
        public decimal AirPrice
        {
            get { return airPrice; }
            set { airPrice = value; }
        }
        public string Cards
        {
            get { return cards; }
            set { cards = value; }
        }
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

        #endregion

        #region Constructors
        /// <summary>
        /// Leaves every field at its default, with empty stop lists and specialPrice "-", for
        /// callers that fill properties one by one.
        /// </summary>
        public LocalBusLine() { }

        /// <summary>
        /// Sets every scalar field except remark and specialPrice. The stop lists stay empty here
        /// and are filled through LineToStation1 and LineToStation2 afterwards.
        /// </summary>
        public LocalBusLine(int _id, string _name
            , string _Station1, string _Station2
            , string _TimeToStation1, string _TimeToStation2
            , decimal _NoAirPrice, decimal _AirPrice
            , string _Cards, string _ServiceTime)
        {
            id = _id;
            busName = _name;
            station1 = _Station1;
            station2 = _Station2;
            // The constructor swaps the time arguments: _TimeToStation2 fills dtStation1ToStation2
            // and _TimeToStation1 fills dtStation2ToStation1, so callers must pass them in this
            // order.
            dtStation1ToStation2 = _TimeToStation2;
            dtStation2ToStation1 = _TimeToStation1;
            noAirPrice = _NoAirPrice;
            airPrice = _AirPrice;
            cards = _Cards;
            serviceTime = _ServiceTime;
        }

        public LocalBusLine(int _id, string _name
            , string _Station1, string _Station2
            , string _TimeToStation1, string _TimeToStation2
            , decimal _NoAirPrice, decimal _AirPrice
            , string _Cards, string _ServiceTime,string _SpecialPrice) : this(_id, _name
            , _Station1, _Station2
            , _TimeToStation1, _TimeToStation2
            , _NoAirPrice, _AirPrice
            , _Cards, _ServiceTime)
        {
            // This runs after the chained constructor, so it overwrites the default "-". A null
            // passed here makes ToString print an empty airPrice value whenever airPrice is zero
            // or below.
            specialPrice = _SpecialPrice;
            
        }
        #endregion

        /// <summary>
        /// Returns a fixed message when both terminal names are null or empty, and prints no other
        /// field then.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            // Both names must be null or empty for the fixed message; a line with only one
            // terminal still prints in full.
            if (string.IsNullOrEmpty(station1) && string.IsNullOrEmpty(station2))
                return "can`t find the bus";

            // Every later field starts with "\n", so busName sits on the first line and the text
            // ends without a trailing newline. Null strings print as nothing after their label.
            sb.AppendFormat("BusName:{0}", busName);
            sb.AppendFormat("\nStation1:{0}", station1);
            sb.AppendFormat("\nStation2:{0}", station2);
            sb.AppendFormat("\ndtStation1ToStation2:{0}", dtStation1ToStation2);
            sb.AppendFormat("\ndtStation2ToStation1:{0}", dtStation2ToStation1);


            // A price of zero or below prints as "-"; otherwise it prints with two decimals, e.g.
            // 2 prints as "2.00".
            sb.AppendFormat("\nnoAirPrice:{0}",noAirPrice <=0 ?"-": noAirPrice.ToString("F2"));
            // When airPrice is zero or below, specialPrice is printed in its place, so a line
            // without an air price still shows its special fare.
            sb.AppendFormat("\nairPrice:{0}", airPrice <= 0 ? specialPrice : airPrice.ToString("F2"));  
            
            sb.AppendFormat("\ncards:{0}",cards);
            sb.AppendFormat("\nserviceTime:{0}", serviceTime);
            // Stops towards Station2 print before those towards Station1; an empty list prints no
            // label at all.
            for (int i = 0; i < lineToStation2.Count; i++)
            {
                // The label is written only with the first stop and later stops follow after
                // commas. For example, stops A, B, C give "\nlineToStation2:A,B,C".
                if (i == 0) sb.AppendFormat("\nlineToStation2:{0}", lineToStation2[0]);
                else sb.AppendFormat(",{0}", lineToStation2[i]);
            }
            for (int i = 0; i < lineToStation1.Count; i++)
            {
                if (i == 0) sb.AppendFormat("\nlineToStation1:{0}", lineToStation1[0]);
                else sb.AppendFormat(",{0}", lineToStation1[i]);
            }
            // Id and remark never appear in the returned text.
            return sb.ToString();
        }


    }
}
