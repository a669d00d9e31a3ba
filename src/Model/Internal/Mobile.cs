/*
 * Holds the device ID, company ID, server URL and an auth key that is kept in its stored form.
 */
using DalnoRen.An.Client.WinApp.Helpers;

namespace DalnoRen.An.Client.WinApp.Model.Internal
{
    /// <summary>
    /// 端末情報格納クラス
    /// </summary>
    public class Mobile
    {
        /// <summary>
        /// OSDB認証キー
        /// </summary>
        private string _authkey;

        /// <summary>
        /// 端末ID
        /// </summary>
        public string DeviceId { get; set; }

        /// <summary>
        /// 会社ID
        /// </summary>
        public string CompanyId { get; set; }

        /// <summary>
        /// サーバーURL
        /// </summary>
        public string ServerURL { get; set; }

        /// <summary>
        /// ［取得］OSDB認証キー
        /// </summary>
        public string GetAuthKey()
        {
            //OSDB認証キー
            return _authkey; // private変数を返却のみ
        }

        /// <summary>
        /// ［設定］OSDB認証キー
        /// </summary>
        [System.Obsolete]
        public void SetAuthKey(string authKey)
        {
            // Stores the value unchanged, exactly like the AuthKey setter.
            _authkey = authKey; // 保持のみ
        }

        /// <summary>
        /// OSDB認証キー
        /// </summary>
        public string AuthKey
        {
            get
            {
                // Reading passes the stored value through CryptHelper.Decrypt on every access,
                // while GetAuthKey returns it raw; null or empty comes back unchanged.
                return CryptHelper.Decrypt(_authkey);
            }
            set
            {
                // Nothing is transformed on write, so the value assigned must already be in the
                // stored form that Decrypt expects.
                _authkey = value;
            }
        }
    }
}
