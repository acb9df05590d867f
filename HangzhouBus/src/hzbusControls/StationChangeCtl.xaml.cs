/*
 * User control with no code-behind logic; the constructor only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;

namespace HangzhouBus.hzbusControls
{
    public partial class StationChangeCtl : UserControl
    {
        public StationChangeCtl()
        {
            InitializeComponent();
        }
    }
}
