/*
 * Stores the backup service's settings and job records in one password-protected LiteDB file
 * through static methods, grouped by record type: SQL connection settings, the backup schedule,
 * the databases to include or to leave out, the task run flag, backup log entries, server-side
 * backup records, the next run time, CusInfo, cloud storage endpoints and debug tasks. Each method
 * opens its own database through GetDb, works on one collection and disposes the database on
 * return, so no state is held between calls. The schedule, the run flag and CusInfo each live in a
 * single-record collection that is created with defaults on the first read when empty. Most
 * methods turn a failure into false, null or an empty list, but a few rethrow, so callers must
 * handle both styles.
 */
using LiteDB;
using BRIVEVEL.Utility.WinForm.Library;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
namespace TALLENEX.Logic
{
    /// <summary>
    /// liteDB 数据库
    /// </summary>
    public class LiteDbHelper
    {
        #region liteDb
        /// <summary>
        /// 获取Db对象
        /// </summary>
        /// <returns></returns>
        static LiteDatabase GetDb()
        {
            // The data file path is the application base directory joined directly with the file
            // name, so it depends on BaseDirectory ending in a path separator. Every read and
            // write in this class goes through this one file and password.
            var connectionString = new ConnectionString
            {
                Filename = AppDomain.CurrentDomain.BaseDirectory + "TALLENEX.Extensi.dll",
                Password = "YOUR_DB_PASSWORD",
                Connection = ConnectionType.Shared,
            };
            // Each call opens its own LiteDatabase instance. Every helper below gets a fresh
            // instance per operation and disposes it when done; the shared connection lets the
            // service and the client use the file at the same time.
            return new LiteDatabase(connectionString);
        }

