using System;
using System.Collections.Generic;
using Microsoft.Win32;

using DalnoRen.An.Client.WinApp.Model.Internal;

namespace DalnoRen.An.Client.WinApp.Helpers
{
    public static class RegistryHelper
    {

        #region const

        //--------------------
        // 共通
        //--------------------
        private const string REG_HOME = @"HKEY_LOCAL_MACHINE";

        private const string REG_PATH_BASE = @"SOFTWARE\RALBEREX\DalnoRen An Client\CurrentVersion";

        //--------------------
        // DalnoRen An
        //--------------------
        private const string REG_PATH_LSPAN_HOME = @"\SOFTWARE\RALBEREX\DalnoRen An Client\CurrentVersion";
        private const string REG_PATH_OPERATIONSET = @"\SOFTWARE\RALBEREX\DalnoRen An Client\CurrentVersion\OperationSet";
        private const string REG_PATH_BUSINESSHOUR = @"\SOFTWARE\RALBEREX\DalnoRen An Client\CurrentVersion\OperationSet\BusinessHour";
        private const string REG_PATH_PROFILE = @"\SOFTWARE\RALBEREX\DalnoRen An Client\CurrentVersion\Profile";
        private const string REG_PATH_ASSETCONFIG = @"\SOFTWARE\RALBEREX\DalnoRen An Client\CurrentVersion\OperationSet\AssetConfig";

        private const string REG_KEY_ISWRITEREPORTLOG = "IsWriteReportLog";
        private const string REG_KEY_LATESTCAPACITYCHECKDATETIME = "LatestCapacityCheckDateTime";
        private const string REG_KEY_ISRESTRICTED = "IsRestricted";
        private const string REG_KEY_GETLATESTLOCATIONDATETIME = "GetLatestLocationDateTime";
        private const string REG_KEY_SENDLATESTLOCATIONDATETIME = "SendLatestLocationDateTime";

        //-----------------------------------
        // DalnoRen An Client/CurrentVersion
        //-----------------------------------

        //-----------------------
        // OperationSet
        //-----------------------
        private const string REG_KEY_GEOPOSITIONPERMIT = "GeoPositionPermit";
        private const string REG_KEY_MOVEMENTTHRESHOLD = "MovementThreshold";
        private const string REG_KEY_DESIREDACCURACY = "DesiredAccuracy";

        //-----------------------------------------
        // DalnoRen An Client/CurrentVersion/OperationSet/BusinessHour
        //-----------------------------------------
        private const string REG_KEY_STARTTIME = "StartTime";
        private const string REG_KEY_ENDTIME = "EndTime";
        private const string REG_KEY_ISBUSINESSDAYMON = "IsBusinessDayMon";
        private const string REG_KEY_ISBUSINESSDAYTUE = "IsBusinessDayTue";
        private const string REG_KEY_ISBUSINESSDAYWED = "IsBusinessDayWed";
        private const string REG_KEY_ISBUSINESSDAYTHU = "IsBusinessDayThu";
        private const string REG_KEY_ISBUSINESSDAYFRI = "IsBusinessDayFri";
        private const string REG_KEY_ISBUSINESSDAYSAT = "IsBusinessDaySat";
        private const string REG_KEY_ISBUSINESSDAYSUN = "IsBusinessDaySun";
        private const string REG_KEY_USEHOLIDAY = "UseHoliday";
        private const string REG_KEY_USEBUSINESSDAY = "UseBusinessDay";
        private const string REG_KEY_HOLIDAYS = "Holidays";
        private const string REG_KEY_BUSINESSDAYS = "BusinessDays";


