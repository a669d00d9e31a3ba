/*
 * Base request body that serializes only a header object under the "header" key.
 */
using System.Runtime.Serialization;

namespace DalnoRen.An.Client.WinApp.Model.Json
{
    [DataContract]
    public class Request
    {
        /// <summary>
        /// ヘッダー
        /// </summary>
        [DataMember(Name = "header")]
        public Header Header { get; set; }
    }
}
