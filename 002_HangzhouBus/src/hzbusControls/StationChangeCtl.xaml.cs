using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;

namespace HangzhouBus.hzbusControls
{
    public partial class StationChangeCtl : UserControl
    {
        /// <summary>
        /// Layout only; no code-behind logic.
        /// </summary>
        public StationChangeCtl()
        {
            InitializeComponent();
        }
    }
}
