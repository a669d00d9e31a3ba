/*
 * Wraps sqlite-net access to one database file that sits beside the executable. The low-level
 * helpers take a connection and treat null as nothing to do, returning an empty list or 0. The
 * location helpers open their own short-lived connection per call and wrap writes in a
 * transaction. Queries take the table name from the C# type name, so Location rows live in a table
 * called Location and LastLocation rows in LastLocation.
 */
using DalnoRen.An.Client.WinApp.Model.Internal;
using SQLite;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace DalnoRen.An.Client.WinApp.Helpers
{
    public class DBHelper
    {
        private static string _dbFile;

        /// <summary>
        /// DBファイルを取得する
        /// </summary>
        public static string GetDbFile()
        {
            // The path is computed once and cached in a static field for later calls.
            if (!string.IsNullOrEmpty(_dbFile))
            {
                return _dbFile;
            }

            // インストレーションディレクトリを取得
            var binDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // Placed in the directory of the executing assembly, so moving the binaries moves the
            // database with them.
            var dbFile = Path.Combine(binDir, "AnClientWinApp.db");
            _dbFile = dbFile;
            return _dbFile;
        }

        /// <summary>
        /// DBコネクションは接続されていません
        /// </summary>
        public static bool IsConnect(SQLiteConnection connection)
        {
            return connection == null;
        }

        /// <summary>
        /// DBコネクションを取得する
        /// </summary>
        public static SQLiteConnection Connect(string dbfile)
        {
            // The true argument tells sqlite-net to store DateTime as ticks, which keeps LogTime
            // ordering chronological.
            return new SQLiteConnection(dbfile, true);

        }

        /// <summary>
        /// DBコネクションを取得する
        /// </summary>
        public static SQLiteConnection Connect()
        {
            return Connect(GetDbFile());
        }


        /// <summary>
        /// DBコネクションを閉じる
        /// </summary>
        public static void Close(SQLiteConnection connection)
        {
            if (connection == null)
            {
                return;
            }
            connection.Close();
            connection.Dispose();
            connection = null;
        }

        public static void BeginTransaction(SQLiteConnection connection)
        {
            if (connection == null)
            {
                return;
            }
            connection.BeginTransaction();
        }

        public static void Rollback(SQLiteConnection connection)
        {
            if (connection == null)
            {
                return;
            }
            connection.Rollback();
        }

        public static void Commit(SQLiteConnection connection)
        {
            if (connection == null)
            {
                return;
            }
            connection.Commit();
        }

        /// <summary>
        /// 全件取得
        /// </summary>
        public static List<T> SelectAll<T>(SQLiteConnection connection)
        {

            return Select<T>(connection, null);
        }

        public static List<T> Select<T>(SQLiteConnection connection, string[] order, int limit = -1)
        {
            // Builds the SQL text directly. Example: Select<Location>(conn, ["LogTime"], 50)
            // yields "SELECT * FROM Location ORDER BY LogTime  LIMIT 50". Each order entry is
            // followed by a single space, and entries go into the text as given rather than being
            // bound.
            var builder = new StringBuilder("SELECT * FROM ").Append(typeof(T).Name);

            if (order != null)
            {
                builder.Append(" ORDER BY ");
                foreach (var item in order)
                {
                    builder.Append(item).Append(" ");
                }
            }

            // The default -1 adds no LIMIT; 0 adds LIMIT 0 and returns no rows.
            if (limit > -1)
            {
                builder.Append(" LIMIT ").Append(limit);
            }

            return Select<T>(connection, builder.ToString(), new Dictionary<string, object>());
        }

        /// <summary>
        /// 取得
        /// </summary>
        public static List<T> Select<T>(SQLiteConnection connection, string sql, Dictionary<string, object> parameter)
        {
            if (connection == null)
                return new List<T>();

            var command = new SQLiteCommand(connection);
            command.CommandText = sql;

            // Parameters are bound by name, so parameter must not be null; pass an empty
            // dictionary when there are none, as the overload above does.
            foreach (var item in parameter.Keys)
            {
                command.Bind(item, parameter[item]);
            }

            // Result columns are mapped onto properties of T by name.
            return command.ExecuteQuery<T>();
        }

        /// <summary>
        /// 追加
        /// </summary>
        public static int Insert<T>(SQLiteConnection connection, T data)
        {
            if (connection == null)
                return 0;

            // Inserting a Location whose LogTime already exists violates the primary key, and
            // sqlite-net throws.
            return connection.Insert(data);
        }

        /// <summary>
        /// 更新
        /// </summary>
        public static int Update<T>(SQLiteConnection connection, T data)
        {
            if (connection == null)
                return 0;

            return connection.Update(data);
        }

        /// <summary>
        /// 削除
        /// </summary>
        public static int Delete<T>(SQLiteConnection connection, object privaryKey)
        {
            if (connection == null)
                return 0;

            // Deletes the row whose primary key equals the given value, which for Location is
            // LogTime.
            return connection.Delete<T>(privaryKey);
        }

        /// <summary>
        /// 全件削除
        /// </summary>
        public static int DeleteAll<T>(SQLiteConnection connection)
        {
            if (connection == null)
                return 0;

            return connection.DeleteAll<T>();
        }

        /// <summary>
        /// 位置情報を追加
        /// </summary>
        public static int InsertLocation(Location location)
        {
            using (var conn = Connect())
            {
                // If Insert throws, Commit is skipped and the connection is disposed with the
                // transaction uncommitted.
                DBHelper.BeginTransaction(conn);

                var i = Insert(conn, location);
                DBHelper.Commit(conn);
                return i;
            }
        }

        /// <summary>
        /// 取得開始（古い）時間順に指定件数の取得
        /// </summary>
        public static List<Location> LoadLocations(int limit)
        {
            using (var conn = Connect())
            {
                // Returns rows oldest first by LogTime, at most limit of them; -1 returns all
                // rows.
                return Select<Location>(conn, new string[] { "LogTime" }, limit);
            }
        }

        /// <summary>
        /// 最終位置情報の取得
        /// </summary>
        /// <returns>Locationオブジェクト</returns>
        public static LastLocation LoadLastLocation()
        {
            using (var conn = Connect())
            {
                // There is no ORDER BY, so SQLite decides which row comes first; null is returned
                // when the table is empty.
                var locations = SelectAll<LastLocation>(conn);
                if (locations.Count > 0)
                {
                    return locations.First();
                }
            }
            return null;
        }

        /// <summary>
        /// アンインストール処理を実行する
        /// </summary>
        public static void ExecuteRestricted()
        {
            // Acts only while the registry flag is unset. It marks the device restricted, turns
            // location logging off, then empties the Location table, so later calls change
            // nothing. LastLocation rows are not touched.
            if (!RegistryHelper.GetIsRestricted())
            {
                RegistryHelper.SaveIsRestricted(true);
                RegistryHelper.SaveIsGetLocationLog(false);
                using (var conn = Connect())
                {
                    DBHelper.BeginTransaction(conn);
                    DeleteAll<Location>(conn);
                    DBHelper.Commit(conn);
                }
            }
        }
    }
}
