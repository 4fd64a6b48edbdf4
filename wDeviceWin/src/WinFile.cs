/*
 * Windows IFile that forwards each call unchanged to System.IO.File, so File's exceptions and text
 * encoding detection apply; InitWindows installs it as OSImpl.File.
 */
using System.IO;
using wDevicePortable.PlattformImplementations;

namespace wDeviceWin
{
    class WinFile : IFile
    {
        public bool Exists(string file)
        {
            return File.Exists(file);
        }

        public byte[] ReadAllBytes(string file)
        {
            return File.ReadAllBytes(file);
        }
        public string ReadAllText(string file)
        {
            return File.ReadAllText(file);
        }

        public void WriteAllBytes(string file, byte[] data)
        {
            File.WriteAllBytes(file, data);
        }
    }
}
