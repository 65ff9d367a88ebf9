// Stand-in for IxroTo.dll's operation-log identity file: a GUID kept in the user's local
// application data (Obtato\OpeLog\OpeLog.guid), created on first read.
namespace Obtato.IxroTo.OpeLog
{
    using System;
    using System.IO;

    public static class OpeLogFile
    {
        public static string ReadGuid()
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Obtato", "OpeLog");
            string path = Path.Combine(folder, "OpeLog.guid");
            if (!File.Exists(path))
            {
                Directory.CreateDirectory(folder);
                File.WriteAllText(path, Guid.NewGuid().ToString());
            }

            return File.ReadAllText(path).Trim();
        }
    }
}