        //-----------------------
        // Profile
        //-----------------------
        private const string REG_KEY_WINAPPVERSION = @"WinAppVersion";
        private const string REG_KEY_COMPANYID = @"CompanyId";
        private const string REG_KEY_SERVERURL = @"ServerURL";
        private const string REG_KEY_ACCESS_TOKEN = "AccessToken";
        private const string REG_KEY_DEVICEID = @"DeviceId";
        private const string REG_KEY_PROXYENABLE = @"ProxyEnable";
        private const string REG_KEY_PROXYADDRESS = @"ProxyAddress";
        private const string REG_KEY_PROXYPORT = @"ProxyPort";
        private const string REG_KEY_ISPROXYUSERSETTING = @"IsProxyUserSetting";
        private const string REG_KEY_PROXYUSERID = @"ProxyUserId";
        private const string REG_KEY_PROXYUSERPASSWORD = @"ProxyUserPassword";
        private const string REG_KEY_ISNETWORKSTATUS = @"IsNetworkStatus";
        private const string REG_PRSET_PROXY_AUTO_DETECT = @"ProxyAutoDetect";
        private const string REG_PRSET_PROXY_AUTO_PURL = @"ProxyAutoDetectUrl";
        private const string REG_PRSET_PROXY_AUTO_GETFLAG = @"ProxyAutoDetectGetFlag";
        private const string REG_PRSET_PROXY_CFG_URL = @"ProxyAutoConfigUrl";
        private const string REG_PRSET_PROXY_CFG_PURL = @"ProxyAutoConfigProxyUrl";
        private const string REG_PRSET_PROXY_CFG_GETFLAG = @"ProxyAutoConfigGetFlag";
        private const string REG_PRSET_PROXY_SVR_PURL = @"ProxyServerUrl";
        private const string REG_PRSET_PROXY_SVR_PASS = @"ProxyServerBypass";
        private const string REG_PRSET_PROXY_SVR_GETFLAG = @"ProxyServerGetFlag";
        private const string REG_PRSET_PROXY_LASTUSEMODE = @"ProxyLastUseMode";

        //-----------------------
        // AssetConfig
        //-----------------------
        private const string REG_KEY_ISGETLOCATIONLOG = "IsGetLocationLog";
        private const string REG_KEY_ISONLYBIZTIMELOCATIONLOG = "IsOnlyBizTimeLocationLog";
        private const string REG_KEY_LOCATIONINTERVAL = "LocationInterval";

        #endregion


        #region new private method

        private static void SetValue(string path, string key, Object value)
        {
            var absolutekey = REG_HOME;

            if (!string.IsNullOrEmpty(path))
            {
                absolutekey += path;
            }

            Registry.SetValue(absolutekey, key, value);
        }


        private static Object GetValue(string path, string key)
        {
            var absolutekey = REG_HOME;

            if (!string.IsNullOrEmpty(path))
            {
                absolutekey += path;
            }

            return Registry.GetValue(absolutekey, key, null);
        }

        private static List<String> GetValues(string path, string key)
        {
            var absolutekey = REG_HOME;

            if (!string.IsNullOrEmpty(path))
            {
                absolutekey += path;
            }

            var retList = new List<String>();
            var results = (string[])Registry.GetValue(absolutekey, key, null);
            if (results == null)
            {
                return retList;
            }

            foreach (var result in results)
            {
                retList.Add(result);
            }

            return retList;
        }

        private static Object GetOperationSetValue(string key)
        {
            return GetValue(REG_PATH_OPERATIONSET, key);
        }

        private static Object GetBusinessHourValue(string key)
        {
            return GetValue(REG_PATH_BUSINESSHOUR, key);
        }

        private static Object GetProfileValue(string key)
        {
            return GetValue(REG_PATH_PROFILE, key);
        }

        private static Object GetAssetConfigValue(string key)
        {
            return GetValue(REG_PATH_ASSETCONFIG, key);
        }

        private static List<String> GetBusinessDaysListValue()
        {
            return GetValues(REG_PATH_BUSINESSHOUR, REG_KEY_BUSINESSDAYS);
        }

        private static List<String> GetHolidayListValue()
        {
            return GetValues(REG_PATH_BUSINESSHOUR, REG_KEY_HOLIDAYS);
        }

        private static String ToStr(this Object value, String defaultValue = "")
        {
            if (value != null) { return value.ToString(); }

            return defaultValue;
        }

        private static Int32 ToInt(this Object value, Int32 defaultValue = 0)
        {
            Int32 val;
            if (value != null && Int32.TryParse(value.ToString(), out val)) { return val; }

            return defaultValue;
        }

        private static bool ToBool(this Object value, bool defaultValue = false)
        {
            Int32 val;
            if (value != null && Int32.TryParse(value.ToString(), out val)) { return val == 1; }

            return defaultValue;
        }

        private static DateTime ToDateTime(this Object value, DateTime? defaultValue = null)
        {
            DateTime val;
            if (value != null && DateTime.TryParse(value.ToString(), out val)) { return val; }

            if (defaultValue == null) { return DateTime.MinValue; }

            return (DateTime)defaultValue;
        }
        #endregion

