using System.Runtime.Serialization;

namespace DalnoRen.An.Client.WinApp.Model.Internal
{
    /// <summary>
    /// 最終位置情報格納クラス
    /// </summary>
    [DataContract]
    public class LastLocation : Location
    {
    }
}
