/*
 * Each test drives a simulated phone through scripted commands against a local UpdateServer and
 * checks three things: the printed screen text, files in the phone's store, and the DataID entry
 * in Global.allConfigs. FirstStartAsking resets the phone, runs a first start and then points
 * UpdateUrl at the server. Config and storage carry over between TestPhone.Run calls, so a later
 * Run acts as a restart of the same phone.
 */
using System.IO;
using CommonLib;
using HangzhouBus.Common.SourceCtl;
using HangzhouBus.LocalInfo;
using Xunit;

namespace HangzhouBus.Tests
{
    public class UpdateTests
    {
        /// <summary>A fresh phone's first start, then its settings point the update check at url.</summary>
        static void FirstStartAsking(string url)
        {
            TestPhone.Fresh();
            TestPhone.Run();
            LocalData.UpdateConfig("UpdateUrl", url);
        }

        [Fact]
        public void TheUpdatePageFindsDownloadsAndUnpacksTheNewerDataUsedAfterARestart()
        {
            using (var server = new UpdateServer())
            {
                FirstStartAsking(server.Url + "/newestData.txt");
                string screen = TestPhone.Run("tap TiltGridUpdate", "wait 1", "show", "tap btnConfirmDownload", "wait 1", "show", "back");
                Assert.Contains("tbStatus: 发现新数据:2013040110", screen);
                Assert.Contains("Button btnConfirmDownload: 下载", screen);
                Assert.Contains("tbDownloadingExplanation: 更新完毕,请重启程序以应用设置", screen);
                Assert.EndsWith("[app ended]" + System.Environment.NewLine, screen);
                using (var isf = TestPhone.Store())
                {
                    Assert.True(isf.FileExists("download/2013040110.zip"));
                    Assert.True(isf.FileExists("data/2013040110/Stations.txt"));
                }
                Assert.Equal("1002", Global.allConfigs["DataID"]);

                // A new Run starts the app again, so the version shown here must come from the
                // unpacked 2013040110 set.
                string restarted = TestPhone.Run("type tbxBusLine B1", "show");
                Assert.Contains("离线数据版本：2013040110", restarted);
                Assert.Contains("[0] B1路", restarted);
            }
        }

        [Fact]
        public void TheMainPageChecksOnceAStartOnlyWhenAutoUpdateIsOn()
        {
            using (var server = new UpdateServer())
            {
                FirstStartAsking(server.Url + "/newestData.txt");
                // With auto-update off, the main page makes no request, so Requests stays 0.
                Assert.DoesNotContain("imgHasNew", TestPhone.Run("wait 0.5", "show"));
                Assert.Equal(0, server.Requests);

                LocalData.UpdateConfig("IsAutoUpdate", "1");
                // Going to settings and back must not trigger a second check, which is why
                // Requests is asserted to be exactly 1.
                string screen = TestPhone.Run("wait 1", "show", "tap TiltGridSettings", "back", "wait 0.5");
                Assert.Contains("Image imgHasNew /image/new.png", screen);
                Assert.Equal(1, server.Requests);
            }
        }

        [Fact]
        public void TheSameDataIdIsUpToDateAndWithoutOneTheServersSetIsOffered()
        {
            using (var server = new UpdateServer())
            {
                FirstStartAsking(server.Url + "/newestData.txt");
                // Setting DataID to the server's 1002 makes the update page report that the data
                // is current.
                LocalData.UpdateConfig("DataID", "1002");
                Assert.Contains("tbStatus: 离线数据已经是最新!", TestPhone.Run("tap TiltGridUpdate", "wait 1", "show"));

                Global.allConfigs.Remove("DataID");
                LocalData.UpdateConfig("IsAutoUpdate", "1");
                // The main page's check and a first visit offer the set without recording its ID.
                string screen = TestPhone.Run("wait 1", "tap TiltGridUpdate", "wait 1", "back", "tap TiltGridUpdate", "wait 1", "show");
                // Only the text after the last page dump is checked, which is the one from the
                // second visit.
                Assert.Contains("tbStatus: 发现新数据:2013040110", screen.Substring(screen.LastIndexOf("page:")));
                Assert.False(Global.allConfigs.ContainsKey("DataID"));
            }
        }

        [Fact]
        public void AServerErrorIsShownAndABrokenZipIsRefusedWithItsReason()
        {
            // Nothing listens on this local address, so both the page and the main page's check
            // get a refused connection.
            FirstStartAsking("http://127.0.0.1:9/HZBusData/newestData.txt");
            string screen = TestPhone.Run("tap TiltGridUpdate", "wait 1", "show");
            Assert.Contains("[MessageBox] Connection refused", screen);
            Assert.Contains("tbStatus: 正在检查数据更新", screen);
            LocalData.UpdateConfig("IsAutoUpdate", "1");
            Assert.DoesNotContain("ppbUpdate", TestPhone.Run("wait 1", "show"));

            using (var isf = TestPhone.Store())
            {
                using (var writer = new StreamWriter(isf.CreateFile("broken.zip")))
                {
                    writer.Write("not a zip");
                }
                string message;
                // A non-zip file makes UnZipFile return false and fill message with a reason.
                Assert.False(ZipCommon.UnZipFile("broken.zip", "data/broken", isf, out message));
                Assert.False(string.IsNullOrEmpty(message));
            }

            // The server goes away between the check and the download.
            var output = new StringWriter();
            using (var server = new UpdateServer())
            {
                FirstStartAsking(server.Url + "/newestData.txt");
                // A Host is driven step by step, not through TestPhone.Run, so the server can be
                // disposed between the check and the download.
                var host = new PhoneHost.Host(output);
                host.Start();
                host.Execute("tap TiltGridUpdate");
                host.Execute("wait 1");
                server.Dispose();
                host.Execute("tap btnConfirmDownload");
                host.Execute("wait 1");
                host.Execute("show");
                host.Close();
            }
            Assert.Contains("[MessageBox] Connection refused", output.ToString());
            // The button keeps its download label after the failed attempt.
            Assert.Contains("Button btnConfirmDownload: 下载" + System.Environment.NewLine, output.ToString());
            Assert.Equal("1001", Global.allConfigs["DataID"]);
        }
    }
}
