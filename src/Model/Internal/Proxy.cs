/*
 * Holds proxy settings in two shapes. Proxy is a flat configuration of address, port and optional
 * credentials. ProxyApi records the results of trying automatic detection, a configuration URL and
 * a fixed server, with a success flag for each. ProxyLastUseMode stores the GeoProxyMode number of
 * the mode last used (NONE 0, AUTODETECT 1, CONFIGURL 2, SERVER 3). Both types are plain property
 * bags with no validation.
 */
namespace DalnoRen.An.Client.WinApp.Model.Internal
{
    /// <summary>
    /// These are plain values with no checks: ProxyPort is not range-checked, all flags default to
    /// false and all strings to null.
    /// </summary>
    public class Proxy
    { 
        /// <summary>
        /// プロキシ利用フラグ
        /// </summary>
        public bool ProxyEnable { get; set; }
        /// <summary>
        /// プロキシサーバのアドレス
        /// </summary>
        public string ProxyAddress { get; set; }
        /// <summary>
        /// プロキシサーバのポート番号
        /// </summary>
        public int ProxyPort { get; set; }
        /// <summary>
        /// プロキシ認証情報有無
        /// </summary>
        public bool IsProxyUserSetting { get; set; }
        /// <summary>
        /// プロキシサーバ用ユーザID
        /// </summary>
        public string ProxyUserId { get; set; }
        /// <summary>
        /// プロキシサーバ用ユーザパスワード
        /// </summary>
        public string ProxyUserPassword { get; set; }
    }

    /// <summary>
    /// プロキシ情報取得API返り値格納先
    /// </summary>
    public class ProxyApi
    {
        /// <summary>
        /// 取得プロキシモード
        /// </summary>
        public enum GeoProxyMode
        {
            /// <summary>
            /// プロキシ使用無し
            /// </summary>
            NONE = 0,
            /// <summary>
            /// プロキシ自動検出
            /// </summary>
            AUTODETECT,
            /// <summary>
            /// プロキシ自動構成
            /// </summary>
            CONFIGURL,
            /// <summary>
            /// プロキシ固定
            /// </summary>
            SERVER
        };

        /// <summary>
        /// プロキシ自動検出フラグ
        /// </summary>
        public bool ProxyAutoDetect { get; set; }
        /// <summary>
        /// 自動検出先URL（プロキシが設定されていない場合）
        /// </summary>
        public string ProxyAutoDetectUrl { get; set; }
        /// <summary>
        /// 自動検出先URLを使ったプロキシ情報取得成否（デフォルト失敗）
        /// </summary>
        public bool ProxyAutoDetectGetFlag { get; set; }
        /// <summary>
        /// プロキシ自動構成のURL（プロキシが自動で設定されていない場合）
        /// </summary>
        public string ProxyAutoConfigUrl { get; set; }
        /// <summary>
        /// 自動構成URLから取得した中継プロキシ.proxyのURL
        /// </summary>
        public string ProxyAutoConfigProxyUrl { get; set; }
        /// <summary>
        /// プロキシ自動構成URLを使ったプロキシ情報取得成否（デフォルト失敗）
        /// </summary>
        public bool ProxyAutoConfigGetFlag { get; set; }
        /// <summary>
        /// プロキシ固定設定（プロキシが取得できない場合）
        /// </summary>
        public string ProxyServerUrl { get; set; }
        /// <summary>
        /// プロキシの除外リスト
        /// </summary>
        public string ProxyServerBypass { get; set; }
        /// <summary>
        /// プロキシ固定設定を使ったプロキシ情報取得成否（デフォルト失敗）
        /// </summary>
        public bool ProxyServerGetFlag { get; set; }
        /// <summary>
        /// 最後に使用したモード（ mode番号=enum GeoProxyMode  ) 
        /// </summary>
        public int ProxyLastUseMode { get; set; }
        /// <summary>
        /// プロキシ設定取得済みかどうか（取得済み→true）
        /// </summary>
        public bool HasProxySetting { get; set; }

        /// <summary>
        /// 除外リスト名を配列に変換
        /// </summary>
        public string[] GetServerBypassList
        {
            get
            {
                // Escapes every asterisk with a backslash, then splits on semicolons. Example:
                // "*.local;10.*" yields "\*.local" and "10.\*". An empty string yields one empty
                // entry, a trailing semicolon yields an empty last entry, and a null
                // ProxyServerBypass throws NullReferenceException.
                return ProxyServerBypass.Replace("*" , @"\*").Split(';');
            }
        }
    }
}
