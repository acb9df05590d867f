/*
 * Wraps a toggle switch named ts. On check or uncheck it sets the switch's text and background,
 * then re-raises its own Checked or Unchecked event with the inner sender, doing nothing when no
 * handler is attached. Header and IsChecked pass through to ts, so reads come from the inner
 * switch while the private header and isChecked fields are only written.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Phone.Controls;

namespace HangzhouBus.hzbusControls
{
    public partial class ToggleSwitchCtl : UserControl
    {
        public delegate void CheckEventHandler(object sender, RoutedEventArgs e);
        public delegate void UncheckEventHandler(object sender, RoutedEventArgs e);

        public event CheckEventHandler Checked;
        public event UncheckEventHandler Unchecked;
        private string header;//设置或返回标题
        private bool isChecked;//设置Toggle控件是否打开

        public ToggleSwitchCtl()
        {
            InitializeComponent();
        }
        private void ts_Checked(object sender, RoutedEventArgs e)
        {
            this.ts.Content = "打开";
            this.ts.Background = new SolidColorBrush(Color.FromArgb(0, 16, 128, 221));
            if (Checked != null)
            {
                Checked(sender, e);
            }
        }
        private void ts_Unchecked(object sender, RoutedEventArgs e)
        {
            this.ts.Content = "关闭";
            this.ts.Background = new SolidColorBrush(Colors.Black);
            if (Unchecked != null)
            {
                Unchecked(sender, e);
            }
        }

        public string Header
        {
            get { return this.ts.Header.ToString(); }
            set { this.header = value; this.ts.Header = this.header; }
        }
        public bool IsChecked
        {
            // A null state on the inner switch reads as unchecked.
            get { return this.ts.IsChecked ?? false; }
            set { this.isChecked = value; this.ts.IsChecked = value; }
        }
    }
}
