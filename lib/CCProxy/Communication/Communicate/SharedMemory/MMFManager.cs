/*
 * Stores one value per name in a named memory-mapped file shared across processes. Write
 * serializes the value to DataContract XML and stores a four-byte length followed by the bytes,
 * and Read reverses this. Both open the mapping on first use.
 */
namespace Obtato.CommonApp.CCProxy.Communication.Communicate.SharedMemory
{
    using System;
    using System.IO;
    using System.IO.MemoryMappedFiles;
    using System.Runtime.Serialization;

    /// <summary>
    /// 名前付きメモリマップトファイルに値を DataContract の XML で格納する共有メモリ
    /// （先頭 4 バイトが長さ）
    /// </summary>
    public class MMFManager : IMMFManager
    {
        private const long Capacity = 64 * 1024;

        private readonly string name;

        private MemoryMappedFile file;

        public MMFManager(string name)
        {
            this.name = name;
        }

        public void Setup<T>()
        {
            new DataContractSerializer(typeof(T));
        }

        public void Open()
        {
            if (this.file == null)
            {
                // CreateOrOpen attaches to an existing mapping with the same name, which is how
                // other processes see the same bytes.
                this.file = MemoryMappedFile.CreateOrOpen(this.name, Capacity);
            }
        }

        public T Read<T>()
        {
            this.Open();
            using (var view = this.file.CreateViewStream())
            {
                var reader = new BinaryReader(view);
                int length = reader.ReadInt32();
                // A freshly created mapping is zero-filled, so a length of 0 means nothing has
                // been written yet, and a new T from its parameterless constructor is returned.
                if (length <= 0)
                {
                    return (T)Activator.CreateInstance(typeof(T));
                }

                using (var data = new MemoryStream(reader.ReadBytes(length)))
                {
                    return (T)new DataContractSerializer(typeof(T)).ReadObject(data);
                }
            }
        }

        public void Write<T>(T value)
        {
            this.Open();
            using (var data = new MemoryStream())
            {
                new DataContractSerializer(typeof(T)).WriteObject(data, value);
                using (var view = this.file.CreateViewStream())
                {
                    var writer = new BinaryWriter(view);
                    // Only the prefix bounds the data, so Read ignores leftover bytes from a
                    // longer earlier value. The prefix plus the XML must fit within the 64 KiB
                    // capacity.
                    writer.Write((int)data.Length);
                    writer.Write(data.ToArray());
                }
            }
        }
    }
}