        #region 最終保存時刻取得/保存

        /// <summary>
        /// WinAppバージョンを保存します。
        /// </summary>
        public static void SaveWinAppVersion(string value)
        {
            SetValue(REG_PATH_PROFILE, REG_KEY_WINAPPVERSION, value);
        }

        /// <summary>
        /// 容量チェック時刻を保存します。
        /// </summary>
        public static void SaveLatestCapacity(DateTime date)
        {
            var str = date.ToString("yyyy-MM-dd HH:mm:ss.fff");
            SetValue(REG_PATH_OPERATIONSET, REG_KEY_LATESTCAPACITYCHECKDATETIME, str);
        }

        /// <summary>
        /// 報告ログをするかどうか保存します。
        /// </summary>
        public static void SaveIsWriteReportLog(bool isWriteReportLog)
        {
            var rIsWriteReportLog = isWriteReportLog ? 1 : 0;
            SetValue(REG_PATH_OPERATIONSET, REG_KEY_ISWRITEREPORTLOG, rIsWriteReportLog);
        }

        /// <summary>
        /// IsRestrictedを保存。
        /// </summary>
        public static void SaveIsRestricted(bool isRestricted)
        {
            var rIsRestricted = isRestricted ? 1 : 0;
            SetValue(REG_PATH_OPERATIONSET, REG_KEY_ISRESTRICTED, rIsRestricted);
        }

        /// <summary>
        /// LatestLocation取得時刻保存。
        /// </summary>
        public static void SaveGetLatestLocationDateTime(DateTime date)
        {
            var str = date.ToString("yyyy-MM-dd HH:mm:ss.fff");
            SetValue(REG_PATH_OPERATIONSET, REG_KEY_GETLATESTLOCATIONDATETIME, str);
        }

        /// <summary>
        /// LatestLocation送信時刻保存。
        /// </summary>
        public static void SaveSendLatestLocationDateTime(DateTime date)
        {
            var str = date.ToString("yyyy-MM-dd HH:mm:ss.fff");
            SetValue(REG_PATH_OPERATIONSET, REG_KEY_SENDLATESTLOCATIONDATETIME, str);
        }

        /// <summary>
        /// 位置情報ログをするかどうかを保存します。
        /// </summary>
        public static void SaveIsGetLocationLog(bool isGetLocationLog)
        {
            var rIsGetLocationLog = isGetLocationLog ? 1 : 0;
            SetValue(REG_PATH_ASSETCONFIG, REG_KEY_ISGETLOCATIONLOG, rIsGetLocationLog);
        }

        public static void SaveIsNetworkStatus(int NetworkStatus)
        {
            SetValue(REG_PATH_PROFILE, REG_KEY_ISNETWORKSTATUS, NetworkStatus);
        }

        /// <summary>
        /// 位置情報取得設定状態を保存します。
        /// </summary>
        /// <param name="permitState">位置取得設定状態</param>
        public static void SaveLocationSetting(int permitState)
        {
            SetValue(REG_PATH_OPERATIONSET, REG_KEY_GEOPOSITIONPERMIT, permitState);
        }


        /// <summary>
        /// WinAppバージョンを取得します。
        /// </summary>
        public static string GetWinAppVersion()
        {
            return GetProfileValue(REG_KEY_WINAPPVERSION).ToStr("");
        }

        /// <summary>
        /// 容量チェック時刻を取得します。
        /// </summary>
        public static DateTime GetLatestCapacity()
        {
            return GetOperationSetValue(REG_KEY_LATESTCAPACITYCHECKDATETIME).ToDateTime();
        }

        /// <summary>
        /// 報告ログをするかどうか取得します。
        /// </summary>
        public static bool GetIsWriteReportLog()
        {
            return GetOperationSetValue(REG_KEY_ISWRITEREPORTLOG).ToBool(true);
        }

        /// <summary>
        /// IsRestrictedを取得します。
        /// </summary>
        public static bool GetIsRestricted()
        {
            return GetOperationSetValue(REG_KEY_ISRESTRICTED).ToBool(false);
        }

        /// <summary>
        /// LatestLocation取得時刻取得です。
        /// </summary>
        public static DateTime GetGetLatestLocationDateTime()
        {
            return GetOperationSetValue(REG_KEY_GETLATESTLOCATIONDATETIME).ToDateTime();
        }

