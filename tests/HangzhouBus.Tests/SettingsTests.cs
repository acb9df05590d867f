/*
 * Tests of the settings page, the config file data/Configs.txt and the exit prompt on the main
 * page. Each check reads the file anew through SavedConfigs, so it sees what was written to
 * storage rather than Global.allConfigs.
 */
using System;
using CommonLib;
using HangzhouBus.LocalInfo;
using Xunit;

namespace HangzhouBus.Tests
{
    public class SettingsTests
    {
        static SerializableDictionary<string, string> SavedConfigs()
        {
            using (var isf = TestPhone.Store())
            {
                return Localize.ReadFromFile<SerializableDictionary<string, string>>(isf, "data/Configs.txt");
            }
        }

        [Fact]
        public void TheSettingsPageSavesEachSwitchAndShowsItAfterARestart()
        {
            TestPhone.Fresh();
            // Each switch saves at once: on writes "1" and off writes "0".
            TestPhone.Run("tap TiltGridSettings", "check tsAutoUpdate", "uncheck tsExitWarning");
            Assert.Equal("1", SavedConfigs()["IsAutoUpdate"]);
            Assert.Equal("0", SavedConfigs()["BackWarning"]);
            // The auto check of the next start asks a closed port on this machine.
            LocalData.UpdateConfig("UpdateUrl", "http://127.0.0.1:9/newestData.txt");
            // A new run reads the saved values back, so the switches show the states chosen above.
            string screen = TestPhone.Run("tap TiltGridSettings", "show");
            Assert.Contains("ToggleSwitch ts: 退出提示 off 关闭", screen);
            Assert.Contains("ToggleSwitch ts: 自动检查更新 on 打开", screen);
        }

        [Fact]
        public void AMissingKeyLeavesTheSwitchAsTheViewHasItAndAnyValueButOneIsOff()
        {
            TestPhone.Fresh();
            // An empty script only starts the app, which loads Global.allConfigs.
            TestPhone.Run();
            Global.allConfigs.Remove("BackWarning");
            // UpdateConfig saves the whole in-memory dictionary, so the key removed above also
            // disappears from the file.
            LocalData.UpdateConfig("IsAutoUpdate", "yes");
            string screen = TestPhone.Run("tap TiltGridSettings", "show");
            Assert.Contains("ToggleSwitch ts: 退出提示 off 关闭", screen);
            // A missing key leaves the switch as the view declares it, and any value other than
            // "1", such as "yes", shows as off.
            Assert.Contains("ToggleSwitch ts: 自动检查更新 off 关闭", screen);
            Assert.False(SavedConfigs().ContainsKey("BackWarning"));
        }

        [Fact]
        public void UpdateConfigAddsOrOverwritesAKeyInDataConfigs()
        {
            TestPhone.Fresh();
            TestPhone.Run();
            Assert.True(LocalData.UpdateConfig("Added", "a"));
            LocalData.UpdateConfig("BackWarning", "0");
            var saved = SavedConfigs();
            Assert.Equal("a", saved["Added"]);
            Assert.Equal("0", saved["BackWarning"]);
            // Keys that were not updated, such as DestDataVer, are kept in the file.
            Assert.Equal("2013030514", saved["DestDataVer"]);
        }

        [Fact]
        public void BackOnTheMainPageAsksFirstWhenTheWarningIsOn()
        {
            TestPhone.Fresh();
            // The "answer" command is given before the "back" it answers; Cancel keeps the main
            // page, and OK ends the app.
            string screen = TestPhone.Run("answer cancel", "back", "show", "answer ok", "back");
            Assert.Contains("[MessageBox] 提示: 确定退出? -> Cancel" + Environment.NewLine + "page: /MainPage.xaml", screen);
            Assert.EndsWith("[MessageBox] 提示: 确定退出? -> OK" + Environment.NewLine + "[app ended]" + Environment.NewLine, screen);

            LocalData.UpdateConfig("BackWarning", "0");
            // With the warning off, back ends the app without a message box.
            Assert.Equal("[app ended]" + Environment.NewLine, TestPhone.Run("back"));
        }

        [Fact]
        public void FeedbackWritesAnEmailAndReviewOpensTheStore()
        {
            TestPhone.Fresh();
            string screen = TestPhone.Run("tap TiltGridFeedBack", "tap TiltGridReview");
            Assert.Contains("[EmailComposeTask] To: feedback@app.example | Subject: 反馈于:" + DateTime.Now.ToLongDateString(), screen);
            Assert.Contains("[MarketplaceReviewTask]", screen);
        }
    }
}
