/*
 * Wire shapes for uploading location logs: a list of entries whose coordinates and accuracy travel
 * as strings under short JSON keys. LogTime is a typed view over the Time string.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace DalnoRen.An.Client.WinApp.Model.Json
{
    [DataContract]
    public class SetWindowsLocationLogRequest : Request
    {
        [DataMember(Name = "data")]
        public List<LocationLog> Data { get; set; }

    }

    /// <summary>
    /// 位置情報ログ情報
    /// </summary>
    [DataContract]
    public class LocationLog
    {
        /// <summary>
        /// 取得日時
        /// </summary>
        [DataMember(Name = "time")]
        public string Time { get; set; }

        /// <summary>
        /// Reading parses Time on each call, so it throws when Time is null or cannot be parsed;
        /// writing replaces Time with a millisecond-precision text form ending in a literal Z.
        /// </summary>
        public DateTime LogTime
        {
            get
            {
                return DateTime.Parse(this.Time);
            }

            set
            {
                this.Time = value.ToString("yyyy-MM-dd'T'HH:mm:ss.fff'Z'");

            }
        }

        /// <summary>
        /// シーケンス番号
        /// </summary>
        public int Sequence { get; set; }

        /// <summary>
        /// UTC時刻から取得日時のタイムゾーン時刻までのオフセット値
        /// </summary>
        [DataMember(Name = "offset")]
        public int UtcOffset { get; set; }

        /// <summary>
        /// 住所
        /// </summary>
        [DataMember(Name = "addr")]
        public string Address { get; set; }

        /// <summary>
        /// 座標の精度 単位：メートル
        /// </summary>
        [DataMember(Name = "accur")]
        public string Accuracy { get; set; }

        /// <summary>
        /// 座標の経度
        /// </summary>
        [DataMember(Name = "longi")]
        public string Longitude { get; set; }

        /// <summary>
        /// 座標の緯度
        /// </summary>
        [DataMember(Name = "lati")]
        public string Latitude { get; set; }

        /// <summary>
        /// Altitude is sent under "alti" as text, like the other coordinates.
        /// </summary>
        [DataMember(Name = "alti")]
        public string Altitude { get; set; }

        /// <summary>
        /// Like Sequence, Provider has no DataMember, so neither one is written to or read from the
        /// JSON.
        /// </summary>
        public string Provider { get; set; }
    }
}
