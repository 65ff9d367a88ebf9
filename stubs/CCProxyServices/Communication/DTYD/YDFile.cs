// Stand-in for the maker's drive client (CCProxy DTYD): a data file of the local drive cache, read
// and written as XML under the cache folder, with a named mutex held between Begin and End.
namespace Obtato.CommonApp.CCProxy.Communication.DTYD
{
    using System;
    using System.IO;
    using System.Threading;
    using System.Xml.Serialization;
    using Obtato.CommonApp.CCProxy.Communication.DTYD.Utility;

    public abstract class YDFile<TData> : IDisposable where TData : new()
    {
        private readonly string fileName;

        private Mutex mutex;

        protected YDFile(string fileName)
        {
            this.fileName = fileName;
            this.Data = new TData();
        }

        protected TData Data { get; set; }

        private string FilePath
        {
            get { return Path.Combine(YDUtils.GetYDFolderPath(), this.fileName); }
        }

        public void Begin(object owner)
        {
            this.mutex = new Mutex(false, "Obtato.YD." + this.fileName);
            this.mutex.WaitOne();
        }

        public void ReadFile()
        {
            if (!File.Exists(this.FilePath))
            {
                this.Data = new TData();
                return;
            }

            using (var stream = File.OpenRead(this.FilePath))
            {
                this.Data = (TData)new XmlSerializer(typeof(TData)).Deserialize(stream);
            }
        }

        public void Commit()
        {
            Directory.CreateDirectory(YDUtils.GetYDFolderPath());
            using (var stream = File.Create(this.FilePath))
            {
                new XmlSerializer(typeof(TData)).Serialize(stream, this.Data);
            }
        }

        public void End()
        {
            if (this.mutex != null)
            {
                this.mutex.ReleaseMutex();
                this.mutex.Dispose();
                this.mutex = null;
            }
        }

        public void Dispose()
        {
            this.End();
        }
    }
}
