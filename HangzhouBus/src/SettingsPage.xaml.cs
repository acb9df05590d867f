/*
 * Settings page with two toggle switches, one for the exit warning and one for automatic update
 * checks. On load, each switch is set from Global.allConfigs. Each check or uncheck writes "1" or
 * "0" through SettingUtil, and other pages read these values.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;


namespace HangzhouBus
{
    public partial class SettingsPage : PhoneApplicationPage
    {

        public SettingsPage()
        {
            InitializeComponent();
        }

        private void GetConfigForTS(string key, HangzhouBus.hzbusControls.ToggleSwitchCtl ts)
        {
            // A missing key leaves the switch as set in XAML. Any value other than "1" counts as
            // off.
            if (LocalInfo.Global.allConfigs.ContainsKey(key))
            {
                if (LocalInfo.Global.allConfigs[key] == "1")
                {
                    ts.IsChecked = true;
                }
                else
                {
                    ts.IsChecked = false;
                }
            }
        }

        /// <summary>
        /// 载入配置
        /// </summary>
        private void LoadConfigs()
        {
            // The key names must match the ones MainPage reads when the back key is pressed and on
            // load.
            GetConfigForTS("BackWarning", tsExitWarning);
            GetConfigForTS("IsAutoUpdate", tsAutoUpdate);
            
        }

        private void tsExitWarning_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            SettingUtil.UpdateSetting("BackWarning", "1");
        }

        private void tsExitWarning_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            SettingUtil.UpdateSetting("BackWarning", "0");
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            LoadConfigs();
        }

        private void tsAutoUpdate_Checked(object sender, RoutedEventArgs e)
        {
            SettingUtil.UpdateSetting("IsAutoUpdate", "1");
        }

        private void tsAutoUpdate_Unchecked(object sender, RoutedEventArgs e)
        {
            SettingUtil.UpdateSetting("IsAutoUpdate", "0");
        }
    }
}
