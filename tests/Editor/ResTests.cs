using System.Collections.Generic;
using System.IO;
using System.Text;
using GarneLix.AVGMakerActor.data;
using GarneLix.Data;
using GarneLix.Root;
using Xunit;

namespace GarneLix.Tests.Editor
{
    // DRes.Load/writeForByte branch on RV.NowProject.gameType (RV: WPF), so DRes and DOutRes (which holds a DRes, and whose reader
    // shows MessageBox) cannot run here; these tests go through the actors and the pack's file table that they read and write.
    public class ResTests
    {
        static DAnimRect Rect()
        {
            DAnimRect r = EditorData.Fill(new DAnimRect());
            r.points.Add(new DAnimRect.APoint(3, 4));
            return r;
        }

        [Fact]
        public void ActorsComeBackAsTheResourceFileStoresThem()
        {
            DRes.code = 13; // the version DRes.writeForByte writes and DRes.Load reads back first
            var act = new DResActor(EditorData.Blank) { id = 4, name = "hero", file = "hero/" };
            act.standA.Add(Rect());
            act.attackRunA.Add(Rect());
            act.otherAnim.Add(new DResActor.OtherAnim("slide", new List<DAnimRect> { Rect() }));
            byte[] bytes = act.write();
            var back = new DResActor(new ReadData(bytes));
            Assert.Equal("slide", back.otherAnim[0].name);
            Assert.Equal(act.standA[0].collisionRect.height, back.standA[0].collisionRect.height);
            Assert.Equal(bytes, back.write());

            // ARPG actors keep 4 or 8 directions per animation (norms); a change keeps the first four
            var rpg = new DResActorARPG(EditorData.Blank) { id = 2, name = "knight" };
            rpg.standA[1].Add(Rect());
            rpg.changeNorms(1);
            rpg.walkA[7].Add(Rect());
            var roll = new DResActorARPG.OtherAnim("roll", 1);
            roll.list[5].Add(Rect());
            rpg.otherAnim.Add(roll);
            bytes = rpg.write();
            var rpgBack = new DResActorARPG(new ReadData(bytes));
            Assert.Equal(1, rpgBack.norms);
            Assert.Equal(new[] { 8, 1, 1, 1 }, new[] { rpgBack.standA.Length, rpgBack.standA[1].Count, rpgBack.walkA[7].Count, rpgBack.otherAnim[0].list[5].Count });
            Assert.Equal(bytes, rpgBack.write());
        }

        [Fact]
        public void AResourcePackGivesBackTheFilesItWasMadeOf()
        {
            // WOutRes.makeOutRes: each chosen file goes into the pack at its offset and into the file list
            var files = new DFileList();
            var pack = new List<byte>();
            var blockDir = new DTreeBase("积木");
            blockDir.children.Add(new DTreeBase("/res/block/"));
            string[] names = { "wall.png", "door.png" };
            foreach (string name in names)
            {
                byte[] data = Encoding.UTF8.GetBytes("image " + name);
                files.list.Add(new DFileList.DFile { point = pack.Count, length = data.Length, name = name, path = "/res/block/" });
                pack.AddRange(data);
            }
            // the tail of DOutRes.write after its DRes: a folder tree, the file list, the pack
            var w = new WriteData();
            w.aByte(blockDir.write());
            w.aByte(files.writeFileList());
            w.aByte(pack.ToArray());

            var rd = new ReadData(w.getByts());
            var dir = new DTreeBase(rd);
            var list = new DFileList(rd);
            var packRd = new ReadData(rd.ReadByteToEnd());
            Assert.Equal("/res/block/", dir.children[0].path);
            // WInRes.writeFile: each file of a folder is read out of the pack
            foreach (string name in names)
                Assert.Equal("image " + name, Encoding.UTF8.GetString(list.list.Find(f => f.name == name && f.path == "/res/block/").readFile(packRd)));
        }

        [Fact]
        public void ForeignHeadersAreRefused()
        {
            var files = new DFileList();
            files.list.Add(new DFileList.DFile { name = "a.png", path = "/" });
            byte[] good = files.writeFileList();
            Assert.Single(new DFileList(new ReadData(good)).list);
            byte[] foreign = (byte[])good.Clone();
            Encoding.ASCII.GetBytes("fLst02").CopyTo(foreign, 0);
            Assert.Null(new DFileList(new ReadData(foreign)).list);

            // AVG character maker project (.VXZ)
            string file = Path.GetTempFileName();
            var show = new DShowProject { key = "K1", bodyKey = "girl" };
            var part = new DShowItem(5) { bitmap = new byte[] { 1, 2, 3 } };
            show.patrs[3].Add(part);
            show.wirte(file);
            var showBack = new DShowProject(file);
            Assert.Equal(new object[] { "K1", "girl", 5 }, new object[] { showBack.key, showBack.bodyKey, showBack.patrs[3][0].id });
            var notShow = new DShowProject(EditorData.TempFile(good));
            Assert.Null(notShow.patrs);
        }
    }
}
