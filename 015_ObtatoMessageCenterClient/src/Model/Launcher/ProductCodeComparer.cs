/*
 * Orders product codes ascending, so 1200 sorts before 2175, and equal codes compare as 0.
 */
namespace Obtato.MessageCenter.Client.Model.Launcher
{
    using System.Collections.Generic;

    /// <summary>
    /// 製品コードの並び順（コードの昇順）
    /// </summary>
    public class ProductCodeComparer : IComparer<int>
    {
        public int Compare(int x, int y)
        {
            return x.CompareTo(y);
        }
    }
}
