using DalnoRen.An.Client.WinApp.Helpers;
using DalnoRen.An.Client.WinApp.Model.Internal;
using SQLite;

namespace DalnoRen.An.Client.WinApp.Command
{
    public class CreateTableCommand : IExecuteCommand
    {
        /// <summary>
        /// テーブルを作成します。
        /// </summary>
        /// <typeparam name="T">作成するテーブルの型</typeparam>
        private void CreateTable<T>() where T : new()
        {
            using (SQLiteConnection db = DBHelper.Connect())
            {
                db.Trace = true;
                db.CreateTable<T>();
            }
        }

        /// <summary>
        /// 実行
        /// </summary>
        public void Execute()
        {
            CreateTable<Location>();
            CreateTable<LastLocation>();
        }
    }
}
