/*
 * Code-behind for a phone page that only loads its XAML-defined components.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;

namespace HangzhouBus
{
    public partial class NewsPage : PhoneApplicationPage
    {
        public NewsPage()
        {
            InitializeComponent();
        }
    }
}
