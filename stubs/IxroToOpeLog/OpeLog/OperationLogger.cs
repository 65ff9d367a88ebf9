// Stand-in for the operation logger of the maker's base library IxroTo.dll: it collects the named
// fields of one record and, on flush, appends the record as one JSON line to a file in the user's
// local application data (Obtato\OpeLog\<product type>.log).
namespace Obtato.IxroTo.OpeLog
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Web.Script.Serialization;

    public class OperationLogger
    {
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
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Obtato", "OpeLog");
            Directory.CreateDirectory(folder);
            File.AppendAllText(Path.Combine(folder, this.fileName), new JavaScriptSerializer().Serialize(this.record) + Environment.NewLine);
            this.record.Clear();
        }
    }
}
