/*
 * Main page of a bus lookup app. It gives live suggestions for line and station searches from the
 * in-memory lists in Global, and it sets start and end stations for a transfer search. Results
 * from LocalData are put in Global's shared lists before navigating, and the target page reads
 * them from there. On load it checks that a data version is stored. If auto-update is on, it
 * checks once online for a newer data file and shows a marker when the stored DataID differs.
 */
using Microsoft.Phone.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Microsoft.Phone.Tasks;
using CommonLib;
using System.Windows.Controls;
using System.Threading;
using Microsoft.Phone.Shell;
using System.Windows.Media;
using System.Windows;
using System.Windows.Navigation;
using System.Windows.Input;
using System.Text.RegularExpressions;
using System.IO.IsolatedStorage;
using System.ComponentModel;
using StationIdx = System.Int32;
using System.Collections.ObjectModel;
using HangzhouBus.Tilt;
using HangzhouBus.LocalInfo;


namespace HangzhouBus
{
    public partial class MainPage : PhoneApplicationPage
    {
        /// <summary>
        /// Set only when the auto-update check starts. The thread just starts the asynchronous
        /// download and then ends.
        /// </summary>
        private Thread updateThread = null;


        /// <summary>
        /// Kept in the page State across navigations, so the online check runs at most once per
        /// page instance. It is cleared only when the check actually starts, so turning auto-update
        /// on in Settings and coming back still triggers a check on the next Loaded.
        /// </summary>
        bool isFirstStart = true;
        

        public MainPage()
        {
            InitializeComponent();
            TiltEffect.TiltableItems.Add(typeof(TiltGrid));
            TiltEffect.TiltableItems.Add(typeof(TiltStackPanel));
        }

       private void tbxBusLine_TextInput(object sender, TextCompositionEventArgs e)
        {
            // Moves focus from the text box to the page.
            this.Focus();
        }

        private void tbxBusStation_TextInput(object sender, TextCompositionEventArgs e)
        {
            this.Focus();
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            // State.Add throws on an existing key, so any earlier entry is removed first.
            if (State.ContainsKey("isFirstStart"))
            {
                State.Remove("isFirstStart");
            }
            this.State.Add("isFirstStart", isFirstStart);
            
            base.OnNavigatedFrom(e);
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            if (State.ContainsKey("isFirstStart"))
            {
                // Restores the flag so that coming back to the page does not run the update check
                // again.
                this.isFirstStart = (bool)State["isFirstStart"];
            }
            
            base.OnNavigatedTo(e);
        }



        private void tbxBusLine_Hold(object sender, GestureEventArgs e)
        {
        }

  

        /// <returns>x &lt; y => -, x = y => 0, x > y => +</returns>
        private static int CompareLines(string x, string y)
        {
            // Nulls sort before any string. Shorter names sort first, so "9" comes before "10",
            // and equal lengths fall back to string.CompareTo.
            if (x == null)
            {
                if (y == null)
                {
                    return 0;
                }
                else
                {
                    return -1;
                }
            }
            else
            {
                if (y == null)
                {
                    return 1;
                }
                var length_cmp = x.Length.CompareTo(y.Length);
                if (length_cmp != 0) return length_cmp;
                return x.CompareTo(y);
            }
        }

        private void tbxBusLine_TextChanged(object sender, TextChangedEventArgs e)
        {
            // An empty box clears the suggestions instead of matching every line.
            if (tbxBusLine.Text == "")
            {
                lbx.ItemsSource = null;
                return;
            }

            // IndexOf finds only the first occurrence of the typed text in each line name.
            var processAllLines = from lbl in Global.allLinelst
                                  select new { lbl, idx = lbl.BusName.IndexOf(tbxBusLine.Text) };
            // A match counts only at the start of the name or after a non-digit. Typing "1"
            // matches "11" and "B1" but not "21", so a number is not found inside a longer number.
            var filterAllLines = from y in processAllLines
                                 where y.idx == 0
                                 || (y.idx > 0 && (y.lbl.BusName[y.idx - 1] < '0'
                                 || y.lbl.BusName[y.idx - 1] > '9'))
                                 select y;
            var fetchStrings = from y in filterAllLines
                               select y.lbl.BusName;
            var namelst = fetchStrings.ToObservableCollection();
            lbx.ItemsSource = namelst;
        }



      
        private void btnLineSearch_KeyDown(object sender, KeyEventArgs e)
        {
        }





