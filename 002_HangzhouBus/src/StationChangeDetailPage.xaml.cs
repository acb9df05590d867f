using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;

namespace HangzhouBus
{
    public partial class StationChangeDetailPage : PhoneApplicationPage
    {
        /// <summary>
        /// Page with markup only; no code-behind logic.
        /// </summary>
        public StationChangeDetailPage()
        {
            InitializeComponent();
        }
    }
}
