using System.IO;
using System.IO.Compression;

namespace SyteTix.Packer
{
    /// <summary>
    /// Reads a packed file (a zip archive) and gives its entries by name.
    /// </summary>
    public class FarBoxPacker
    {
        private byte[] pack;

        public void LoadFile(string fileName)
        {
            pack = File.ReadAllBytes(fileName);
        }

        /// <summary>
        /// The named entry, read into memory.
        /// </summary>
        public Stream ExtractStream(string name)
        {
            using (ZipArchive archive = new ZipArchive(new MemoryStream(pack), ZipArchiveMode.Read))
            {
                MemoryStream result = new MemoryStream();
                using (Stream source = archive.GetEntry(name).Open()) source.CopyTo(result);
                result.Position = 0;
                return result;
            }
        }
    }
}
