/*
 * Offers static hooks for setting a product type and for writing or flushing operation-log values
 * by key. Every method returns at once without reading its arguments, so a call has no effect.
 */
namespace Obtato.YmActivateProxy.Managed
{
    using System.Runtime.CompilerServices;
    using System.Security;

    public class CommonProxy
    {
        public static void InitializeCommonProxy(ProductType productType, uint productType2)
        {
        }

        public static void WriteOpeLogString(string key, string value)
        {
        }

        public static void WriteOpeLogDouble(string key, double value)
        {
        }

        public static void WriteOpeLogStringArray(string key, string[] values)
        {
        }

        public static void WriteOpeLogDoubleArray(string key, double[] values)
        {
        }

        public static void WriteOpeLogFlush()
        {
        }
    }
}
