/*
 * Seeds and refreshes the app's offline bus data in isolated storage by copying files embedded as
 * application resources, and reads and writes the data and search history kept there. Init copies
 * HZBus.db and version.txt to the store root and recopies both when the first line of the embedded
 * version.txt differs from the device copy. InitNew extracts a zipped data set into its own folder
 * under "data" and records its identity in data/Configs.txt, held in Global.allConfigs. The
 * readers then resolve the data folder from the "DestDataVer" config key or from the last sorted
 * folder name under "data". History lists are rewritten whole as tab-separated files under
 * "history".
 */
using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.IO;
using System.Windows;
using System.Windows.Resources;
using HangzhouBus.Common.SourceCtl;
using CommonLib;

namespace HangzhouBus.LocalInfo
{
    public class LocalFiles
    {
        /// <summary>
        /// Runs in one of three cases: an empty store root, a store without version.txt, or a store
        /// whose version.txt first line differs from the resource's. Each case copies both files;
        /// otherwise nothing changes.
        /// </summary>
        static public void Init(IsolatedStorageFile isf)
        {
            // Only files at the store root are listed, so no root files at all is read as a first
            // run.
            string[] fileNames = isf.GetFileNames("*.*");
            if (fileNames.Length == 0)
            {
                StreamResourceInfo sri = Application.GetResourceStream(new Uri("/HangzhouBus;component/IsfDtata/HZBus.db", UriKind.Relative));
                using (Stream source = sri.Stream)
                using (FileStream fs = IsolatedStorageFile.GetUserStoreForApplication().OpenFile("HZBus.db", System.IO.FileMode.Create))
                {
                    // The whole resource is buffered in one array sized by the stream's Length;
                    // ReadExactly throws if the stream ends before that many bytes arrive.
                    byte[] datas = new byte[source.Length];
                    source.ReadExactly(datas, 0, datas.Length);
                    fs.Write(datas, 0, datas.Length);
                }
                // Reuses the same variable for the second resource; the database is copied before
                // its version marker.
                sri = Application.GetResourceStream(new Uri("/HangzhouBus;component/IsfDtata/version.txt", UriKind.Relative));
                using (Stream source = sri.Stream)
                using (FileStream fs = IsolatedStorageFile.GetUserStoreForApplication().OpenFile("version.txt", FileMode.Create))
                {
                    byte[] datas = new byte[source.Length];
                    source.ReadExactly(datas, 0, datas.Length);
                    fs.Write(datas, 0, datas.Length);
                }

            }
            else//当设备上已有数据时，判断数据库版本
            {
                bool isVersionFileExist = false;

                // Exact, case-sensitive name match; the loop stops at the first hit.
                foreach (string fileName in fileNames)
                {
                    if (fileName == "version.txt")
                    {
                        isVersionFileExist = true;
                        break;
                    }

                }

                // Data without a version marker cannot be compared, so both files are replaced as
                // on a first run.
                if (!isVersionFileExist)
                {
                    StreamResourceInfo sri = Application.GetResourceStream(new Uri("/HangzhouBus;component/IsfDtata/HZBus.db", UriKind.Relative));
                    using (Stream source = sri.Stream)
                    using (FileStream fs = IsolatedStorageFile.GetUserStoreForApplication().OpenFile("HZBus.db", System.IO.FileMode.Create))
                    {
                        byte[] datas = new byte[source.Length];
                        source.ReadExactly(datas, 0, datas.Length);
                        fs.Write(datas, 0, datas.Length);
                    }
                    sri = Application.GetResourceStream(new Uri("/HangzhouBus;component/IsfDtata/version.txt", UriKind.Relative));
                    using (Stream source = sri.Stream)
                    using (FileStream fs = IsolatedStorageFile.GetUserStoreForApplication().OpenFile("version.txt", FileMode.Create))
                    {
                        byte[] datas = new byte[source.Length];
                        source.ReadExactly(datas, 0, datas.Length);
                        fs.Write(datas, 0, datas.Length);
                    }
                }
                else
                {
                    //version.txt文件头版本更新，用最新到版本替换与机器上那个版本
                    string versionFileInResource = "";
                    string versionNameInDevice = "";
                    {
                        StreamResourceInfo sri = Application.GetResourceStream(new Uri("/HangzhouBus;component/IsfDtata/version.txt", UriKind.Relative));
                        using (Stream source = sri.Stream)
                        using (StreamReader reader = new StreamReader(source))
                        {
                            // Only the first line is compared; anything after it in either copy is
                            // ignored.
                            versionFileInResource = reader.ReadLine();
                        }
                    }
                    // OpenOrCreate avoids a throw if the file vanished since the listing; an empty
                    // file yields a null first line, which never equals a read resource line, so a
                    // recopy follows.
                    using (IsolatedStorageFileStream isfs = IsolatedStorageFile.GetUserStoreForApplication().OpenFile("version.txt", FileMode.OpenOrCreate))
                    using (StreamReader reader = new StreamReader(isfs))
                    {
                        versionNameInDevice = reader.ReadLine();

                    }

                    // Any difference triggers the overwrite, not only a higher version, so an
                    // older resource also replaces newer device data.
                    if (versionFileInResource != versionNameInDevice)
                    {
                        // In this branch the version file is rewritten before the database, the
                        // reverse of the other two branches.
                        StreamResourceInfo sri = Application.GetResourceStream(new Uri("/HangzhouBus;component/IsfDtata/version.txt", UriKind.Relative));
                        using (Stream source = sri.Stream)
                        using (FileStream fs = IsolatedStorageFile.GetUserStoreForApplication().OpenFile("version.txt", FileMode.Create))
                        {
                            byte[] datas = new byte[source.Length];
                            source.ReadExactly(datas, 0, datas.Length);
                            fs.Write(datas, 0, datas.Length);
                        }

                        sri = Application.GetResourceStream(new Uri("/HangzhouBus;component/IsfDtata/HZBus.db", UriKind.Relative));
                        using (Stream source = sri.Stream)
                        using (FileStream fs = IsolatedStorageFile.GetUserStoreForApplication().OpenFile("HZBus.db", System.IO.FileMode.Create))
                        {
                            byte[] datas = new byte[source.Length];
                            source.ReadExactly(datas, 0, datas.Length);
                            fs.Write(datas, 0, datas.Length);
                        }

                    }
                }


            }
        }

