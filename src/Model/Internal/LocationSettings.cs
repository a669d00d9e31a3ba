/*
 * Plain container for location-logging settings. It holds whether to log and whether to log only
 * in business hours, plus the interval, movement threshold and accuracy. It also holds a start and
 * end time, a flag per weekday, and two date lists for excluded days and per-day overrides. No
 * property has logic or defaults beyond the language's, so both lists start null and every flag
 * starts false.
 */
using System;
using System.Collections.Generic;

namespace DalnoRen.An.Client.WinApp.Model.Internal
{
    /// <summary>
    /// 位置情報ログ設定を格納するクラス
    /// </summary>
    public class LocationSettings
    {
        /// <summary>
        /// 位置情報ログを取得するかどうか
        /// </summary>
        public bool IsGetLocationLog { get; set; }

        /// <summary>
        /// 業務設定時間帯のみかどうか
        /// </summary>
        public bool IsOnlyBizTimeLocationLog { get; set; }

        /// <summary>
        /// 位置情報検出間隔
        /// </summary>
        public int LocationInterval { get; set; }

        /// <summary>
        /// Plain integer with no range check here; like LocationInterval, its unit is not stated in
        /// this type.
        /// </summary>
        public int MovementThreshold { get; set; }

        /// <summary>
        /// 精度情報
        /// </summary>
        public string DesiredAccuracy { get; set; }

        /// <summary>
        /// 位置情報取得開始時間。
        /// </summary>
        public DateTime StartTime { get; set; }

        /// <summary>
        /// 位置情報取得終了時間。
        /// </summary>
        public DateTime EndTime { get; set; }

        /// <summary>
        /// 月曜日
        /// </summary>
        public bool IsBusinessDayMon { get; set; }

        /// <summary>
        /// 火曜日
        /// </summary>
        public bool IsBusinessDayTue { get; set; }

        /// <summary>
        /// 水曜日
        /// </summary>
        public bool IsBusinessDayWed { get; set; }

        /// <summary>
        /// 木曜日
        /// </summary>
        public bool IsBusinessDayThu { get; set; }

        /// <summary>
        /// Friday flag, one of seven independent weekday booleans; nothing requires at least one of
        /// them to be true.
        /// </summary>
        public bool IsBusinessDayFri { get; set; }

        /// <summary>
        /// 土曜日
        /// </summary>
        public bool IsBusinessDaySat { get; set; }

        /// <summary>
        /// 日曜日
        /// </summary>
        public bool IsBusinessDaySun { get; set; }

        /// <summary>
        /// 祝日を除外するかどうか
        /// </summary>
        public bool UseHoliday { get; set; }

        /// <summary>
        /// 日別オーバーライド設定を利用するかどうか
        /// </summary>
        public bool UseBusinessDay { get; set; }

        /// <summary>
        /// 祝日を含むすべての除外日
        /// </summary>
        public List<DateTime> Holidays { get; set; }

        /// <summary>
        /// 日別オーバーライド設定された日
        /// </summary>
        public List<DateTime> BusinessDays { get; set; }
    }
}
