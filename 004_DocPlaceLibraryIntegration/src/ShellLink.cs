using System;
using System.IO;
using System.Text;

namespace DocPlace.Library.Integration
{
    /// <summary>
    /// Writes a Windows shortcut (.lnk) in the shell link binary format: the header, a LinkInfo
    /// that holds the target's local path, and the working directory.
    /// </summary>
    internal class ShellLink
    {
        private const int HasLinkInfo = 0x02;
        private const int HasWorkingDir = 0x10;
        private const int IsUnicode = 0x80;

        public string Target { get; set; }

        public string WorkingDirectory { get; set; }

        public string ShortCutFile { get; set; }

        public void Save()
        {
            byte[] localBasePath = Encoding.Default.GetBytes(Target + "\0");
            // VolumeID: its size, a fixed drive, no serial number, and an empty label right after.
            byte[] volumeId = { 0x11, 0, 0, 0, 3, 0, 0, 0, 0, 0, 0, 0, 0x10, 0, 0, 0, 0 };
            int linkInfoHeaderSize = 0x1C;
            int localBasePathOffset = linkInfoHeaderSize + volumeId.Length;
            int commonPathSuffixOffset = localBasePathOffset + localBasePath.Length;

            using (BinaryWriter writer = new BinaryWriter(File.Create(ShortCutFile)))
            {
                // ShellLinkHeader
                writer.Write(0x4C);
                writer.Write(new Guid("00021401-0000-0000-C000-000000000046").ToByteArray());
                writer.Write(HasLinkInfo | HasWorkingDir | IsUnicode);
                writer.Write(0);            // file attributes
                writer.Write(0L);           // creation time
                writer.Write(0L);           // access time
                writer.Write(0L);           // write time
                writer.Write(0);            // file size
                writer.Write(0);            // icon index
                writer.Write(1);            // show normal
                writer.Write((short)0);     // hot key
                writer.Write((short)0);     // reserved
                writer.Write(0L);           // reserved

                // LinkInfo
                writer.Write(commonPathSuffixOffset + 1);
                writer.Write(linkInfoHeaderSize);
                writer.Write(1);            // VolumeID and LocalBasePath present
                writer.Write(linkInfoHeaderSize);
                writer.Write(localBasePathOffset);
                writer.Write(0);            // no network link
                writer.Write(commonPathSuffixOffset);
                writer.Write(volumeId);
                writer.Write(localBasePath);
                writer.Write((byte)0);      // empty common path suffix

                // StringData: the working directory, counted in characters
                writer.Write((short)WorkingDirectory.Length);
                writer.Write(Encoding.Unicode.GetBytes(WorkingDirectory));

                // TerminalBlock
                writer.Write(0);
            }
        }
    }
}
