/*
 * Stored location record, used both as an sqlite-net table row and as a DataContract type. Each
 * property is a plain wrapper over its backing field with no checks. Values are kept as doubles
 * here, unlike the string form used on the wire. LastLocation derives from this class, so it gets
 * the same columns in a separate table named after that class.
 */
using SQLite;
using System;
using System.Runtime.Serialization;

namespace DalnoRen.An.Client.WinApp.Model.Internal
{
    [DataContract]
    public class Location
    {
        #region フィールド

        /// <summary>
        /// Backs LogTime, the primary key. Two records with the same LogTime cannot both be
        /// inserted, and delete by key targets this value. DBHelper connects with DateTime stored
        /// as ticks, so rows order chronologically by this column.
        /// </summary>
        private DateTime _logTime;
        private int _utcOffset;
        /// <summary>
        /// Address may be null; nothing here replaces it with an empty string.
        /// </summary>
        private string _address;
        /// <summary>
        /// Accuracy, the coordinates and altitude are 0 when unset, which cannot be told apart from
        /// a real zero reading.
        /// </summary>
        private double _accuracy;
        private double _longitude;
        private double _latitude;
        private double _altitude;
        private string _provider;

        #endregion

        #region プロパティ

        /// <summary>
        /// プライマリーキー
        /// </summary>
        [PrimaryKey]
        [DataMember(Name = "LogTime")]
        public DateTime LogTime
        {
            get
            {
                return this._logTime;
            }

            set
            {
                this._logTime = value;
            }
        }

        /// <summary>
        /// UTC時刻から取得日時のタイムゾーン時刻までのオフセット値
        /// </summary>
        [DataMember(Name = "UtcOffset")]
        public int UtcOffset
        {
            get
            {
                return this._utcOffset;
            }

            set
            {
                this._utcOffset = value;
            }
        }

        /// <summary>
        /// 住所
        /// </summary>
        [DataMember(Name = "Address")]
        public string Address
        {
            get
            {
                return this._address;
            }

            set
            {
                this._address = value;
            }
        }

        /// <summary>
        /// 座標の精度 単位：メートル
        /// </summary>
        [DataMember(Name = "Accuracy")]
        public double Accuracy
        {
            get
            {
                return this._accuracy;
            }

            set
            {
                this._accuracy = value;
            }
        }

        /// <summary>
        /// 座標の経度
        /// </summary>
        [DataMember(Name = "Longitude")]
        public double Longitude
        {
            get
            {
                return this._longitude;
            }

            set
            {
                this._longitude = value;
            }
        }

        /// <summary>
        /// 座標の緯度
        /// </summary>
        [DataMember(Name = "Latitude")]
        public double Latitude
        {
            get
            {
                return this._latitude;
            }

            set
            {
                this._latitude = value;
            }
        }

        /// <summary>
        /// 座標の高度
        /// </summary>
        [DataMember(Name = "Altitude")]
        public double Altitude
        {
            get
            {
                return this._altitude;
            }

            set
            {
                this._altitude = value;
            }
        }

        /// <summary>
        /// 取得元 (ex. network/gps)
        /// </summary>
        [DataMember(Name = "Provider")]
        public string Provider
        {
            get
            {
                return this._provider;
            }

            set
            {
                this._provider = value;
            }
        }

        #endregion
    }
}
