/*
 * Lists the saved line, stop and transfer searches from isolated storage and reruns one when the
 * user picks it. Each selection handler resolves the saved names against the local data through
 * LocalData. When nothing matches it shows a message and stays on this page; otherwise it stores
 * the result in a Global field and navigates to the page that reads that field.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using System.IO.IsolatedStorage;
using CommonLib;
using HangzhouBus.LocalInfo;
using HangzhouBus.hzbusControls;

namespace HangzhouBus
{
    /// <summary>
    /// 历史记录页面
    /// </summary>
    public partial class HistoryPage : PhoneApplicationPage
    {
        public HistoryPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs on every load, so the lists are reread from storage each time the page appears; all
        /// three reads share one store handle that is released after binding.
        /// </summary>
        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            using (IsolatedStorageFile isFile = IsolatedStorageFile.GetUserStoreForApplication())
            {
                //读取线路历史记录
                List<HistoryEntities.LineHistory> lhlst = LocalFiles.ReadSpecifiedHistoryFromFile<HistoryEntities.LineHistory>(isFile);
                lbxLine.ItemsSource = lhlst;
                //读取站点历史记录
                List<HistoryEntities.StationHistory> shlst = LocalFiles.ReadSpecifiedHistoryFromFile<HistoryEntities.StationHistory>(isFile);
                lbxStation.ItemsSource = shlst;
                //读取换乘历史记录
                List<HistoryEntities.RideHistory> rhlst = LocalFiles.ReadSpecifiedHistoryFromFile<HistoryEntities.RideHistory>(isFile);
                lbxRide.ItemsSource = rhlst;
            }
        }

        private void lbxLine_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged also fires when the selection is cleared, so an empty selection is
            // ignored here and in the other two handlers.
            if (lbxLine.SelectedItems.Count == 0) return;

            string BusName = (lbxLine.SelectedValue as HistoryEntities.LineHistory).BusName;
            List<LocalBusLine> busInfolst = LocalData.GetBus(BusName);
            if (busInfolst.Count == 0)
            {
                MessageBox.Show(@"线路名称有误");
                return;
            }
            Global.lineInfolst = busInfolst;

            NavigationService.Navigate(new Uri("/BusLineInfosPlusPage.xaml", UriKind.Relative));

        }

        private void lbxStation_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (lbxStation.SelectedItems.Count == 0) return;
            string stationName = (lbxStation.SelectedValue as HistoryEntities.StationHistory).StationName;
            List<BusStation> stationlst = LocalData.GetStation(stationName);
            if (stationlst.Count == 0)
            {
                MessageBox.Show(@"请输入正确的站点名称");
                return;
            }

            Global.stationlst = stationlst;
            // The stop name travels in the query string and becomes the page header and the
            // history entry there, while the stop data itself goes through Global.stationlst.
            NavigationService.Navigate(new Uri("/BusStationInfoPlusPage.xaml?query=" + stationName, UriKind.Relative));

        }
        private void lbxRide_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (lbxRide.SelectedItems.Count == 0) return;
            // Both names come from the same selected entry; the route list is stored in
            // Global.srlst before the empty check, so a failed lookup still replaces the previous
            // result.
            Global.srlst = LocalData.GetStationTransfer((lbxRide.SelectedValue as HistoryEntities.RideHistory).StationStartName, (lbxRide.SelectedValue as HistoryEntities.RideHistory).StationEndName);
            if (Global.srlst.Count == 0)
            {
                MessageBox.Show("未找到合适的换乘路线");
                return;
            }
            NavigationService.Navigate(new Uri("/StationChangePage.xaml", UriKind.Relative));
        }
    }
}