        #region line search

        private void btnLineSearch_Tap(object sender, GestureEventArgs e)
        {
            if (tbxBusLine.Text == "")
            {
                return;
            }
            
            this.Focus();
            // Uses the best suggestion, not only the raw text. An empty result leaves the page
            // unchanged.
            List<LocalBusLine> busLineInfos = LocalData.GetBus(GetAppropriateLineItem());
            if (busLineInfos.Count == 0)
            {
                return;
            }
            // The results page reads its data from this shared list.
            Global.lineInfolst = busLineInfos;
            NavigationService.Navigate(new Uri("/BusLineInfosPlusPage.xaml", UriKind.Relative));
        }

        private string GetAppropriateLineItem()
        {
            // First pass: an exact match among the suggestions wins.
            foreach (var item in lbx.Items)
            {
                var busname = (string)item;
                if (busname == tbxBusLine.Text)
                {
                    return tbxBusLine.Text;
                }
            }
            foreach (var item in lbx.Items)
            {
                var busname = (string)item;
                // Second pass: the first suggestion containing the text. If none matches, the
                // typed text itself is used.
                if (busname.IndexOf(tbxBusLine.Text) >= 0)
                {
                    return busname;
                }
            }

            return tbxBusLine.Text;
        }

        #endregion

        #region station search

        private void btnStationSearch_Tap(object sender, GestureEventArgs e)
        {
            if (tbxBusStation.Text == "")
            {
                return;
            }
            var appropriateStationName = GetAppropriateStationName();
            var stations = LocalData.GetStation(appropriateStationName);
            if (stations.Count == 0)
            {
                return;
            }
            Global.stationlst = stations;
            // The chosen name is passed as a query string along with the shared list.
            NavigationService.Navigate(new Uri("/BusStationInfoPlusPage.xaml?query=" + appropriateStationName, UriKind.Relative));
        }

               private string GetAppropriateStationName()
        {
            // Order of preference: an exact suggestion, then the first suggestion, then the fixed
            // "no station" text, which only reaches GetStation when there are no suggestions.
            foreach (var item in lbx1.Items)
            {
                if (item.ToString() == tbxBusStation.Text)
                {
                    return tbxBusStation.Text;
                }
            }
            if (lbx1.Items.Count > 0)
            {
                return lbx1.Items[0] as String;
            }
            return "no station";
        }

        private void tbxBusStation_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (tbxBusStation.Text.Trim() == "")
            {
                lbx1.ItemsSource = null;
                return;
            }
            // Any lowercase ASCII letter leaves the previous suggestion list unchanged instead of
            // filtering.
            if (Regex.IsMatch(tbxBusStation.Text, @"[a-z]"))
            {
                return;
            }
            var processAllStations = from lls in Global.allStationlst
                                     where lls.StationName.IndexOf(tbxBusStation.Text) >= 0
                                     select lls.StationName;
            
            // Distinct is needed because a station name can appear more than once in
            // allStationlst.
            var namelst = processAllStations.Distinct().ToObservableCollection();
            lbx1.ItemsSource = namelst;
            
        }





        #endregion

