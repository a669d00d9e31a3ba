/*
 * Data contracts for a reverse-geocoding JSON reply, which inherit the error member from Responce.
 * Each result holds address components, and AnFormattedAddress turns them into one compact address
 * string that starts from the broadest chosen component. Members bind by their DataMember names,
 * so those names must match the JSON keys exactly. Properties without DataMember, like
 * AnFormattedAddress, are neither read nor written.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace DalnoRen.An.Client.WinApp.Model.Json
{
    /// <summary>
    /// 逆ジオコーディングAPI 応答パラメータ
    /// </summary>
    [DataContract]
    public class GeocodeResponse : Responce
    {
        #region プロパティ

        /// <summary>
        /// Maps the top-level results array; it stays null when the key is absent, so callers must
        /// check before use.
        /// </summary>
        [DataMember(Name = "results")]
        public List<GeocodeResponseResult> Result { get; set; }

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public GeocodeResponse() : base()
        {
        }
        #endregion
    }

    /// <summary>
    /// One entry of results. Only types, formatted_address and address_components are bound; other
    /// keys in the entry are ignored.
    /// </summary>
    [DataContract]
    public class GeocodeResponseResult
    {
        #region プロパティ

        /// <summary>
        /// 取得したGoogleジオコードAPIの種類を識別するタイプ配列
        /// </summary>
        [DataMember(Name = "types")]
        public List<string> Types { get; set; }

        /// <summary>
        /// フォーマット済み住所
        /// </summary>
        [DataMember(Name = "formatted_address")]
        public string FormattedAddress { get; set; }

        /// <summary>
        /// フォーマット済み住所出力位置のみ取得
        /// </summary>
        public string AnFormattedAddress
        {
            get
            {
                // Without components there is nothing to build, so an empty string is returned
                // instead of throwing.
                if (AddressComponents == null)
                    return string.Empty;

                // Each component maps to its long name if any of its types is
                // administrative_area_level_1, locality or sublocality_level_1, and to an empty
                // string otherwise, so skipped components add nothing to the join.
                var formattedAddress = AddressComponents.Select(x =>
                {
                    if (!x.Types.Any(t => t == "administrative_area_level_1" || t == "locality" || t == "sublocality_level_1"))
                        return string.Empty;
                    else
                        return x.LongName;
                });

                // Reversal puts the last matching component first. Example: components premise,
                // "Ward A" (sublocality_level_1), "City B" (locality), "Pref C"
                // (administrative_area_level_1) and country map to "", Ward A, City B, Pref C, "";
                // reversed and joined with no separator they give "Pref CCity BWard A".
                return string.Join("", formattedAddress.Reverse());
            }
        }

        /// <summary>
        /// Components in the order the reply lists them; AnFormattedAddress needs each one to have
        /// a non-null Types list.
        /// </summary>
        [DataMember(Name = "address_components")]
        public List<GeocodeResponseAddressComp> AddressComponents { get; set; }
        #endregion
    }

    /// <summary>
    /// One address part with its full and short names and the type tags that AnFormattedAddress
    /// filters on.
    /// </summary>
    [DataContract]
    public class GeocodeResponseAddressComp
    {
        /// <summary>
        /// Googleジオコード応答から返されるジオコード構成要素の位置を表すタイプ
        /// </summary>
        [DataMember(Name = "types")]
        public List<string> Types { get; set; }

        /// <summary>
        /// ジオコード結果に該当する住所構成要素のフル長
        /// </summary>
        [DataMember(Name = "long_name")]
        public string LongName { get; set; }

        /// <summary>
        /// ジオコード結果に該当する住所構成要素の略語
        /// </summary>
        [DataMember(Name = "short_name")]
        public string ShortName { get; set; }

    }

    /// <summary>
    /// 地図上の位置と、その位置のピンポイント表示に使用できるビューポートを示すジオメトリ
    /// </summary>
    [DataContract]
    public class GeocodeResponseGeometry
    {
        /// <summary>
        /// 緯度/経度で表された緯度と経度
        /// </summary>
        [DataMember(Name = "location")]
        public GeocodeResponseGeometryLoc Location { get; set; }

        /// <summary>
        /// 返される結果について、場所データの精度に関する詳しい情報
        /// </summary>
        [DataMember(Name = "location_type")]
        public string LocationType { get; set; }

        /// <summary>
        /// 指定された場所をピンポイントに表示するビューポート
        /// </summary>
        [DataMember(Name = "viewport")]
        public GeocodeResponseGeometryViewport Viewport { get; set; }

        /// <summary>
        /// 地理的に指定された場所に近く、大体同じ地理的エリアを表示する境界ボックス
        /// </summary>
        [DataMember(Name = "bounds")]
        public GeocodeResponseGeometryBounds Bounds { get; set; }

    }

    /// <summary>
    /// 緯度・経度
    /// </summary>
    [DataContract]
    public class GeocodeResponseGeometryLoc
    {
        /// <summary>
        /// 緯度
        /// </summary>
        [DataMember(Name = "lat")]
        public string Lat { get; set; }

        /// <summary>
        /// 経度
        /// </summary>
        [DataMember(Name = "lng")]
        public string Lng { get; set; }

    }


    /// <summary>
    /// 指定された場所をピンポイントに表示するビューポート
    /// </summary>
    [DataContract]
    public class GeocodeResponseGeometryViewport
    {
        /// <summary>
        /// ビューポートの南西点の緯度/経度の場所
        /// </summary>
        [DataMember(Name = "southwest")]
        public string Southwest { get; set; }

        /// <summary>
        /// ビューポートの北東点の緯度/経度の場所
        /// </summary>
        [DataMember(Name = "northeast")]
        public string Northeast { get; set; }

    }

    /// <summary>
    /// 返される結果を地理的に含む境界ボックス
    /// </summary>
    [DataContract]
    public class GeocodeResponseGeometryBounds
    {
        /// <summary>
        /// ビューポートの南西点の緯度/経度の場所
        /// </summary>
        [DataMember(Name = "southwest")]
        public string Southwest { get; set; }

        /// <summary>
        /// ビューポートの北東点の緯度/経度の場所
        /// </summary>
        [DataMember(Name = "northeast")]
        public string Northeast { get; set; }

    }
}
