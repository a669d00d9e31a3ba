/*
 * Shared integer constants: four server error codes and a period of 29. Const values are copied
 * into every assembly that uses them, so changing one means rebuilding those assemblies.
 */
namespace DalnoRen.An.Client.WinApp.Helpers
{
    public class Consts
    {
        /// <summary>
        /// 有効期限切れ
        /// </summary>
        public const int RES_ERRORCODE_COMPANY = 1;

        /// <summary>
        /// モバイルエラー
        /// </summary>
        public const int RES_ERRORCODE_MOBILE = 2;

        /// <summary>
        /// 管理者エラー
        /// </summary>
        public const int RES_ERRORCODE_ADMIN = 3;

        /// <summary>
        /// アンインストール（権限はく奪）
        /// </summary>
        public const int RES_ERRORCODE_RESTRICTED = 8;

        /// <summary>
        /// 報告ログの保管期間（日数）
        /// </summary>
        public const int REPORT_PERIOD = 29;
        
    }
}