        #region v2.4

        /// <summary>
        /// 初始化。从资源路径提取，并赋值给allConfigs
        /// </summary>
        public static void InitNew(IsolatedStorageFile isf)
        {
            //在数据目录中寻找最新版本，如果不存在则重新生成
            DataFolderCheck(isf);

            // Filled from the resource newestData.txt by GetResourceName together with the
            // returned folder name.
            string dataId;
            string createTime;
            string dataResourceName = GetResourceName(isf, out dataId, out createTime);
            // Matches any subfolder of "data"; InitNew extracts only while no such subfolder
            // exists, so once one is present it does nothing further.
            string todayPath = Path.Combine("data", "*");

            string[] currentRootPath = isf.GetDirectoryNames(todayPath);
            // A plain empty "data" folder, created by DataFolderCheck above, still counts as
            // having no data.
            if (currentRootPath.Length == 0)//没有最新数据
            {
                //建目录
                string destPath = Path.Combine("data", dataResourceName);
                string destZipPath = Path.Combine("data", dataResourceName + ".zip");
                // The nested path never matches HaveDataFolder's top-level listing, so
                // CreateDirectory is always called here.
                DataFolderCheck(isf, destPath);

                // Both files land directly in "data": the config file as data/Configs.txt and the
                // archive as data/<name>.zip, the path destZipPath already points to.
                WriteResourceFileToIsolatedStorage("data", "Configs.txt");
                WriteResourceFileToIsolatedStorage("data", dataResourceName + ".zip");

                string errorMessage;
                // The unzip result and errorMessage are not checked; the steps below run
                // regardless.
                ZipCommon.UnZipFile(destZipPath, destPath, isf, out errorMessage);

                // fullDir true with "data" skips the newest-folder lookup, so data/Configs.txt
                // itself is read.
                Global.allConfigs = DeserializeSpecificFile<SerializableDictionary<string, string>>(isf, "Configs", "data", true);
                //添加Key：DataCreateTime、DataID、DestDataVer
                InitConfigs("DataCreateTime", createTime);
                // Stored so the readers below can open data/<DestDataVer> directly instead of
                // sorting folder names.
                InitConfigs("DataID", dataId);
                InitConfigs("DestDataVer", dataResourceName);
                //存入配置
                SerializeNewFile(isf, Global.allConfigs, "Configs", true, "data");

                //移除文件
                isf.DeleteFile(destZipPath);
            }
        }

