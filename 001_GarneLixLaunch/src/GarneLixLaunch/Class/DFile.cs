/*
 * Holds one archive entry, read from an IRWFile as three integers (from, point, length) and a
 * name; DFileList.ReadFile later seeks to point and loads length bytes into bytes.
 */
namespace GarneLixLaunch
{
    public class DFile
    {
        public int from;
        public int point;
        public int length;
        public string Name;
        public byte[] bytes;

        public DFile()
        {
            from = 0;
            point = 0;
            length = 0;
            Name = "";
        }

        public DFile(IRWFile read)
        {
            this.from = read.ReadInt();
            this.point = read.ReadInt();
            this.length = read.ReadInt();
            this.Name = read.ReadString();
        }
    }
}
