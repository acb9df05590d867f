/*
 * Shows the bus lines that pass one named stop and records that stop in the stop history. On
 * navigation it reads the stop name from the query string and takes the stop list that the
 * previous page left in Global.stationlst. It binds the first entry's lines to the list box.
 * Tapping a line gathers every line record with that name through LocalData.GetBus, hands them
 * over in Global.lineInfolst and opens the line page.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Phone.Controls;
using System.IO.IsolatedStorage;
using CommonLib;
using HangzhouBus.LocalInfo;
using HangzhouBus.Common;

namespace HangzhouBus
{
    public partial class BusStationInfoPlusPage : PhoneApplicationPage
    {
        private string queryText;
        List<BusStation> stationlst;
        public BusStationInfoPlusPage()
        {
            InitializeComponent();
            TiltEffect.TiltableItems.Add(typeof(Tilt.TiltStackPanel));
        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            if (this.NavigationContext.QueryString.Keys.Contains("query"))
            {
                queryText = this.NavigationContext.QueryString["query"];
            }

            // The shared list is copied only the first time this page instance is shown, so
            // returning by Back keeps the stop it was opened for even if Global.stationlst has
            // since changed.
            if (stationlst == null)
            {
                stationlst = Global.stationlst;
            }

            tbHeader.Text = queryText;
            // The list must hold at least one stop and only index 0 is used, which matches
            // LocalData.GetStation returning zero or one entries.
            tbNumber.Text = " x " + stationlst[0].LinesLst.Count;
            lbx.ItemsSource = stationlst[0].LinesLst;
            
            //写历史记录
            using (IsolatedStorageFile isFile = IsolatedStorageFile.GetUserStoreForApplication())
            {
                List<HistoryEntities.StationHistory> shlst = LocalFiles.ReadSpecifiedHistoryFromFile<HistoryEntities.StationHistory>(isFile);
                HistoryEntities.StationHistory sh = new HistoryEntities.StationHistory(queryText);
                HistoryEntities.InsertToStationHistory(ref shlst, sh);
                LocalFiles.WriteHistoryToFile(isFile, shlst);
            }
            base.OnNavigatedTo(e);
        }
        private void lbx_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            if (lbx.SelectedItems.Count > 0)
            {
                LineLite line = (LineLite)lbx.SelectedValue;
                string BusName = line.LineName;
                List<LocalBusLine> lst = LocalData.GetBus(BusName);
                
                //查看该路线对应的一条或多条公交线路
                Global.lineInfolst = lst;

                NavigationService.Navigate(new Uri("/BusLineInfosPlusPage.xaml?defaultPanaromaItem=1", UriKind.Relative));
            }
        }
    }
}
