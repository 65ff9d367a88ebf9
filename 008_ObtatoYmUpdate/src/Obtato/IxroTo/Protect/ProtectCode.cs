/*
 * Holds a fixed byte key and compares input with it byte by byte; a length mismatch returns false
 * at once, and a null input throws when its Length is read.
 */
namespace Obtato.IxroTo.Protect
{
    internal static class ProtectCode
    {
        public static byte[] Key
        {
            get { return key; }
        }

        public static bool IsMatch(byte[] input)
        {
            if (key.Length != input.Length) return false;

            for (int i = 0; i < key.Length; i++)
            {
                if (key[i] != input[i]) return false;
            }

            return true;
        }

        // placeholder key
        private static byte[] key = new byte[256];
    }
}
