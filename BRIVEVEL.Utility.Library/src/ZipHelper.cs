using System.IO;
using System.IO.Compression;

namespace BRIVEVEL.Utility.Library
{
    public static class ZipHelper
    {
        /// <summary>
        /// 压缩单个文件 (entry named by the file's name); an existing zip is replaced
        /// </summary>
        public static bool Zip(string file, string zipPath)
        {
            try
            {
                using (var zip = new ZipArchive(new FileStream(zipPath, FileMode.Create), ZipArchiveMode.Create))
                {
                    zip.CreateEntryFromFile(file, Path.GetFileName(file));
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