        private void TiltGridFeedBack_Tap(object sender, GestureEventArgs e)
        {
            // The e-mail task is not available on the emulator, so a message is shown there
            // instead.
            if (Microsoft.Devices.Environment.DeviceType == Microsoft.Devices.DeviceType.Emulator)
            {
                MessageBox.Show("This operation is not supported in the emulator. Please use an actual device.");
                return;
            }
            
            EmailComposeTask ect = new EmailComposeTask();
            ect.To = "feedback@app.example";

            ect.Subject = "反馈于:" + DateTime.Now.ToLongDateString();
            ect.Show();
        }

        private void TiltGridReview_Tap(object sender, GestureEventArgs e)
        {
            MarketplaceReviewTask marketplaceReviewTask = new MarketplaceReviewTask();
            marketplaceReviewTask.Show();
        }

        private void TiltGridSettings_Tap(object sender, GestureEventArgs e)
        {
            NavigationService.Navigate(new Uri("/SettingsPage.xaml", UriKind.Relative));
        }

        private void appPage_BackKeyPress(object sender, CancelEventArgs e)
        {
            if (LocalInfo.Global.allConfigs.ContainsKey("BackWarning"))
            {
                // The prompt appears only when BackWarning is "1". With no key or any other value,
                // the back key works normally.
                if (LocalInfo.Global.allConfigs["BackWarning"] == "1")
                {
                    MessageBoxResult mbox_res = MessageBox.Show("确定退出?", "提示", MessageBoxButton.OKCancel);
                    if (mbox_res == MessageBoxResult.Cancel)
                    {
                        // Cancelling keeps the app on this page.
                        e.Cancel = true;
                    }
                }
            }
            
        }

        private void btnSSSearch_Tap(object sender, GestureEventArgs e)
        {
            // The texts are passed as shown, which may still be the placeholder labels. An empty
            // result shows a message and no navigation happens.
            Global.srlst = LocalData.GetStationTransfer(tbkStart.Text, tbkEnd.Text);
            if (Global.srlst.Count == 0)
            {
                MessageBox.Show("未找到合适的换乘路线");
                return;
            }
            NavigationService.Navigate(new Uri("/StationChangePage.xaml", UriKind.Relative));
        }


        private void TiltGridhistory_Tap(object sender, GestureEventArgs e)
        {
            NavigationService.Navigate(new Uri("/HistoryPage.xaml", UriKind.Relative));
        }

        /// <summary>
        /// Which field the shared input box fills: -1 none, 0 start, 1 end.
        /// </summary>
        private int currentInputStation = -1;

        private void tbkStart_Tap(object sender, GestureEventArgs e)
        {
            // Highlights the start field, un-highlights the end field and shows the input box.
            currentInputStation = 0; 
            (sender as TextBlock).Foreground = new SolidColorBrush(Colors.Orange);
            tbkEnd.Foreground = new SolidColorBrush(Colors.White);
            tbSSInput.Visibility = Visibility.Visible;
            // The box is pre-filled with the chosen station, or left empty while the field still
            // shows its placeholder.
            if (tbkStart.Text.Trim() != "出发站")
            {
                tbSSInput.Text = tbkStart.Text;
            }
            else
            {
                tbSSInput.Text = String.Empty;
            }
        }

        private void tbkEnd_Tap(object sender, GestureEventArgs e)
        {
            currentInputStation = 1;
            (sender as TextBlock).Foreground = new SolidColorBrush(Colors.Orange);
            tbkStart.Foreground = new SolidColorBrush(Colors.White);
            tbSSInput.Visibility = Visibility.Visible;
            if (tbkEnd.Text.Trim() != "终点站")
            {
                tbSSInput.Text = tbkEnd.Text;
            }
            else
            {
                tbSSInput.Text = String.Empty;
            }
        }

        private void tbSSInput_TextInput(object sender, TextCompositionEventArgs e)
        {
            this.Focus();
        }

        private void tbSSInput_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Same filtering rules as the station search box, but the results go to the transfer
            // input list.
            if (tbSSInput.Text == "")
            {
                lbxss.ItemsSource = null;
                return;
            }
            if (Regex.IsMatch(tbSSInput.Text, @"[a-z]"))
            {
                return;
            }
            
