/*
 * Launch targets of the online services: one entry per contracted online service, opened in the
 * browser by its URL, so it has no product path.
 */
namespace Obtato.MessageCenter.Client.Model.Launcher
{
    using System.Collections.Generic;
    using System.Linq;
    using Obtato.MessageCenter.Client.Model;

    internal class LauncherInfoOnline : LauncherInfo
    {
        private LauncherInfoOnline(ProductInfoItem productInfoItem, string productUrl)
            : base(productInfoItem)
        {
            this.ProductUrl = productUrl;
        }

        public override string ProductPath
        {
            get { return null; }
            protected set { }
        }

        public override string ManualPath
        {
            get { return null; }
            protected set { }
        }

        /// <summary>
        /// オンラインサービスの URL
        /// </summary>
        public string ProductUrl { get; private set; }

        public static IEnumerable<LauncherInfo> LoadFromRegistry(List<OnlineServiceInfo> onlineServices)
        {
            return onlineServices
                .Select(s => (LauncherInfo)new LauncherInfoOnline(s.InfoItem, s.Url))
                .ToList();
        }
    }
}