        /// <summary>
        /// LatestLocation送信時刻取得です。
        /// </summary>
        public static DateTime GetSendLatestLocationDateTime()
        {
            return GetOperationSetValue(REG_KEY_SENDLATESTLOCATIONDATETIME).ToDateTime();
        }

        #endregion

        #region load

        public static Mobile LoadMobile()
        {
            // MEMO: 
            // マイグレーション時にデータが1つでも読み取りができなかった場合は抜けるのを防ぐために
            // 1つずつnullになる可能性がある値を読み込むようにしている。
            var ret = new Mobile
            {
                DeviceId = GetProfileValue(REG_KEY_DEVICEID).ToStr(""),
                CompanyId = GetProfileValue(REG_KEY_COMPANYID).ToStr(""),
                ServerURL = GetProfileValue(REG_KEY_SERVERURL).ToStr(""),
                AuthKey = GetProfileValue(REG_KEY_ACCESS_TOKEN).ToStr("")
            };
            return ret;
        }

        public static Proxy LoadProxy()
        {
            var retVal = new Proxy
            {
                ProxyEnable = GetProfileValue(REG_KEY_PROXYENABLE).ToBool(),
                ProxyAddress = GetProfileValue(REG_KEY_PROXYADDRESS).ToStr(),
                ProxyPort = GetProfileValue(REG_KEY_PROXYPORT).ToInt(),
                IsProxyUserSetting = GetProfileValue(REG_KEY_ISPROXYUSERSETTING).ToBool(),
                ProxyUserId = GetProfileValue(REG_KEY_PROXYUSERID).ToStr()
            };
            var pass = (byte[])GetProfileValue(REG_KEY_PROXYUSERPASSWORD);
            retVal.ProxyUserPassword = CryptProtect.Decrypt(pass);
            return retVal;
        }

        public static LocationSettings LoadSettings()
        {
            // MEMO: 
            // マイグレーション時にデータが1つでも読み取りができなかった場合は抜けるのを防ぐために
            // 1つずつnullになる可能性がある値を読み込むようにしている。
            var loc = new LocationSettings
            {
                IsGetLocationLog = GetAssetConfigValue(REG_KEY_ISGETLOCATIONLOG).ToBool(),
                IsOnlyBizTimeLocationLog = GetAssetConfigValue(REG_KEY_ISONLYBIZTIMELOCATIONLOG).ToBool(),
                LocationInterval = GetAssetConfigValue(REG_KEY_LOCATIONINTERVAL).ToInt(0),

                MovementThreshold = GetOperationSetValue(REG_KEY_MOVEMENTTHRESHOLD).ToInt(0),
                DesiredAccuracy = GetOperationSetValue(REG_KEY_DESIREDACCURACY).ToStr("Default"),
                StartTime = GetBusinessHourValue(REG_KEY_STARTTIME).ToDateTime(new DateTime(1900, 1, 1, 9, 0, 0)),
                EndTime = GetBusinessHourValue(REG_KEY_ENDTIME).ToDateTime(new DateTime(1900, 1, 1, 18, 0, 0)),
                IsBusinessDayMon = GetBusinessHourValue(REG_KEY_ISBUSINESSDAYMON).ToBool(true),
                IsBusinessDayTue = GetBusinessHourValue(REG_KEY_ISBUSINESSDAYTUE).ToBool(true),
                IsBusinessDayWed = GetBusinessHourValue(REG_KEY_ISBUSINESSDAYWED).ToBool(true),
                IsBusinessDayThu = GetBusinessHourValue(REG_KEY_ISBUSINESSDAYTHU).ToBool(true),
                IsBusinessDayFri = GetBusinessHourValue(REG_KEY_ISBUSINESSDAYFRI).ToBool(true),
                IsBusinessDaySat = GetBusinessHourValue(REG_KEY_ISBUSINESSDAYSAT).ToBool(false),
                IsBusinessDaySun = GetBusinessHourValue(REG_KEY_ISBUSINESSDAYSUN).ToBool(false),
                UseHoliday = GetBusinessHourValue(REG_KEY_USEHOLIDAY).ToBool(false),
                UseBusinessDay = GetBusinessHourValue(REG_KEY_USEBUSINESSDAY).ToBool(false),
                Holidays = new List<DateTime>(),
                BusinessDays = new List<DateTime>(),
            };

            // 保存時の時刻が設定されていた場合に対応
            loc.StartTime = new DateTime(1900, 1, 1, loc.StartTime.Hour, loc.StartTime.Minute, 0);
            loc.EndTime = new DateTime(1900, 1, 1, loc.EndTime.Hour, loc.EndTime.Minute, 0);

            // LocationIntervalが保存されていない場合は3
            if (loc.LocationInterval <= 0)
            {
                loc.LocationInterval = 3;
            }

            // 休日利用がONのとき保存されている休日を呼び出す
            if (loc.UseHoliday)
            {
                var retList = GetHolidayListValue();
                if (retList != null)
                {
                    if (retList.Count > 0)
                    {
                        foreach (var val in retList)
                        {
                            DateTime dt;
                            if (DateTime.TryParse(val, out dt))
                            {
                                loc.Holidays.Add(dt);
                            }
                        }
                    }
                    else
                    {
                        ReportLogHelper.Execute("W", "RegistryHelper", "LoadSettings", "Holidays empty");
                    }
                }
            }

            // 稼働日利用がONのとき保存されている[稼働日]を呼び出す
            if (loc.UseBusinessDay)
            {
                var retList = GetBusinessDaysListValue();
                if (retList != null)
                {
                    if (retList.Count > 0)
                    {
                        foreach (var val in retList)
                        {
                            DateTime dt;
                            if (DateTime.TryParse(val, out dt))
                            {
                                loc.BusinessDays.Add(dt);
                            }
                        }
                    }
                    else
                    {
                        ReportLogHelper.Execute("W", "RegistryHelper", "LoadSettings", "BusinessDays empty");
                    }
                }
            }


            return loc;
        }

