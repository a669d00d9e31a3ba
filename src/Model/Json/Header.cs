using System.Runtime.Serialization;

namespace DalnoRen.An.Client.WinApp.Model.Json
{
    /// <summary>
    /// Carries the caller's company ID, mobile ID and auth key for a request. The auth key is
    /// stored as assigned but read back upper-cased when non-empty, so serialization sends it
    /// upper-case. Null or empty values pass through unchanged because ToUpper would fail on null.
    /// </summary>
    [DataContract]
    public class Header
    {
        #region プロパティ

        /// <summary>
        /// 会社ID
        /// </summary>
        [DataMember(Name = "company")]
        public string Company { get; set; }

        /// <summary>
        /// モバイルID
        /// </summary>
        [DataMember(Name = "mobile")]
        public int Mobile { get; set; }

        private string _auth;
        /// <summary>
        /// 認証キー
        /// </summary>
        [DataMember(Name = "auth")]
        public string Auth
        {
            get
            {
                if (!string.IsNullOrEmpty(this._auth))
                    return this._auth.ToUpper();
                else
                    return this._auth;
            }
            set
            {
                this._auth = value;
            }
        }

        #endregion 
    }
}