        /// <summary>
        /// Adds the key or overwrites its value, so rerunning with new values never throws on a
        /// duplicate key.
        /// </summary>
        static void InitConfigs(string key, string value)
        {
            if (!Global.allConfigs.ContainsKey(key))
            {
                Global.allConfigs.Add(key, value);
            }
            else
                Global.allConfigs[key] = value;
        }

        /// <summary>
        /// 将资源下data目录中的文件复制到IsolatedStorage里面
        /// </summary>
        static void WriteResourceFileToIsolatedStorage(string dir, string fileName)
        {
            // Resources are looked up flat under IsfDtata by fileName alone, while the destination
            // is dir/fileName; FileMode.Create truncates any existing copy.
            StreamResourceInfo sri = Application.GetResourceStream(new Uri("/HangzhouBus;component/IsfDtata/" + fileName, UriKind.Relative));
            using (Stream source = sri.Stream)
            using (FileStream fs = IsolatedStorageFile.GetUserStoreForApplication().OpenFile(Path.Combine(dir, fileName), System.IO.FileMode.Create))
            {
                byte[] datas = new byte[source.Length];
                source.ReadExactly(datas, 0, datas.Length);
                fs.Write(datas, 0, datas.Length);
            }
        }

        /// <summary>
        /// Expects newestData.txt lines of the form key&lt;TAB&gt;value with keys fileID,
        /// createTime and fileName; the isf argument is not read.
        /// </summary>
        static string GetResourceName(IsolatedStorageFile isf, out string fileID, out string createTime)
        {
            Dictionary<string, string> dataInfo = new Dictionary<string, string>();
            StreamResourceInfo sri = Application.GetResourceStream(new Uri("/HangzhouBus;component/IsfDtata/newestData.txt", UriKind.Relative));
            using (Stream source = sri.Stream)
            using (StreamReader reader = new StreamReader(source))
            {
                while (!reader.EndOfStream)
                {
                    string line = reader.ReadLine();
                    // A line without a tab leaves pair with one element and pair[1] throws; a
                    // repeated key makes Add throw.
                    string[] pair = line.Split('\t');
                    dataInfo.Add(pair[0], pair[1]);
                }
            }

            fileID = dataInfo["fileID"];
            createTime = dataInfo["createTime"];

            // Returns the text before the first dot, e.g. "abc.zip" gives "abc", which names both
            // the archive and its extraction folder.
            string[] fileNameParts = dataInfo["fileName"].Split('.');
            return fileNameParts[0];
        }

