/*
 * Wraps a line station for display with a settable name brush, white unless changed.
 */
using System.Windows.Media;

namespace HangzhouBus.LocalInfo
{
    public class StationLite : LocalLineStation
    {
        private Brush nameBrush = new SolidColorBrush(Colors.White);

        public StationLite() { }
        /// <summary>
        /// Copies the four station properties from lls; the brush keeps its white default.
        /// </summary>
        public StationLite(LocalLineStation lls)
        {
            this.LineId = lls.LineId;
            this.StationName = lls.StationName;
            this.OrderNumber = lls.OrderNumber;
            this.Direction = lls.Direction;
        }


        public Brush NameBrush
        {
            get { return nameBrush; }
            set { nameBrush = value; }
        }

    }
}
