// Stand-in for the operation logger of the maker's base library IxroTo.dll: it collects the named
// fields of one record and, on flush, appends the record as one JSON line to a file in the user's
// application data, Obtato\OpeLog\<user folder>\<product type>_<version>.log, where the message
// center's upload reads them. The user folder is the MD5 (lowercase hex) of the user ID that the
// shared memory Obtato.CommonApp.UserID holds, or NotLogin when it holds none.
namespace Obtato.IxroTo.OpeLog
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Security.Cryptography;
    using System.Text;
    using System.Web.Script.Serialization;
    using Obtato.CommonApp.CCProxy.Communication.Communicate.SharedMemory;
    using Obtato.CommonApp.CCProxy.Communication.DataDef;
    using Obtato.CommonApp.CCProxy.Communication.Properties;

    public class OperationLogger
    {
        private static readonly MMFManager userIdMemory = new MMFManager(Resources.MMFNameUserID);

        private readonly Dictionary<string, object> record = new Dictionary<string, object>();

        private string fileName = "OpeLog.log";

        public void SetProductType(uint productType, int version)
        {
            this.fileName = string.Format("{0}_{1}.log", productType, version);
        }

        public void WriteOpeLogString(string name, string value)
        {
            this.record[name] = value;
        }

        public void WriteOpeLogDouble(string name, double value)
        {
            this.record[name] = value;
        }

        public void WriteOpeLogDoubleArray(string name, double[] value)
        {
            this.record[name] = value;
        }

        public void FlushOpeLog()
        {
            this.record["Date"] = DateTime.Now.ToString("o");
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Obtato", "OpeLog", UserFolder());
            Directory.CreateDirectory(folder);
            File.AppendAllText(Path.Combine(folder, this.fileName), new JavaScriptSerializer().Serialize(this.record) + Environment.NewLine);
            this.record.Clear();
        }

        private static string UserFolder()
        {
            string userId = userIdMemory.Read<UserIDInfo>().UserId;
            if (string.IsNullOrEmpty(userId))
            {
                return Resources.NonLoginUserFolder;
            }

            using (var md5 = MD5.Create())
            {
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(userId)).Select(b => b.ToString("x2")));
            }
        }
    }
}
