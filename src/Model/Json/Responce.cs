using System;
using System.Runtime.Serialization;

namespace DalnoRen.An.Client.WinApp.Model.Json
{
    /// <summary>
    /// レスポンスオブジェクト
    /// </summary>
    [DataContract]
    public class Responce
    {
        /// <summary>
        /// エラー
        /// </summary>
        [DataMember(Name = "error")]
        public Error Error { get; set; }
    }

    /// <summary>
    /// エラー
    /// </summary>
    [DataContract]
    public class Error
    {
        /// <summary>
        /// エラーコード
        /// </summary>
        [DataMember(Name = "code")]
        public int Code { get; set; }

        /// <summary>
        /// エラーメッセージ
        /// </summary>
        [DataMember(Name = "message")]
        public string Message { get; set; }

        /// <summary>
        /// トレース
        /// </summary>
        [DataMember(Name = "trace")]
        public string Trace { get; set; }

        /// <summary>
        /// 例外オブジェクト
        /// </summary>
        public Exception exp { get; set; }
    }
}
