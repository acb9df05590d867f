/*
 * Tests the startup data handling: the first start unpacks the bundled data into a versioned
 * folder, later starts reuse it and keep edited configs, and a config without DestDataVer deletes
 * the data folder and ends the app before any page opens.
 */
using HangzhouBus.LocalInfo;
using Xunit;

namespace HangzhouBus.Tests
{
    public class StartTests
    {
        [Fact]
        public void FirstStartUnpacksLaterStartsReuseAndMissingVersionDeletesData()
        {
            TestPhone.Fresh();
            Assert.Contains("tbVersion: 离线数据版本：2013030514", TestPhone.Run("show"));
            using (var isf = TestPhone.Store())
            {
                Assert.True(isf.FileExists("data/2013030514/Stations.txt"));
                Assert.False(isf.FileExists("data/2013030514.zip"));
                Assert.Equal("1001", Global.allConfigs["DataID"]);
                Assert.Equal("2013030514", LocalFiles.GetNewestFolderName(isf));
                // A key of this phone's own: an unpack anew would lose it.
                Global.allConfigs["BackWarning"] = "0";
                LocalFiles.SerializeNewFile(isf, Global.allConfigs, "Configs", true, "data");
            }

            Assert.Contains("离线数据版本：2013030514", TestPhone.Run("show"));
            Assert.Equal("0", Global.allConfigs["BackWarning"]);

            using (var isf = TestPhone.Store())
            {
                // Saving the configs without DestDataVer makes the next start treat the data as
                // having no version.
                Global.allConfigs.Remove("DestDataVer");
                LocalFiles.SerializeNewFile(isf, Global.allConfigs, "Configs", true, "data");
            }
            string gone = TestPhone.Run("show");
            Assert.Contains("[MessageBox] 无法找到版本信息,系统将退出,退出后请重新打开即可", gone);
            Assert.Contains("[app ended]", gone);
            Assert.DoesNotContain("page:", gone);
            using (var isf = TestPhone.Store())
            {
                Assert.False(isf.DirectoryExists("data"));
            }

            // Once the data folder is gone, the next start unpacks again, and BackWarning returns
            // to its bundled value of "1".
            Assert.Contains("离线数据版本：2013030514", TestPhone.Run("show"));
            Assert.Equal("1", Global.allConfigs["BackWarning"]);
        }
    }
}
