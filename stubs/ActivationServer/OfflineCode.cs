// Stand-in for the maker's licence activation server: the 35-digit code a user reads out for
// offline activation, made from this machine and product.
using System;
using System.Security.Cryptography;
using System.Text;
using Obtato.IxroTo.BizLogic.ProductApp;

namespace Obtato.ActivationServer
{
    internal static class OfflineCode
    {
        public static string Create(string kind, ProductInfo product)
        {
            using (var sha = SHA256.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(kind + "|" + Environment.MachineName + "|" + product.ModulePath));
                var digits = new StringBuilder();
                for (int i = 0; digits.Length < 35; i++)
                    digits.Append((hash[i % hash.Length] + i) % 10);
                return digits.ToString();
            }
        }
    }
}
