using System.Collections.Generic;
using System.Diagnostics;

namespace Obtato.YmActivate.Version
{
  class ProductVersionInfo
  {
    #region Property

    public string Name { get; private set; }

    public string Version { get; private set; }

    public string Copyright { get; private set; }

    #endregion

    #region Constructor

    public ProductVersionInfo(string path)
    {
      var ver = FileVersionInfo.GetVersionInfo(path);

      this.Name = ver.ProductName;
      // Prefixes the product version for display, so "1.2.0" becomes "Ver. 1.2.0".
      this.Version = string.Format("Ver. {0}", ver.ProductVersion);
      this.Copyright = ver.LegalCopyright;
    }

    #endregion


    #region Public Static Method

    static public ProductVersionInfo[] GetProductVersionInfoList(string args, params char[] separator)
    {
      var list = new List<ProductVersionInfo>();

      // A null argument yields an empty array, not an exception.
      if (args == null)
      {
        return list.ToArray();
      }

      foreach (var path in args.Split(separator))
      {
        // Any failure to read one path is swallowed, so that path is dropped and the remaining
        // paths are still processed.
        try
        {
          list.Add(new ProductVersionInfo(path));
        }
        catch
        {
        }
      }

      return list.ToArray();
    }

    #endregion
  }
}
