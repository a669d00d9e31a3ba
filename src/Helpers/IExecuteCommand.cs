namespace DalnoRen.An.Client.WinApp.Helpers
{
    /// <summary>
    /// ThreadHelper.Execute で実行するコマンド
    /// </summary>
    public interface IExecuteCommand
    {
        /// <summary>
        /// 実行
        /// </summary>
        void Execute();
    }
}
