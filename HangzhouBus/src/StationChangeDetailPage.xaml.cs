/*
 * Page that only loads its XAML and has no logic in code.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;

namespace HangzhouBus
{
    public partial class StationChangeDetailPage : PhoneApplicationPage
    {
        public StationChangeDetailPage()
        {
            InitializeComponent();
        }
    }
}