        public static bool GetIsNetworkStatus()
        {
            return GetProfileValue(REG_KEY_ISNETWORKSTATUS).ToBool();
        }

        /// <summary>
        /// プロキシ情報を取得します。
        /// </summary>
        public static ProxyApi LoadProxyApi()
        {
            var retVal = new ProxyApi
            {
                ProxyAutoDetect = GetProfileValue(REG_PRSET_PROXY_AUTO_DETECT).ToBool(),
                ProxyAutoDetectUrl = GetProfileValue(REG_PRSET_PROXY_AUTO_PURL).ToStr(),
                ProxyAutoDetectGetFlag = GetProfileValue(REG_PRSET_PROXY_AUTO_GETFLAG).ToBool(),

                ProxyAutoConfigUrl = GetProfileValue(REG_PRSET_PROXY_CFG_URL).ToStr(),
                ProxyAutoConfigProxyUrl = GetProfileValue(REG_PRSET_PROXY_CFG_PURL).ToStr(),
                ProxyAutoConfigGetFlag = GetProfileValue(REG_PRSET_PROXY_CFG_GETFLAG).ToBool(),

                ProxyServerUrl = GetProfileValue(REG_PRSET_PROXY_SVR_PURL).ToStr(),
                ProxyServerBypass = GetProfileValue(REG_PRSET_PROXY_SVR_PASS).ToStr(),
                ProxyServerGetFlag = GetProfileValue(REG_PRSET_PROXY_SVR_GETFLAG).ToBool(),

                ProxyLastUseMode = GetProfileValue(REG_PRSET_PROXY_LASTUSEMODE).ToInt()
            };

            if ((retVal.ProxyAutoDetectGetFlag && retVal.ProxyAutoDetect) ||
                ((retVal.ProxyAutoConfigGetFlag && !string.IsNullOrEmpty(retVal.ProxyAutoConfigUrl))) ||
                (retVal.ProxyServerGetFlag && !string.IsNullOrEmpty(retVal.ProxyServerUrl)))
            {
                retVal.HasProxySetting = true;
            }
            else
            {
                retVal.HasProxySetting = false;
            }

            return retVal;
        }

        /// <summary>
        /// 最終通信成功モードを保存します。
        /// </summary>
        /// <param name="SuccessMode">成功時設定モード</param>
        public static void SaveProxySuccessMode(int SuccessMode)
        {
            SetValue(REG_PATH_PROFILE, REG_PRSET_PROXY_LASTUSEMODE, SuccessMode);
        }
        #endregion



    }
}
