/*
 * Byte codes for the kind of shared data, numbered 0 to 2 in declaration order.
 */
namespace Obtato.Drive.OLRenkei.Interface.DotNet35
{
    /// <summary>
    /// 共有データの種類
    /// </summary>
    public static class DataKind
    {
        public const byte Ol = 0;

        public const byte ObtatoDriveOwn = 1;

        public const byte ObtatoDriveCommon = 2;
    }
}