        #region SqlConnConfig
        /// <summary>
        /// 获取配置
        /// </summary>
        /// <param name="example_name">链接字符串名称</param>
        /// <returns></returns>
        public static SqlConnConfig GetSqlConnConfig(string example_name = "")
        {
            // GetDb runs before the try, so a failure to open the file escapes as an exception
            // here and in every method that opens the database outside its try. Only the
            // bucket-and-host endpoint lookup and delete and the two debug-task methods open
            // inside the try, so only they turn open failures into their fallback value.
            using var liteDb = GetDb();
            try
            {
                var db = liteDb.GetCollection<SqlConnConfig>();
                // LiteDB stores an empty name as null, so "" finds the connection saved without one
                string name = example_name == "" ? null : example_name;
                // FindOne returns the first record with that ExampleName, or null when none
                // matches; errors from the query reach the caller instead of becoming null.
                return db.FindOne(c => c.ExampleName == name);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// 获取配置
        /// </summary>
        /// <param name="state">状态筛选</param>
        /// <returns></returns>
        public static List<SqlConnConfig> GetSqlConnConfigList(bool? state = null)
        {
            using var liteDb = GetDb();
            try
            {
                var db = liteDb.GetCollection<SqlConnConfig>();
                // With a filter, only records whose State equals the given value come back; null
                // skips the filter and returns every record. Any error yields an empty list, so an
                // empty result may mean either no records or a failed read.
                if (state != null)
                {
                    return db.Find(c => c.State == state).ToList();
                }
                else
                {
                    return db.FindAll().ToList();
                }
            }
            catch (Exception)
            {
                return new List<SqlConnConfig>();
            }
        }
        /// <summary>
        /// 保存连接字符串
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        public static bool SaveSqlConnConfig(SqlConnConfig config)
        {
            using var liteDb = GetDb();
            try
            {
                var db = liteDb.GetCollection<SqlConnConfig>();
                // Insert happens only when the collection is empty, and it assigns a new id.
                // Otherwise the record is updated by its document id, or inserted when no record
                // has it (a new connection saved beside the listed instances).
                if (db.Count() == 0)
                {
                    // The new id is written into the caller's object, so after the call config.id
                    // holds the stored document id.
                    config.id = Guid.NewGuid();
                    db.Insert(config);
                }
                else
                {
                    db.Upsert(config);
                }
                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public static bool SaveSqlConnConfig(List<SqlConnConfig> configs)
        {
            using var liteDb = GetDb();
            try
            {
                var db = liteDb.GetCollection<SqlConnConfig>();
                // Existence is judged by ExampleName only, so an item whose name is already stored
                // is not inserted a second time. An exception makes the method return false, and
                // items inserted before the failing one are not removed here.
                foreach (var item in configs)
                {
                    if (db.Count(c => c.ExampleName == item.ExampleName) == 0)
                    {
                        db.Insert(item);
                    }
                    else
                    {
                        db.Update(configs);
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// 删除指定连接
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public static bool DeleteSqlConnConfig(List<Guid> ids)
        {
            using var liteDb = GetDb();
            try
            {
                var db = liteDb.GetCollection<SqlConnConfig>();
                // Records whose id is in the list are removed. Ids with no record are ignored, an
                // empty list deletes nothing, and true is returned in each of these cases.
                db.DeleteMany(c => ids.Contains(c.id));
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion

        #region BackUpConfig 数据库备份后台配置
        /// <summary>
        /// 获取配置信息
        /// </summary>
        /// <returns></returns>
        public static BackUpConfig GetBackUpConfig()
        {
            using var liteDb = GetDb();
            try
            {
                var db = liteDb.GetCollection<BackUpConfig>();
                // The schedule is a single-record collection. On an empty collection a default
                // record is built, stored and returned; otherwise the first stored record is
                // returned.
                if (db.Count() == 0)
                {
                    //如果配置文件，丢失或未配置
                    var backConfig = new BackUpConfig();
                    backConfig.id = Guid.NewGuid();
                    // Defaults: a daily run at 12:00, a weekly run flagged on R_Week_Day5 at hour
                    // 12, and a monthly run on day 28 at hour 12.
                    backConfig.R_Day = true;
                    backConfig.R_Day_Hour = 12;
                    backConfig.R_Day_Minute = 0;
                    backConfig.R_Week_Day5 = true;
                    backConfig.R_Week_Hour = 12;
                    backConfig.R_Month_Day = 28;
                    backConfig.R_Month_Hour = 12;
                    backConfig.R_Interval_Hour = 24;//每隔24h执行
                    backConfig.ClearDay = 1;
                    backConfig.ClearCatetory = 1;
                    backConfig.IsAutoRunBackUpTask = true;
                    // CreateBackUpPath chooses the drive and also creates the folder on disk, so
                    // the first read of the config changes the file system.
                    backConfig.BackUpPath = CreateBackUpPath();
                    // This bucket and host match the last default entry that GetEndPoint() seeds,
                    // the one that uses the public host.
                    backConfig.BucketName = "zybback";
                    backConfig.EndPointHost = "oss-cn-hangzhou.aliyuncs.com";
                    db.Insert(backConfig);
                    return backConfig;
                }
                else
                {
                    return db.FindAll().FirstOrDefault();
                }
            }
            catch (Exception)
            {
                // Any failure, including one raised inside CreateBackUpPath while the folder is
                // created, returns null instead of a config.
                return null;
            }
        }

        public static bool SaveBackUpConfig(BackUpConfig config)
        {
            using var liteDb = GetDb();
            try
            {
                var db = liteDb.GetCollection<BackUpConfig>();
                // When no config exists, it is inserted with whatever id the caller set, because
                // no id is assigned here. Otherwise Update writes by id, so the config passed in
                // needs the stored record's id, as a config read through GetBackUpConfig has.
                if (db.Count() == 0)
                {
                    db.Insert(config);
                }
                else
                {
                    db.Update(config);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// 获取备份数据库储存位置
        /// 只取固定盘，排除移动盘后看剩余存储空间最多的那个盘的路径
        /// </summary>
        /// <returns></returns>
        public static string CreateBackUpPath()
        {
            // Names from GetMoveDiskList are compared with DriveInfo.Name, which is a drive root
            // with a trailing backslash such as D:\, so both must use that format for a drive to
            // be excluded.
            var removabledrives = WinServiceApiHelper.GetMoveDiskList();
            var drives = System.IO.DriveInfo.GetDrives().Where(c => c.DriveType == System.IO.DriveType.Fixed);
            long maxFreeSpace = 0;
            string drive = "";
            foreach (var item in drives)
            {
                if (!removabledrives.Contains(item.Name))
                {
                    // Reading free space can throw for a drive that is not ready. Such a drive is
                    // skipped, and the search goes on.
                    try
                    {
                        long space = item.AvailableFreeSpace;
                        // The strict comparison keeps the first drive found among drives with
                        // equal free space. Because maxFreeSpace starts at 0, a drive with zero
                        // free space is never picked.
                        if (space > maxFreeSpace)
                        {
                            maxFreeSpace = space;
                            drive = item.Name;
                        }
                    }
                    catch
                    { }
                }
            }
            // If no fixed drive qualifies, drive stays empty. The folder then resolves relative to
            // the current directory, as "TALLENEXBackUp\\". Example: C:\ with 20 GB free and D:\
            // with 150 GB free gives "D:\\TALLENEXBackUp\\".
            if (!Directory.Exists(drive + "TALLENEXBackUp\\"))
            {
                Directory.CreateDirectory(drive + "TALLENEXBackUp\\");
            }
            return drive + "TALLENEXBackUp\\";
        }
        #endregion
        #region DbInfo 数据库
        /// <summary>
        /// 获取所有数据库
        /// </summary>
        /// <returns></returns>
        public static List<DbInfo> GetDbInfoList()
        {
            using var liteDb = GetDb();
            try
            {
                // DbInfo records are kept in two collections: this default one holds the databases
                // to back up, and the named OutDbInfo collection holds those left out.
                var db = liteDb.GetCollection<DbInfo>();
                return db.FindAll().ToList();
            }
            catch (Exception)
            {
                return new List<DbInfo>();
            }
        }
        public static bool AddDbInfo(DbInfo data)
        {
            using var liteDb = GetDb();
            try
            {
                var db = liteDb.GetCollection<DbInfo>();
                // Each pair of ExampleName and DbName is stored once. Adding a pair that already
                // exists leaves the stored record as it is and still returns true.
                if (db.Count(c => c.ExampleName == data.ExampleName && c.DbName == data.DbName) == 0)
                {
                    db.Insert(data);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool AddDbInfo(List<DbInfo> data, bool isClear = true)
        {
            using var liteDb = GetDb();
            try
            {
                var db = liteDb.GetCollection<DbInfo>();
                // With isClear, the stored records are removed and replaced by the given list, and
                // an empty list leaves the collection cleared. Without it, only pairs not yet
                // stored are inserted. The check runs against the records stored before this call,
                // so a pair repeated inside the list itself is inserted once for each time it
                // appears.
                if (isClear)
                {
                    db.DeleteMany(c => c.id != null);
                    if (data.Count > 0)
                    {
                        db.Insert(data);
                    }
                }
                else
                {
                    var newData = new List<DbInfo>();
                    foreach (var item in data)
                    {
                        if (db.Count(c => c.ExampleName == item.ExampleName && c.DbName == item.DbName) == 0)
                        {
                            newData.Add(item);
                        }
                    }
                    if (newData.Count > 0)
                    {
                        db.Insert(newData);
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// 删除数据库
        /// </summary>
        /// <param name="exampleName"></param>
        /// <param name="dbName"></param>
        /// <returns></returns>
        public static bool DeleteDbInfo(string exampleName, string dbName)
        {
            using var liteDb = GetDb();
            try
            {
                var db = liteDb.GetCollection<DbInfo>();
                // Deletes by the instance and database pair. If nothing matches, nothing is
                // deleted and the method still returns true.
                db.DeleteMany(c => c.ExampleName == exampleName && c.DbName == dbName);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        public static bool DeleteDbInfo(List<string> exampleNames)
        {
            using var liteDb = GetDb();
            try
            {
                var db = liteDb.GetCollection<DbInfo>();
                // Removes every stored database whose ExampleName is any of the given names.
                db.DeleteMany(c => exampleNames.Contains(c.ExampleName));
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool DeleteDbInfo(Guid id)
        {
            using var liteDb = GetDb();
            try
            {
                var db = liteDb.GetCollection<DbInfo>();
                // Removes the record with this id, if there is one; an unknown id deletes nothing
                // and the method still returns true.
                db.DeleteMany(c => c.id == id);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool DeleteDbInfo(List<DbInfo> data)
        {
            using var liteDb = GetDb();
            try
            {
                var db = liteDb.GetCollection<DbInfo>();
                db.DeleteMany(c => data.Contains(c));
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// 删除所有数据库
        /// </summary>
        /// <returns></returns>
        public static bool DeleteAllDbInfo()
        {
            using var liteDb = GetDb();
            try
            {
                var db = liteDb.GetCollection<DbInfo>();
                db.DeleteMany(c => c.id != null);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        #endregion

        #region OutDbGroup 排除备份的数据库
        /// <summary>
        /// 获取不进行备份的数据库
        /// </summary>
        /// <returns></returns>
        public static List<DbInfo> GetOutDbInfoList()
        {
            using var liteDb = GetDb();
            try
            {
                // The collection is named explicitly, so these DbInfo records stay separate from
                // the default DbInfo collection that GetDbInfoList reads.
                var db = liteDb.GetCollection<DbInfo>("OutDbInfo");
                return db.FindAll().ToList();
            }
            catch (Exception)
            {
                return new List<DbInfo>();
            }
        }

        /// <summary>
        /// 保存不进行备份的数据库
        /// </summary>
        /// <param name="data"></param>
        /// <param name="isClear"></param>
        /// <returns></returns>
        public static bool AddOutDbInfo(List<DbInfo> data, bool isClear = true)
        {
            using var liteDb = GetDb();
            try
            {
                var db = liteDb.GetCollection<DbInfo>("OutDbInfo");
                // Follows the same replace-or-merge rules as AddDbInfo(List<DbInfo>, bool), with
                // duplicates judged by the ExampleName and DbName pair, but acts on the OutDbInfo
                // collection.
                if (isClear)
                {
                    db.DeleteMany(c => c.id != null);
                    db.Insert(data);
                }
                else
                {
                    var newData = new List<DbInfo>();
                    foreach (var item in data)
                    {
                        if (db.Count(c => c.ExampleName == item.ExampleName && c.DbName == item.DbName) == 0)
                        {
                            newData.Add(item);
                        }
                    }
                    if (newData.Count > 0)
                    {
                        db.Insert(newData);
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool AddOutDbInfo(DbInfo data)
        {
            using var liteDb = GetDb();
            try
            {
                var db = liteDb.GetCollection<DbInfo>("OutDbInfo");
                // Unlike the list overload, this checks only DbName, so a database with the same
                // name under another instance counts as already excluded and is not added.
                if (db.Count(c => c.DbName == data.DbName) == 0)
                {
                    db.Insert(data);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// 删除不进行备份的数据库
        /// </summary>
        /// <param name="exampleName"></param>
        /// <param name="dbName"></param>
        /// <returns></returns>
        public static bool DeleteOutDbInfo(string exampleName, string dbName)
        {
            using var liteDb = GetDb();
            try
            {
                var db = liteDb.GetCollection<DbInfo>("OutDbInfo");
                db.DeleteMany(c => c.ExampleName == exampleName && c.DbName == dbName);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        public static bool DeleteOutDbInfo(Guid id)
        {
            using var liteDb = GetDb();

            try
            {
                var db = liteDb.GetCollection<DbInfo>("OutDbInfo");
                // Delete goes by document id; an unknown id deletes nothing and the method still
                // returns true.
                db.Delete(id);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion

        #region BackUpTaskRunState
        /// <summary>
        /// 获取
        /// </summary>
        /// <returns></returns>
        public static BackUpTaskRunState GetBackUpTaskRunState()
        {
            using var liteDb = GetDb();
            try
            {
                var db = liteDb.GetCollection<BackUpTaskRunState>();
                // The run flag is a single-record collection, created on the first read with State
                // false. Errors are rethrown here, while most getters in this class return a
                // fallback value.
                if (db.Count() == 0)
                {
                    //如果文件丢失，则创建
                    var runState = new BackUpTaskRunState();
                    runState.id = Guid.NewGuid();
                    runState.State = false;
                    db.Insert(runState);
                    return runState;
                }
                else
                {
                    return db.FindAll().FirstOrDefault();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public static bool SaveBackUpTaskRunState(BackUpTaskRunState state)
        {
            using var liteDb = GetDb();
            try
            {
                var db = liteDb.GetCollection<BackUpTaskRunState>();
                // When the collection is empty, a fresh id overwrites the caller's id and the
                // state is inserted. Otherwise Update writes by id, so the state passed in needs
                // the stored record's id, as one read through GetBackUpTaskRunState has.
                if (db.Count() == 0)
                {
                    state.id = Guid.NewGuid();
                    db.Insert(state);
                }
                else
                {
                    db.Update(state);
                }
                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        #endregion

        #region BackUpInfo 备份日志
        /// <summary>
        /// 根据id
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static BackUpInfo GetBackUpInfoById(Guid id)
        {
            using var liteDb = GetDb();
            try
            {
                var db = liteDb.GetCollection<BackUpInfo>();
                // FindById returns null when no log has this id, which is also the value returned
                // on an error.
                return db.FindById(id);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static List<BackUpInfo> GetBackUpInfoById(List<Guid> ids)
        {
            using var liteDb = GetDb();
            try
            {
                var db = liteDb.GetCollection<BackUpInfo>();
                // Skip 0 with limit int.MaxValue asks for every match. Ids without a record are
                // left out of the result, so the list can be shorter than the input.
                return db.Find(c => ids.Contains(c.id), 0, int.MaxValue).ToList();
            }
            catch (Exception)
            {
                return new List<BackUpInfo>();
            }
        }

        /// <summary>
        /// 获取备份日志
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public static List<BackUpInfo> GetBackUpInfoList(Query query = null)
        {
            using var liteDb = GetDb();
            try
            {
                var db = liteDb.GetCollection<BackUpInfo>();
                if (query == null)
                {
                    // The newest-first sort by CreateTime is done in memory after the records are
                    // read.
                    return db.FindAll().OrderByDescending(c => c.CreateTime).ToList();
                }
                else
                {
                    // A caller-built LiteDB Query does the filtering in the database; the result
                    // is then sorted newest first, as in the unfiltered branch.
                    return db.Find(query, 0, int.MaxValue).OrderByDescending(c => c.CreateTime).ToList();
                }
            }
            catch (Exception)
            {
                return new List<BackUpInfo>();
            }
        }
        /// <summary>
        /// 根据备份ID
        /// </summary>
        /// <param name="backupid"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        public static List<BackUpInfo> GetBackUpInfoListByBackUpId(Guid backupid, int? state = null)
        {
            using var liteDb = GetDb();
            try
            {
                var db = liteDb.GetCollection<BackUpInfo>();
                // A null state returns every log of that backup, and a value narrows the result to
                // logs in that state. Both lists come back newest first.
                if (state != null)
                {
                    return db.Find(c => c.BackUpId == backupid && c.State == state.Value, 0, int.MaxValue).OrderByDescending(c => c.CreateTime).ToList();
                }
                return db.Find(c => c.BackUpId == backupid, 0, int.MaxValue).OrderByDescending(c => c.CreateTime).ToList();
            }
            catch (Exception)
            {
                return new List<BackUpInfo>();
            }
        }

        /// <summary>
        /// 根据状态获取备份信息
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public static List<BackUpInfo> GetBackUpInfoListByState(int state)
        {
            using var liteDb = GetDb();
            try
            {
                var db = liteDb.GetCollection<BackUpInfo>();
                // Returns the logs in exactly the given state, newest first; an error gives an
                // empty list.
                return db.Find(c => c.State == state, 0, int.MaxValue).OrderByDescending(c => c.CreateTime).ToList();
            }
            catch (Exception)
            {
                return new List<BackUpInfo>();
            }
        }
        /// <summary>
        /// 获取等待压缩的数据库 IsZipBackUpFile=true 且 State=0
        /// </summary>
        /// <returns></returns>
        public static List<BackUpInfo> GetWaitZipBackUpInfoList()
        {
            using var liteDb = GetDb();
            try
            {
                var db = liteDb.GetCollection<BackUpInfo>();
                // No sort is applied, so records come back in the order the collection yields
                // them.
                return db.Find(c => c.IsZipBackUpFile == true && c.State == 0, 0, int.MaxValue).ToList();
            }
            catch (Exception)
            {
                return new List<BackUpInfo>();
            }
        }
        /// <summary>
        /// 获取等待上传到阿里云的数据 IsZipBackUpFile=false 且 State=0，或 State=3
        /// </summary>
        /// <returns></returns>
        public static List<BackUpInfo> GetWaitPutOSSBackUpInfo()
        {
            using var liteDb = GetDb();
            try
            {
                var db = liteDb.GetCollection<BackUpInfo>();
                // Selects records not flagged for zipping that are still in State 0, plus every
                // State 3 record whatever its zip flag. For example, a zipped record in State 3 is
                // returned here, while a zipped record in State 0 is left for
                // GetWaitZipBackUpInfoList.
                return db.Find(c => (c.IsZipBackUpFile == false && c.State == 0) || c.State == 3, 0, int.MaxValue).ToList();
            }
            catch (Exception)
            {
                return new List<BackUpInfo>();
            }
        }
        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static bool SaveBackUpInfo(BackUpInfo data)
        {
            using var liteDb = GetDb();
            try
            {
                var db = liteDb.GetCollection<BackUpInfo>();
                // Insert or update is chosen by whether a record with the same id exists, so
                // saving the same object twice updates it instead of duplicating it.
                if (db.Count(c => c.id == data.id) == 0)
                {
                    db.Insert(data);
                }
                else
                {
                    db.Update(data);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static bool SaveBackUpInfo(List<BackUpInfo> data)
        {
            using var liteDb = GetDb();
            try
            {
                var db = liteDb.GetCollection<BackUpInfo>();
                // Each item is checked and written on its own. An error returns false, and items
                // written before it stay stored.
                foreach (var item in data)
                {
                    if (db.Count(c => c.id == item.id) == 0)
                    {
                        db.Insert(item);
                    }
                    else
                    {
                        db.Update(item);
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static bool DeleteBackUpInfo(Guid id)
        {
            using var liteDb = GetDb();
            try
            {
                var db = liteDb.GetCollection<BackUpInfo>();
                db.Delete(id);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public static bool DeleteBackUpInfo(List<Guid> ids)
        {
            using var liteDb = GetDb();
            try
            {
                var db = liteDb.GetCollection<BackUpInfo>();
                // Ids that match no record are ignored, and an empty list removes nothing.
                db.DeleteMany(c => ids.Contains(c.id));
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// 删除创建时间晚于指定时间的备份
        /// </summary>
        /// <param name="createtime"></param>
        /// <returns></returns>
        public static bool DeleteBackUpInfo(DateTime createtime)
        {
            using var liteDb = GetDb();
            try
            {
                var db = liteDb.GetCollection<BackUpInfo>();
                // The comparison is strict: records created exactly at createtime are kept, and
                // only later ones are removed.
                db.DeleteMany(c => c.CreateTime > createtime);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion

        #region ServerBackUpInfo 备份服务端
        /// <summary>
        /// 获取备份信息
        /// </summary>
        /// <param name="backupid"></param>
        /// <returns></returns>
        public static ServerBackUpInfo GetServerBackUpInfo(Guid backupid)
        {
            using var liteDb = GetDb();
            try
            {
                var db = liteDb.GetCollection<ServerBackUpInfo>();
                // Lookups use BackUpId, not the document id. FindOne returns the first match, or
                // null when there is none.
                return db.FindOne(c => c.BackUpId == backupid);
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static bool SaveServerBackUpInfo(ServerBackUpInfo data)
        {
            using var liteDb = GetDb();
            try
            {
                var db = liteDb.GetCollection<ServerBackUpInfo>();
                // Existence is decided by BackUpId, but Update writes by document id, so an update
                // takes effect only when data carries the id of the stored record with that
                // BackUpId.
                if (db.Count(c => c.BackUpId == data.BackUpId) == 0)
                {
                    db.Insert(data);
                }
                else
                {
                    db.Update(data);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="backupid"></param>
        /// <returns></returns>
        public static bool DeleteServerBackUpInfo(Guid backupid)
        {
            using var liteDb = GetDb();
            try
            {
                var db = liteDb.GetCollection<ServerBackUpInfo>();
                // Removes every server record tied to this backup id.
                db.DeleteMany(c => c.BackUpId == backupid);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion

        #region NextBackUpTime 下次备份时间
        /// <summary>
        /// 获取下次备份时间
        /// </summary>
        /// <returns></returns>
        public static NextBackUpTime GetNextBackUpTime()
        {
            using var liteDb = GetDb();
            try
            {
                var db = liteDb.GetCollection<NextBackUpTime>();
                // Returns the first record the id filter matches, or null when there is none or
                // reading fails.
                return db.FindOne(c => c.id != null);
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// 保存下次备份时间
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static bool SaveNextBackUpTime(NextBackUpTime data)
        {
            using var liteDb = GetDb();
            try
            {
                var db = liteDb.GetCollection<NextBackUpTime>();
                // Saving is keyed by the record's id: a known id is updated and any other id is
                // inserted, so a record saved with a new id is added beside the old one.
                if (db.Count(c => c.id == data.id) > 0)
                {
                    db.Update(data);
                }
                else
                {
                    db.Insert(data);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        #endregion

        #region 企业信息
        /// <summary>
        /// 获取租户信息
        /// </summary>
        /// <returns></returns>
        public static CusInfo GetCusInfo()
        {
            using var liteDb = GetDb();
            try
            {
                var db = liteDb.GetCollection<CusInfo>();
                // A single CusInfo record is kept; when none exists, an empty one with a new id is
                // stored and returned. On an error, a blank CusInfo comes back instead of null,
                // and it is not stored.
                if (db.Count() > 0)
                {
                    return db.FindAll().FirstOrDefault();
                }
                else
                {
                    var cusInfo = new CusInfo();
                    cusInfo.id = Guid.NewGuid();
                    db.Insert(cusInfo);
                    return cusInfo;
                }
            }
            catch (Exception)
            {
                return new CusInfo();
            }
        }

        public static bool SaveCusInfo(CusInfo cus)
        {
            using var liteDb = GetDb();
            try
            {
                var db = liteDb.GetCollection<CusInfo>();
                // Only Update is called, and it writes by id, so the record must already exist;
                // GetCusInfo creates it when it is called first on an empty collection.
                db.Update(cus);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion

        #region 阿里云服务器
        /// <summary>
        /// 获取云服务器配置
        /// </summary>
        /// <returns></returns>
        public static CloudServerEndPoint GetEndPoint(Guid id)
        {
            using var liteDb = GetDb();
            try
            {
                var db = liteDb.GetCollection<CloudServerEndPoint>();
                // A missing id gives null from FindById, while an error gives an empty
                // CloudServerEndPoint, so the two cases return different values.
                return db.FindById(id);
            }
            catch (Exception)
            {
                return new CloudServerEndPoint();
            }
        }

        public static CloudServerEndPoint GetEndPoint(string bucketname, string endpointhost)
        {
            try
            {
                // The database is opened inside the try, so a failure to open it also returns
                // null.
                using var liteDb = GetDb();
                var db = liteDb.GetCollection<CloudServerEndPoint>();
                // Endpoints are identified by the pair of bucket name and host.
                return db.FindOne(c => c.BucketName == bucketname && c.EndPointHost == endpointhost);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 获取企业方上传服务器列表
        /// </summary>
        /// <returns></returns>
        public static List<CloudServerEndPoint> GetEndPoint()
        {
            using var liteDb = GetDb();
            try
            {
                var db = liteDb.GetCollection<CloudServerEndPoint>();
                var list = new List<CloudServerEndPoint>();
                // Each default endpoint is added only when no stored record has its EndPointName.
                // Deleting a default therefore brings it back on the next call, and renaming one
                // adds the default again beside the renamed record.
                if (db.Count(c => c.EndPointName == "阿里华东1") == 0)
                {
                    var endpoint = new CloudServerEndPoint();
                    endpoint.BucketName = "zybback";
                    endpoint.EndPointHost = "oss-cn-hangzhou-internal.aliyuncs.com";
                    endpoint.EndPointName = "阿里华东1";
                    endpoint.Id = Guid.NewGuid();
                    list.Add(endpoint);
                }
                if (db.Count(c => c.EndPointName == "阿里华东2") == 0)
                {
                    var endpoint = new CloudServerEndPoint();
                    endpoint.BucketName = "zybbackhd2";
                    endpoint.EndPointHost = "oss-cn-shanghai-internal.aliyuncs.com";
                    endpoint.EndPointName = "阿里华东2";
                    endpoint.Id = Guid.NewGuid();
                    list.Add(endpoint);
                }
                if (db.Count(c => c.EndPointName == "阿里华北1") == 0)
                {
                    var endpoint = new CloudServerEndPoint();
                    endpoint.BucketName = "zybbackhb1";
                    endpoint.EndPointHost = "oss-cn-qingdao-internal.aliyuncs.com";
                    endpoint.EndPointName = "阿里华北1";
                    endpoint.Id = Guid.NewGuid();
                    list.Add(endpoint);
                }
                if (db.Count(c => c.EndPointName == "阿里华北2") == 0)
                {
                    var endpoint = new CloudServerEndPoint();
                    endpoint.BucketName = "zybbackhb2";
                    endpoint.EndPointHost = "oss-cn-beijing-internal.aliyuncs.com";
                    endpoint.EndPointName = "阿里华北2";
                    endpoint.Id = Guid.NewGuid();
                    list.Add(endpoint);
                }
                if (db.Count(c => c.EndPointName == "阿里华北3") == 0)
                {
                    var endpoint = new CloudServerEndPoint();
                    endpoint.BucketName = "zybbackhb3";
                    endpoint.EndPointHost = "oss-cn-zhangjiakou-internal.aliyuncs.com";
                    endpoint.EndPointName = "阿里华北3";
                    endpoint.Id = Guid.NewGuid();
                    list.Add(endpoint);
                }
                if (db.Count(c => c.EndPointName == "阿里华北5") == 0)
                {
                    var endpoint = new CloudServerEndPoint();
                    endpoint.BucketName = "zybbackhb5";
                    endpoint.EndPointHost = "oss-cn-huhehaote-internal.aliyuncs.com";
                    endpoint.EndPointName = "阿里华北5";
                    endpoint.Id = Guid.NewGuid();
                    list.Add(endpoint);
                }
                if (db.Count(c => c.EndPointName == "阿里华南1") == 0)
                {
                    var endpoint = new CloudServerEndPoint();
                    endpoint.BucketName = "zybbackhn1";
                    endpoint.EndPointHost = "oss-cn-shenzhen-internal.aliyuncs.com";
                    endpoint.EndPointName = "阿里华南1";
                    endpoint.Id = Guid.NewGuid();
                    list.Add(endpoint);
                }
                if (db.Count(c => c.EndPointName == "阿里华南2") == 0)
                {
                    var endpoint = new CloudServerEndPoint();
                    endpoint.BucketName = "zybbackhn2";
                    endpoint.EndPointHost = "oss-cn-heyuan-internal.aliyuncs.com";
                    endpoint.EndPointName = "阿里华南2";
                    endpoint.Id = Guid.NewGuid();
                    list.Add(endpoint);
                }
                if (db.Count(c => c.EndPointName == "阿里西南1") == 0)
                {
                    var endpoint = new CloudServerEndPoint();
                    endpoint.BucketName = "zybbackxn1";
                    endpoint.EndPointHost = "oss-cn-chengdu-internal.aliyuncs.com";
                    endpoint.EndPointName = "阿里西南1";
                    endpoint.Id = Guid.NewGuid();
                    list.Add(endpoint);
                }

                // This last default uses a public host instead of an internal one, with the same
                // bucket and host as the GetBackUpConfig defaults.
                if (db.Count(c => c.EndPointName == "非阿里服务器") == 0)
                {
                    var endpoint = new CloudServerEndPoint();
                    endpoint.BucketName = "zybback";
                    endpoint.EndPointHost = "oss-cn-hangzhou.aliyuncs.com";
                    endpoint.EndPointName = "非阿里服务器";
                    endpoint.Id = Guid.NewGuid();
                    list.Add(endpoint);
                }

                if (list.Count > 0)
                {
                    // Missing defaults go in with one batch insert, and then the whole collection
                    // is read back, so the returned list holds the defaults plus any endpoints the
                    // caller saved. Example: on an empty collection all ten defaults are inserted
                    // and returned.
                    db.Insert(list);
                }
                return db.FindAll().ToList();
            }
            catch (Exception)
            {
                return new List<CloudServerEndPoint>();
            }
        }
        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static bool SaveEndPoint(CloudServerEndPoint data)
        {
            using var liteDb = GetDb();
            try
            {
                var db = liteDb.GetCollection<CloudServerEndPoint>();
                // An existing bucket-and-host pair leads to Update, which writes by document id,
                // so the passed endpoint needs the stored record's Id for the change to take
                // effect. A new pair is inserted.
                if (db.Count(c => c.EndPointHost == data.EndPointHost && c.BucketName == data.BucketName) > 0)
                {
                    db.Update(data);
                }
                else
                {
                    db.Insert(data);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool SaveEndPointById(CloudServerEndPoint data)
        {
            using var liteDb = GetDb();
            try
            {
                var db = liteDb.GetCollection<CloudServerEndPoint>();
                // This variant decides by Id alone, so it can change the bucket or host of an
                // existing endpoint. SaveEndPoint(CloudServerEndPoint) would treat that changed
                // pair as new and insert it.
                if (db.FindById(data.Id) != null)
                {
                    db.Update(data);
                }
                else
                {
                    db.Insert(data);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool SaveEndPoint(List<CloudServerEndPoint> data)
        {
            using var liteDb = GetDb();
            try
            {
                var db = liteDb.GetCollection<CloudServerEndPoint>();

                var dataUp = new List<CloudServerEndPoint>();

                var dataInsert = new List<CloudServerEndPoint>();

                // Items are split into updates and inserts by bucket and host before any write,
                // and are then written in two batch calls. The check sees only the records stored
                // before this call, so two new items with the same pair are both inserted.
                foreach (var item in data)
                {
                    if (db.Count(c => c.EndPointHost == item.EndPointHost && c.BucketName == item.BucketName) > 0)
                    {
                        dataUp.Add(item);
                    }
                    else
                    {
                        dataInsert.Add(item);
                    }
                }

                db.Update(dataUp);
                db.Insert(dataInsert);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool DeleteEndPoint(string bucketname, string endpointhost)
        {
            try
            {
                using var liteDb = GetDb();
                var db = liteDb.GetCollection<CloudServerEndPoint>();
                // The endpoint is found by bucket and host and then deleted by its Id. Only the
                // first match is removed if several share the pair, and no match deletes nothing
                // while still returning true.
                var endpoint = db.FindOne(c => c.BucketName == bucketname && c.EndPointHost == endpointhost);
                if (endpoint != null)
                {
                    db.Delete(endpoint.Id);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        #endregion

        #region DebugTask 测试指令
        public static int GetDebugTaskCount(int id)
        {
            try
            {
                using var liteDb = GetDb();
                var db = liteDb.GetCollection<DebugTask>();
                // Returns how many debug tasks have this Id, or -1 when opening or reading fails,
                // so callers can tell an error from zero.
                return db.Count(c => c.Id == id);
            }
            catch
            {
                return -1;
            }
        }
        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="task"></param>
        /// <returns></returns>
        public static bool SaveDebugTaskCount(DebugTask task)
        {
            try
            {
                using var liteDb = GetDb();
                var db = liteDb.GetCollection<DebugTask>();
                // An existing task with the same Id is left unchanged, so this method only ever
                // inserts. It returns true both when it inserts and when the task is already
                // present.
                if (db.Count(c => c.Id == task.Id) == 0)
                {
                    db.Insert(task);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion
        #endregion
    }
}