            // Removes duplicates by hand while keeping first-seen order. The Contains check is
            // linear, so each match scans the list built so far.
            List<string> list = new List<string>(400);
            foreach (var item in Global.allStationlst)
            {
                if ((item.StationName.IndexOf(tbSSInput.Text) != -1) && !list.Contains(item.StationName))
                {
                    list.Add(item.StationName);
                }
            }
            lbxss.ItemsSource = list;
        }




        private void lbxss_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            TextBlock target = null;
            if (currentInputStation == 0) //start textblock
            {
                target = tbkStart;
            }
            else if (currentInputStation == 1) //end text block
            {
                target = tbkEnd;
            }

            if (target == null)
            {
                return;
            }

            // SelectedValue is null when the selection is cleared, for example when ItemsSource is
            // replaced, so the field keeps its text.
            target.Text = lbxss.SelectedValue != null ? lbxss.SelectedValue.ToString() : target.Text;

        }

        private void btnChange_Tap(object sender, GestureEventArgs e)
        {
            var startStation = tbkStart.Text;
            var endStation = tbkEnd.Text;

            // Swaps the two stations but keeps each placeholder on its own side. With start "A"
            // and end still the placeholder, start becomes the start placeholder and end becomes
            // "A".
            tbkStart.Text = endStation == "终点站" ? "出发站" : endStation;
            tbkEnd.Text = startStation == "出发站" ? "终点站" : startStation;
            this.Focus();
            // The highlight and the input target move to the other field, so they follow the value
            // that was being edited.
            if (currentInputStation != -1)
            {
                if (currentInputStation == 0)
                {
                    tbkEnd.Foreground = new SolidColorBrush(Colors.Orange);
                    tbkStart.Foreground = new SolidColorBrush(Colors.White);
                    currentInputStation = 1;
                }
                else
                {
                    tbkStart.Foreground = new SolidColorBrush(Colors.Orange);
                    tbkEnd.Foreground = new SolidColorBrush(Colors.White);
                    currentInputStation = 0;
                    }
            }
        }

        

        


        private void TiltGridUpdate_Tap(object sender, GestureEventArgs e)
        {
            NavigationService.Navigate(new Uri("/UpdateDataPage.xaml", UriKind.Relative));
        }

        

        private void appPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Without a stored data version, the data directory is deleted and the page is left.
            if (!Global.allConfigs.ContainsKey("DestDataVer"))
            {
                MessageBox.Show("无法找到版本信息,系统将退出,退出后请重新打开即可");
                //delete all data
                using (var myStore = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    IsolatedStorageHelper.rmDirAll("data", myStore);
                }
                // Emptying the back stack means GoBack cannot land on an earlier page of this app.
                while (NavigationService.BackStack.Any())
                {
                    NavigationService.RemoveBackEntry();
                }
                NavigationService.GoBack();
                return;
            }
            tbVersion.Text = "离线数据版本：" + Global.allConfigs["DestDataVer"];
            
            if (isFirstStart)
            {
                // The check runs only when IsAutoUpdate is "1". The flag is not cleared otherwise,
                // so a later Loaded can still start it.
                if (LocalInfo.Global.allConfigs.ContainsKey("IsAutoUpdate") && LocalInfo.Global.allConfigs["IsAutoUpdate"] == "1")
                {
                    updateThread = new Thread(new ThreadStart(CheckUpdateThread));
                    updateThread.Start();
                    isFirstStart = false;
                }
            }
        }

        void CheckUpdateThread()
        {
            WebClient wc = new WebClient();
            wc.DownloadStringCompleted += new DownloadStringCompletedEventHandler(CheckUpdateEvent);
            // This runs off the UI thread, so the progress bar is changed through the Dispatcher.
            Dispatcher.BeginInvoke(() =>
            {
                ppbUpdate.Visibility = Visibility.Visible;
                ppbUpdate.IsIndeterminate = true;
            });
            // If UpdateUrl is not configured, a built-in address is used.
            wc.DownloadStringAsync(new Uri(Global.allConfigs.ContainsKey("UpdateUrl") ? Global.allConfigs["UpdateUrl"] : "https://updates.example/HZBusData/newestData.txt"));
        }

        /// <summary>
        /// Test update online
        /// </summary>
        void CheckUpdateEvent(Object sender, DownloadStringCompletedEventArgs e)
        {
            // Stays false on a download error, so a failed check never shows the marker.
            bool isHasUpdate = false;
            // Every reply, an error too, ends the check's progress bar.
            Dispatcher.BeginInvoke(() =>
            {
                ppbUpdate.Visibility = Visibility.Collapsed;
            });
            if (e.Error == null)
            {
                string res = e.Result;
                Dictionary<string, string> paras = new Dictionary<string,string>();
                
                // The reply is read as lines of key, tab, value. Lines with fewer than two fields
                // are skipped, and a key repeated in the reply makes Add throw.
                foreach (var item in res.Split(new string[]{Environment.NewLine},StringSplitOptions.None))
                {
                    var pair = item.Split('\t');
                    if (pair.Length < 2)
                    {
                        continue;
                    }
                    paras.Add(pair[0], pair[1]);
                }
                
                // With no stored DataID an update is always reported; otherwise any difference in
                // ID counts as an update, whether it is newer or older.
                if (!Global.allConfigs.ContainsKey("DataID"))
                {
                    isHasUpdate = true;
                }
                else
                {
                    if (Global.allConfigs["DataID"] != paras["fileID"])
                    {
                        isHasUpdate = true;
                    }
                }
                
                
            }
            // The update marker is shown once the stored DataID differs from the reply's fileID,
            // or when no DataID is stored.
            if (isHasUpdate)
            {
                Dispatcher.BeginInvoke(() =>
                {
                    ppbUpdate.IsIndeterminate = false;
                    ppbUpdate.Visibility = Visibility.Collapsed;
                });

                Dispatcher.BeginInvoke(() =>
                {
                    this.imgHasNew.Visibility = Visibility.Visible;
                });
                
            }
            
        }

        private void lbx1_Tap(object sender, GestureEventArgs e)
        {
            ListBox lb = (sender as ListBox);
            // Runs only when an item is selected. The selected name is then looked up again in
            // LocalData.
            if (lb.SelectedItems.Count > 0)
            {
                string selectedItem = lb.SelectedValue.ToString();
                var stations = LocalData.GetStation(selectedItem);
                if (stations.Count == 0)
                {
                    return;
                }
                Global.stationlst = stations;
                NavigationService.Navigate(new Uri("/BusStationInfoPlusPage.xaml?query=" + selectedItem, UriKind.Relative));
            }
            
        }

        private void lbx_Tap(object sender, GestureEventArgs e)
        {
            ListBox lb = (sender as ListBox);
            if (lb.SelectedItems.Count > 0)
            {
                string selectedItem = lb.SelectedValue.ToString();
                // Unlike the search button, this navigates even when the list is empty.
                var busLineInfos = LocalData.GetBus(selectedItem);
                Global.lineInfolst = busLineInfos;
                NavigationService.Navigate(new Uri("/BusLineInfosPlusPage.xaml", UriKind.Relative));
            }
            
        }

        private void tbSSInput_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter takes the first suggestion into the active field. It does nothing when there
            // are no suggestions or no field is active.
            if (e.Key != Key.Enter || lbxss.Items.Count == 0)
            {
                return;
            }
            if (currentInputStation == 0)
            {
                tbkStart.Text = lbxss.Items[0].ToString();
            }
            else if (currentInputStation == 1)
            {
                tbkEnd.Text = lbxss.Items[0].ToString();
            }
            
        }

 

        


    }
}
