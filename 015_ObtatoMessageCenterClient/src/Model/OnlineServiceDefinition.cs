/*
 * One shared lookup from a contract's service id and menu id to its online service definition.
 */
namespace Obtato.MessageCenter.Client.Model
{
    using System.Collections.Generic;

    /// <summary>
    /// 契約のサービスID・メニューIDとオンラインサービスの対応表
    /// </summary>
    public class OnlineServiceDefinition
    {
        private static readonly OnlineServiceDefinition instance = new OnlineServiceDefinition();

        private readonly Dictionary<string, OnlineServiceInfo> table = new Dictionary<string, OnlineServiceInfo>();

        private OnlineServiceDefinition()
        {
        }

        public static OnlineServiceDefinition Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// サービスID・メニューIDに対応するサービス。定義されていない場合は null。
        /// </summary>
        public OnlineServiceInfo this[string svcId, string svcMenuId]
        {
            get
            {
                OnlineServiceInfo info;
                // The key joins both ids with a slash, so "10" and "2" give "10/2". A missing key
                // returns null, and because the ids are only concatenated, a null id acts as an
                // empty string.
                return this.table.TryGetValue(svcId + "/" + svcMenuId, out info) ? info : null;
            }
        }
    }
}
