/*
 * Saves a setting through LocalData and returns LocalData's result.
 */
namespace HangzhouBus
{
    public class SettingUtil
    {
        public static bool UpdateSetting(string key, string value)
        {
            return LocalData.UpdateConfig(key, value);
        }
    }
}
