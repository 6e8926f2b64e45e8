// Stand-in for CpkMaker.dll, the CpkMaker tool's library from another maker. It packs the listed files
// in a plain layout of its own (each file's path, its length, its bytes), not the real archive format.
using System.IO;

namespace CpkMaker
{
    public static class Packer
    {
        // Each line of the list is "relative path, index", as the loader writes it.
        public static void Pack(string list, string output)
        {
            using (BinaryWriter archive = new BinaryWriter(File.Create(output)))
            {
                foreach (string line in File.ReadAllLines(list))
                {
                    string path = line.Substring(0, line.LastIndexOf(", "));
                    byte[] bytes = File.ReadAllBytes(path);
                    archive.Write(path);
                    archive.Write(bytes.Length);
                    archive.Write(bytes);
                }
            }
        }
    }
}