        /// <summary>
        /// Compares exact names against top-level directories only, so a nested path such as
        /// data\abc returns false even when it exists.
        /// </summary>
        static bool HaveDataFolder(IsolatedStorageFile isf, string specificDir = "data")
        {
            if (isf == null)
                throw new Exception("未初始化独立存储");

            string[] dirs = isf.GetDirectoryNames();
            foreach (string di in dirs)
            {
                if (di == specificDir)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// 是否有数据目录，没有就自动创建
        /// </summary>
        static void DataFolderCheck(IsolatedStorageFile isf, string specificDir = "data")
        {
            // Creates the folder only when HaveDataFolder reports it missing; a null isf throws
            // from there first.
            bool isHaveThisFolder = HaveDataFolder(isf, specificDir);

            if (!isHaveThisFolder)
                isf.CreateDirectory(specificDir);

        }

        /// <summary>
        /// Folder names carry year, month, day and hour digits, so all writes within the same hour
        /// share one folder and names of equal length sort chronologically.
        /// </summary>
        static string TodayFolderCheck(IsolatedStorageFile isf)
        {
            DataFolderCheck(isf);
            string todayPath = Path.Combine("data", DateTime.Now.ToString("yyyyMMddHH"));

            if (!isf.DirectoryExists(todayPath))//当前日期目录是否存在
                isf.CreateDirectory(todayPath);
            return todayPath;
        }

        /// <summary>
        /// 获取最新的常用数据路径
        /// </summary>
        /// <returns>格式 Date/Hour</returns>
        public static string GetNewestFolderName(IsolatedStorageFile isf)
        {
            // Returns only the folder name, without the "data" prefix, so callers must combine it
            // with "data" themselves.
            DataFolderCheck(isf);
            string[] dirs = isf.GetDirectoryNames(Path.Combine("data", "*"));

            if (dirs.Length == 0)
            {
                throw new Exception("离线数据丢失,请重新下载本应用");
            }

            List<string> sorted = new List<string>(dirs);
            // Default string ordering; with equal-length digit names the last entry is the latest
            // hour or data set.
            sorted.Sort();

            return sorted[sorted.Count - 1];
        }


        /// <summary>
        /// Creates or truncates data/userSettings.txt and closes it empty, since the writer body
        /// writes nothing.
        /// </summary>
        static void UpdateUserSettingFile(IsolatedStorageFile isf)
        {
            DataFolderCheck(isf);
            string path = Path.Combine("data", "userSettings.txt");
            IsolatedStorageFileStream isfs = isf.CreateFile(path);
            using (StreamWriter stw = new StreamWriter(isfs))
            {

            }
        }

        /// <param name="isUpdate">true:说明是更新操作</param>
        public static void SerializeNewFile(IsolatedStorageFile isf, object obj, string dataType, bool isUpdate = false, string rootPath = null)
        {
            // Folder priority: an explicit rootPath, then for updates the last sorted subfolder of
            // "data", otherwise the current hour folder, created if needed.
            string folderPath;
            if (!string.IsNullOrEmpty(rootPath))
                folderPath = rootPath;
            else if (isUpdate)
            {
                string todayPath = Path.Combine("data", "*");
                List<string> dirs = new List<string>(isf.GetDirectoryNames(todayPath));
                dirs.Sort();
                // With no subfolders under "data" the list is empty and index -1 throws.
                folderPath = Path.Combine("data", dirs[dirs.Count - 1]);
            }
            else
                folderPath = TodayFolderCheck(isf);

            // The file is always named after dataType, e.g. "Configs" with rootPath "data" gives
            // data/Configs.txt.
            string filePath = Path.Combine(folderPath, dataType + ".txt");
            Localize.WriteToFile(filePath, obj, isf);
        }



        /// <summary>
        /// 指定dataType，将dataType下的源数据序列化成对象。默认使用最新目录的数据
        /// </summary>
        /// <param name="specificData">源数据路径。只填写Date/Hour</param>
        public static T DeserializeSpecificFile<T>(IsolatedStorageFile isf, string dataType, string specificData = null, bool fullDir = false)
        {
            //如果指定了常用数据路径，则优先使用
            if (!fullDir && string.IsNullOrEmpty(specificData))//指定数据路径为空时
            {
                //获取最新数据路径
                string todayPath = Path.Combine("data", "*");
                // Used only when fullDir is false and no folder was given; specificData is
                // otherwise used as given, as a path relative to the store root.
                List<string> dirs = new List<string>(isf.GetDirectoryNames(todayPath));
                dirs.Sort();
                // Same newest-folder rule as SerializeNewFile; an empty "data" folder makes this
                // index throw.
                specificData = Path.Combine("data", dirs[dirs.Count - 1]);
            }

            // A wrong folder throws here, before any read, rather than inside
            // Localize.ReadFromFile.
            if (!isf.DirectoryExists(specificData))
                throw new Exception("提供的源数据路径错误");

            string datasPath = Path.Combine(specificData, dataType + ".txt");

            return Localize.ReadFromFile<T>(isf, datasPath);

        }


        /// <summary>
        /// Without a path, the folder comes from Global.allConfigs["DestDataVer"] when set, else
        /// from the last sorted "data" subfolder; Global.allConfigs must already be assigned, as
        /// InitNew does.
        /// </summary>
        public static List<LocalLineStation> GetStationsFromFile(IsolatedStorageFile isf, string path = null)
        {
            if (string.IsNullOrEmpty(path))
            {
                string todayPath;

                if (!Global.allConfigs.ContainsKey("DestDataVer"))
                {
                    string source = Path.Combine("data", "*");
                    List<string> dirs = new List<string>(isf.GetDirectoryNames(source));
                    dirs.Sort();
                    todayPath = Path.Combine("data", dirs[dirs.Count - 1]);
                }
                else
                    todayPath = Path.Combine("data", Global.allConfigs["DestDataVer"]);

                // The file name is fixed; a caller-supplied path replaces the whole lookup, file
                // name included.
                path = Path.Combine(todayPath, "Stations.txt");
            }

            if (!isf.FileExists(path))
                throw new Exception("找不到Stations所在的文件");

            List<LocalLineStation> lst = new List<LocalLineStation>();
            IsolatedStorageFileStream isfs = isf.OpenFile(path, FileMode.Open);
            using (StreamReader reader = new StreamReader(isfs))
            {
                while (!reader.EndOfStream)
                {
                    string line = reader.ReadLine();
                    string[] fields = line.Split('\t');

                    // Each line needs at least four tab-separated fields: int, text, int, and a
                    // text whose first character is taken, e.g. "12\tName\t3\tA" yields (12,
                    // "Name", 3, 'A'); an empty fourth field throws.
                    LocalLineStation station = new LocalLineStation(int.Parse(fields[0]), fields[1], int.Parse(fields[2]), fields[3][0]);
                    lst.Add(station);
                }
            }
            return lst;

        }


        /// <summary>
        /// Resolves the default folder exactly as GetStationsFromFile does, but reads Lines.txt.
        /// </summary>
        public static List<LocalBusLine> GetLinesFromFile(IsolatedStorageFile isf, string path = null)
        {
            if (string.IsNullOrEmpty(path))
            {
                string todayPath;

                if (!Global.allConfigs.ContainsKey("DestDataVer"))
                {
                    string source = Path.Combine("data", "*");
                    List<string> dirs = new List<string>(isf.GetDirectoryNames(source));
                    dirs.Sort();
                    todayPath = Path.Combine("data", dirs[dirs.Count - 1]);
                }
                else
                    todayPath = Path.Combine("data", Global.allConfigs["DestDataVer"]);

                path = Path.Combine(todayPath, "Lines.txt");
            }

            if (!isf.FileExists(path))
                throw new Exception("找不到Lines所在的文件");

            List<LocalBusLine> lst = new List<LocalBusLine>();
            IsolatedStorageFileStream isfs = isf.OpenFile(path, FileMode.Open);
            using (StreamReader reader = new StreamReader(isfs))
            {
                while (!reader.EndOfStream)
                {
                    string line = reader.ReadLine();
                    // Fields are separated by the three-character string "|||" rather than tabs,
                    // and at least eleven fields are required or indexing throws.
                    string[] fields = line.Split(new string[] { "|||" }, StringSplitOptions.None);

                    // Fields 0, 6 and 7 are parsed as numbers, the two decimals under the current
                    // culture; all other fields pass through as text.
                    LocalBusLine busline = new LocalBusLine(int.Parse(fields[0]),
                        fields[1],
                        fields[2], fields[3],
                        fields[4], fields[5],
                        decimal.Parse(fields[6]), decimal.Parse(fields[7]),
                        fields[8], fields[9],
                        fields[10]);


                    lst.Add(busline);
                }
            }
            return lst;

        }

        #endregion


        #region History read/write

        /// <summary>
        /// Replaces the whole history file for T with historylst, one line per entry, so callers
        /// pass the full list each time.
        /// </summary>
        public static void WriteHistoryToFile<T>(IsolatedStorageFile isf, List<T> historylst)
        {
            DataFolderCheck(isf, "history");
            string pathToWrite;
            // Matches T by its full runtime name, with '+' marking types nested in
            // HistoryEntities; any other T throws before the file is touched.
            switch (typeof(T).ToString())
            {
                case "HangzhouBus.LocalInfo.HistoryEntities+LineHistory":
                    pathToWrite = Path.Combine("history", "line.txt");
                    break;
                case "HangzhouBus.LocalInfo.HistoryEntities+StationHistory":
                    pathToWrite = Path.Combine("history", "station.txt");
                    break;
                case "HangzhouBus.LocalInfo.HistoryEntities+RideHistory":
                    pathToWrite = Path.Combine("history", "ride.txt");
                    break;
                default:
                    throw new Exception("无法找到历史查询类型:" + typeof(T).ToString());
            }


            // FileMode.Create truncates, so an empty list leaves a file holding only the final
            // blank line.
            IsolatedStorageFileStream isfs = isf.OpenFile(pathToWrite, FileMode.Create);
            using (StreamWriter sw = new StreamWriter(isfs))
            {
                foreach (T his in historylst)
                {
                    switch (typeof(T).ToString())
                    {
                        case "HangzhouBus.LocalInfo.HistoryEntities+LineHistory":

                            // Times are written with ToString under the current culture and read
                            // back by Convert.ToDateTime, so both sides rely on the same culture.
                            sw.WriteLine(string.Format("{0}\t{1}\t{2}", (his as HistoryEntities.LineHistory).BusName
                                , (his as HistoryEntities.LineHistory).LastSearchTime.ToString()
                                , (his as HistoryEntities.LineHistory).SearchCount));
                            break;
                        case "HangzhouBus.LocalInfo.HistoryEntities+StationHistory":
                            sw.WriteLine(string.Format("{0}\t{1}\t{2}", (his as HistoryEntities.StationHistory).StationName
                                , (his as HistoryEntities.StationHistory).LastSearchTime.ToString()
                                , (his as HistoryEntities.StationHistory).SearchCount));
                            break;
                        case "HangzhouBus.LocalInfo.HistoryEntities+RideHistory":
                            sw.WriteLine(string.Format("{0}\t{1}\t{2}\t{3}"
                                , (his as HistoryEntities.RideHistory).StationStartName
                                , (his as HistoryEntities.RideHistory).StationEndName
                                , (his as HistoryEntities.RideHistory).LastSearchTime.ToString()
                                , (his as HistoryEntities.RideHistory).SearchCount));
                            break;
                        default:
                            throw new Exception("无法找到历史查询类型" + typeof(T).ToString());
                    }
                }
                // The trailing empty line is skipped by the blank-line check in
                // ReadSpecifiedHistoryFromFile.
                sw.WriteLine();
            }
        }


        /// <summary>
        /// 读取历史记录
        /// </summary>
        public static List<T> ReadSpecifiedHistoryFromFile<T>(IsolatedStorageFile isf) where T : History
        {
            // Reads back the format written by WriteHistoryToFile; the type switch must stay in
            // step with that method's.
            List<T> hislst = new List<T>();

            DataFolderCheck(isf, "history");
            string path;
            switch (typeof(T).ToString())
            {
                case "HangzhouBus.LocalInfo.HistoryEntities+LineHistory":
                    path = Path.Combine("history", "line.txt");
                    break;
                case "HangzhouBus.LocalInfo.HistoryEntities+StationHistory":
                    path = Path.Combine("history", "station.txt");
                    break;
                case "HangzhouBus.LocalInfo.HistoryEntities+RideHistory":
                    path = Path.Combine("history", "ride.txt");
                    break;
                default:
                    throw new Exception("无法找到历史查询类型" + typeof(T).ToString());
            }



            // A missing file is not an error: callers get an empty list, e.g. before any search
            // has been saved.
            if (!isf.FileExists(path))
                return hislst;

            IsolatedStorageFileStream isfs = isf.OpenFile(path, FileMode.Open);
            using (isfs)
            using (StreamReader reader = new StreamReader(isfs))
            {

                while (!reader.EndOfStream)
                {
                    string line = reader.ReadLine();
                    // Whitespace-only lines, including the trailing one written by
                    // WriteHistoryToFile, are skipped before splitting.
                    if (line.Trim() == "")
                    continue;
                    string[] fields = line.Split('\t');
                    T history = default(T);

                    switch (typeof(T).ToString())
                    {
                        case "HangzhouBus.LocalInfo.HistoryEntities+LineHistory":
                            HistoryEntities.LineHistory lh = new HistoryEntities.LineHistory();
                            lh.BusName = fields[0];
                            lh.LastSearchTime = Convert.ToDateTime(fields[1]);
                            // Lines with only a name and a time are accepted with a count of 0,
                            // e.g. "Line5\t<time>" gives SearchCount 0.
                            if (fields.Length < 3)
                                lh.SearchCount = 0;
                            else
                                lh.SearchCount = int.Parse(fields[2]);
                            history = lh as T; break;

                        case "HangzhouBus.LocalInfo.HistoryEntities+StationHistory":
                            HistoryEntities.StationHistory sh = new HistoryEntities.StationHistory();
                            sh.StationName = fields[0];
                            sh.LastSearchTime = Convert.ToDateTime(fields[1]);
                            if (fields.Length < 3)
                                sh.SearchCount = 0;
                            else
                                sh.SearchCount = int.Parse(fields[2]);
                            history = sh as T; break;
                        case "HangzhouBus.LocalInfo.HistoryEntities+RideHistory":
                            HistoryEntities.RideHistory rh = new HistoryEntities.RideHistory();
                            rh.StationStartName = fields[0];
                            rh.StationEndName = fields[1];
                            rh.LastSearchTime = Convert.ToDateTime(fields[2]);
                            // Ride lines have one more leading field, so the count is optional
                            // from the fourth field on.
                            if (fields.Length < 4)
                                rh.SearchCount = 0;
                            else
                                rh.SearchCount = int.Parse(fields[3]);
                            history = rh as T; break;
                        default:
                            throw new Exception("无法找到历史查询类型" + typeof(T).ToString());
                    }

                    // The parsed entry is appended in file order, so the list keeps the order in
                    // which it was written.
                    hislst.Add(history);
                }

            }
            return hislst;
        }
        #endregion
    }
}
