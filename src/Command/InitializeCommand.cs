using System;

using DalnoRen.An.Client.WinApp.Helpers;

namespace DalnoRen.An.Client.WinApp.Command
{
    public class InitializeCommand : IExecuteCommand
    {
        public void Execute()
        {
            InitializeMobile();
        }

        private void InitializeMobile()
        {
            try
            {
                // DBLoad
                DBHelper.LoadLastLocation();
                // Registory Load
                var val = RegistryHelper.GetWinAppVersion();

                if (!"3.3.1.0".Equals(val))
                {
                    InitializeDb();
                }
            }
            catch (Exception)
            {
                InitializeDb();
            }

            // 初回起動時に情報を初期化して他の値の取得に備える
            RegistryHelper.SaveWinAppVersion("3.3.1.0");
        }

        private void InitializeDb()
        {
            // テーブル作成
            ThreadHelper.Execute(new CreateTableCommand());
        }

    }
}
