/*
 * Checks a server listing for a newer offline data package and, once the user confirms, downloads
 * it, unzips it into isolated storage and records it in the shared configuration. Loading the page
 * fetches the listing, and CheckUpdateEvent parses it into the fields below and shows the download
 * button only when the listed fileID differs from the stored DataID. Tapping the button streams
 * the package from the stored address, and DownloadingComplete saves it, extracts it, updates the
 * configuration and persists it. The fields carry state from the check to the download, so the tap
 * relies on a successful check having run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Phone.Controls;
using System.IO;
using System.IO.IsolatedStorage;
using HangzhouBus.LocalInfo;
using HangzhouBus.Common;
using System.Threading;

namespace HangzhouBus
{
    public partial class UpdateDataPage : PhoneApplicationPage
    {
        public UpdateDataPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Package size parsed from the listing's size value; the progress text treats it as
        /// kilobytes.
        /// </summary>
        private int sum;
        private string fileName;
        private string address;
        private string dirName;
        private string dataID;
        private string createTime;


        /// <summary>
        /// A configured UpdateUrl overrides the built-in listing address.
        /// </summary>
        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            WebClient w = new WebClient();
            w.DownloadStringCompleted += new DownloadStringCompletedEventHandler(CheckUpdateEvent);
            ppb.Visibility = Visibility.Visible;
            ppb.IsIndeterminate = true;
            tbStatus.Visibility = Visibility.Visible;
            tbStatus.Text = "正在检查数据更新";
            w.DownloadStringAsync(new Uri(Global.allConfigs.ContainsKey("UpdateUrl") ? Global.allConfigs["UpdateUrl"] : "https://files.example/HZBusData/newestData.txt"));
        }

        void CheckUpdateEvent(object sender, DownloadStringCompletedEventArgs e)
        {
            if (e.Error == null)
            {
                ppb.Visibility = Visibility.Collapsed;
                string originString = e.Result;
                Dictionary<string, string> infoDict = new Dictionary<string, string>();
                // Each line is a tab-separated key and value, for example "fileID\t42"; lines with
                // fewer than two fields are skipped, extra fields are ignored, and a repeated key
                // makes Add throw.
                string[] eachLine = originString.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);
                foreach (string s in eachLine)
                {
                    string[] element = s.Split('\t');
                    if (element.Length < 2)
                    {
                        continue;
                    }
                    infoDict.Add(element[0], element[1]);
                }
                // The text before the first dot names the package, so "v3.zip" gives "v3" for the
                // status text and the extraction folder; a missing fileName key throws.
                string[] fileNameParts = infoDict["fileName"].Split('.');
                // With no stored DataID, whatever package the server lists is offered; the ID is
                // recorded only once its data is downloaded.
                if (!Global.allConfigs.ContainsKey("DataID"))
                {
                    tbStatus.Text = String.Format("发现新数据:{0}",fileNameParts[0]);
                    btnConfirmDownload.Visibility = Visibility.Visible;
                    // TrimEnd strips any trailing mix of k, b and m, so "512kb" becomes 512; any
                    // other suffix makes Parse throw.
                    sum = Int32.Parse(infoDict["size"].TrimEnd(new char[] { 'k', 'b','m' }));
                    this.fileName = infoDict["fileName"];
                    this.address = infoDict["address"];
                    this.dirName = fileNameParts[0];
                    dataID = infoDict["fileID"];
                    this.createTime = infoDict["createTime"];
                }
                else
                {
                    // Any difference in fileID counts as new data; the IDs are compared only for
                    // equality, never ordered.
                    if (Global.allConfigs["DataID"] != infoDict["fileID"])
                    {
                        tbStatus.Text = String.Format("发现新数据:{0}", fileNameParts[0]);
                        btnConfirmDownload.Visibility = Visibility.Visible;
                        sum = Int32.Parse(infoDict["size"].TrimEnd(new char[] { 'k', 'b', 'm' }));
                        this.fileName = infoDict["fileName"];
                        this.address = infoDict["address"];
                        this.dirName = fileNameParts[0];
                        dataID = infoDict["fileID"];
                        this.createTime = infoDict["createTime"];
                    }
                    else
                    {
                        tbStatus.Text = "离线数据已经是最新!";
                    }
                }

            }
            else
            {
                MessageBox.Show(e.Error.Message);
            }
        }

        private void btnConfirmDownload_Tap(object sender, GestureEventArgs e)
        {
            this.spDownloading.Visibility = Visibility.Visible;
            btnConfirmDownload.IsEnabled = false;
            WebClient w = new WebClient();
            w.DownloadProgressChanged += new DownloadProgressChangedEventHandler(DownloadingProgressChanged);
            w.OpenReadCompleted += new OpenReadCompletedEventHandler(DownloadingComplete);
            w.OpenReadAsync(new Uri(this.address));
        }

        void DownloadingProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {

            // With sum 512 and 50 percent, the text shows 256 as downloaded.
            if (e.ProgressPercentage != 100)
            {
                tbDownloadingExplanation.Text = string.Format("总共{0}kb,当前已下载{1}kb", sum, (float)(e.ProgressPercentage) * sum * 0.01);
            }
            else
            {
                tbDownloadingExplanation.Text = String.Format("下载完成,总计下载{0}kb", sum);
                Thread.Sleep(500);
            }

            pb.Value = e.ProgressPercentage;
        }

        void DownloadingComplete(object sender, OpenReadCompletedEventArgs e)
        {
            if (e.Error == null)
            {
                using (IsolatedStorageFile isf = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    // 将结果存储到文件中
                    if (!isf.DirectoryExists("download"))
                    {
                        isf.CreateDirectory("download");
                    }
                    // FileMode.Create overwrites a package saved earlier under the same name.
                    string filePath = Path.Combine("download", fileName);

                    using (IsolatedStorageFileStream fileFlow = new IsolatedStorageFileStream(filePath, FileMode.Create, isf))
                    {
                        // The reply is a network stream: no Length, and one Read may return part of it.
                        e.Result.CopyTo(fileFlow);
                    }
                    string errorMessage;
                    // Extracts into data/<dirName>, for example data/v3 for v3.zip.
                    Common.SourceCtl.ZipCommon.UnZipFile(filePath, Path.Combine("data", dirName), isf, out errorMessage);
                    // Storing the new fileID makes the next check report the data as current.
                    Global.allConfigs["DataID"] = dataID;
                    Global.allConfigs["DataCreateTime"] = createTime;
                    // The indexer alone would also add the key; both branches leave DestDataVer
                    // holding the new folder name.
                    if (!Global.allConfigs.ContainsKey("DestDataVer"))
                    {
                        Global.allConfigs.Add("DestDataVer", dirName);
                    }
                    else
                    {
                        Global.allConfigs["DestDataVer"] = dirName;
                    }

                    // Writes the updated configuration back to isolated storage so the new keys
                    // survive a restart.
                    LocalFiles.SerializeNewFile(isf, Global.allConfigs, "Configs", true, "data");
                    // Empties the back stack so no earlier page, built on the old data, can be
                    // returned to.
                    while (this.NavigationService.BackStack.Any())
                    {
                        this.NavigationService.RemoveBackEntry();
                    }
                    tbDownloadingExplanation.Text = "更新完毕,请重启程序以应用设置";


                }

            }
            else
            {
                MessageBox.Show(e.Error.Message);
                // Re-enabling the button allows a retry, because the fields still hold the listing
                // from the check.
                btnConfirmDownload.IsEnabled = true;
            }
        }

    }
}
