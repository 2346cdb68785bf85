using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GarneLix.Data;
using GarneLix.DataAvg;
using GarneLix.pinfo;
using GarneLix.Root;
using GarneLix.SelfUI.Data;
using Xunit;

namespace GarneLix.Tests.Editor
{
    // The project's data path from WNewProject.creatProject through RP.saveProject to RP.openProject, file by file.
    // RV (garneLix/Root/RP.cs:540) holds WPF-typed fields, so nothing touching it loads under Mono: WNewProject, RP.openProject
    // (first use RP.cs:67) and RP.saveProject (RP.cs:154) cannot run; each save()/Save() is `WriteData.writeFile(write(), RV.WorkPath + name)`,
    // done here with the class's own write() and the same file name.
    internal static class ProjectKit
    {
        internal static string Folder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "garnelix-" + Guid.NewGuid().ToString("N")) + "/";
            Directory.CreateDirectory(dir);
            return dir;
        }

        // DTrigger(int) takes its name from RF.T (DTrigger.cs:31) and DTriggerPage() reads RV (DTrigger.cs:167): the trigger with
        // one page is read from the bytes DTrigger.save() gives, at the version DProject.write() stamps.
        internal static DTrigger Trigger(int id, int x, int y, params DEvent[] events)
        {
            DProject.code = 105;
            var w = new WriteData();
            w.aInt(id); w.aInt(x); w.aInt(y); w.aString("触发器" + id); w.aInt(1);
            w.aInt(0); w.aBool(true); w.aBool(false); w.aInt(0); w.aInt(1);
            w.aShort(-1); w.aShort(0); w.aBool(false); w.aShort(255); w.aShort(0); w.aBool(false); w.aBool(false);
            w.aByte(new DIf().write()); w.aInt(events.Length);
            foreach (var e in events) w.aByte(e.save());
            return new DTrigger(new ReadData(w.getByts()));
        }

        internal static DEvent Event(short code, DEvent parent, params string[] args)
        {
            return new DEvent(parent, parent != null) { code = code, args = args };
        }

        // DProject.write() (DProject.cs:168) ends in RV.WorkPath (DProject.cs:213), so Mono cannot compile it at all: its fields
        // are written here in its order to its file, with the maps' and values' own writers.
        internal static void WriteProject(string dir, string key, int type, int block, int w, int h, IEnumerable<byte[]> maps)
        {
            var b = new List<byte>();
            WriteData.writeMstring(b, "IFActPJ");
            WriteData.writeString(b, "无标题1"); WriteData.writeString(b, key); WriteData.writeInt(b, 105);
            foreach (int v in new[] { block, w, h, type, 1, 2, 9 }) WriteData.writeInt(b, v);
            WriteData.writeString(b, "-1"); WriteData.writeBool(b, false);
            var m = maps.ToList();
            WriteData.writeInt(b, m.Count);
            foreach (var x in m) b.AddRange(x);
            // DProject(null, ...) adds DValue(1), named through RF.T (DValue.cs:19): read from its writer's bytes
            var v1 = new WriteData(); v1.aInt(1); v1.aString("变量_1"); v1.aInt(0); v1.aString(""); v1.aBool(false);
            WriteData.writeInt(b, 1);
            b.AddRange(new DValue(new ReadData(v1.getByts())).write());
            WriteData.writeFile(b.ToArray(), dir + "ifa.pj");
        }

        // The kit beside garneLix.exe, which the build puts beside the tests too.
        internal static readonly string Exe = Path.GetDirectoryName(typeof(RP).Assembly.Location) + "/";

        // WNewProject.creatProject: copyAct/copyARPG/copyAVG copy the kit (kit "act", "arpg" or "avg"; copyRes's lang "msc" for
        // languages 0 and 1, "jp" for 2). copyRes's resource.if becomes edit.res, which DRes cannot read here (DRes.Load reads RV,
        // DRes.cs:61). Then the project's UI takes the project key and PMain is new; both saved.
        internal static string Create(string kit, string scripts, string lang, string key)
        {
            string dir = Folder(), b = "/kit/" + kit + @"\src\" + lang + @"\";
            RP.DirCop(Exe + "/kit/" + (kit == "avg" ? "avg" : "act") + "/", dir + "/.info/", true, null);
            RP.DirCop(Exe + "/kit/" + scripts, dir + "/scripts/", true, null);
            RP.FileCopy(Exe + b + "script.lua", dir + "/script.lua");
            RP.FileCopy(Exe + b + "setting.if", dir + "/setting.if");
            RP.FileCopy(Exe + b + "info.if", dir + "/uis.if");
            var ui = new DUI(new ReadData(dir + "/uis.if"));
            ui.key = key;
            WriteData.writeFile(ui.write(), dir + "/uis.if");
            var info = new PMain();
            info.pack.pathPC = dir + "pc";
            WriteData.writeFile(info.write(), dir + PMain.FILE);
            return dir;
        }
    }

    public class ProjectTests
    {
        // DRes.write() cannot run here (DRes.writeForByte reads RV, DRes.cs:169): resources are not part of this round trip.
        [Fact]
        public void ActProjectKeepsMapsTriggersEventsAndSettings()
        {
            string dir = ProjectKit.Create("act", "act-scripts", "msc", "KEY_1_呆毛省味");
            var set = new DSet(dir + "/setting.if");

            // DProject(null, 0) makes map 1 named RF.T("マップ")+"01" (DProject.cs:148, WPF): the same DMap(short, string) here
            var map = new DMap(1, "マップ01");
            var cond = ProjectKit.Event(-77, null, "1", "=", "5");
            cond.events = new List<DEvent>();
            ProjectKit.Event(101, cond, "你好");
            map.trigger.Add(ProjectKit.Trigger(1, 5, 4, cond, ProjectKit.Event(102, null, "2")));
            map.level2[3, 9] = new DBlock(1, 4) { trigger = ProjectKit.Trigger(2, 0, 0, ProjectKit.Event(103, null)) };
            map.level1[0, 11].inBlock = new DBlock(2, 1);
            map.background[1, 1] = 3;
            map.enemys.Add(new DMap.DMapEnemy { index = 1, eid = 2, x = 6, y = 9, dir = 1, isVisible = false });
            set.setAll.life = 7;
            set.setAll.parts.Add("主体");

            // RP.saveProject: DProject.write(), DRes.write() (not here, above), DSet.save(), PInfo.Save() (already written)
            ProjectKit.WriteProject(dir, "KEY_1_呆毛省味", 0, 48, 960, 540, new[] { map.save() });
            WriteData.writeFile(set.write(), dir + "setting.if");

            // RP.openProject's readers in order
            var p = new DProject(dir + "ifa.pj", 0);
            var set2 = new DSet(dir + "setting.if");
            var script2 = new DScript(dir + "script.lua");
            var ui = new DUI(new ReadData(dir + "uis.if"));
            var info = new PMain(new ReadData(dir + PMain.FILE));

            Assert.Equal(new object[] { "无标题1", "KEY_1_呆毛省味", 0, 48, 1, "-1" }, new object[] { p.name, p.key, p.gameType, p.blockSize, p.startId, p.owner });
            DMap m = Assert.Single(p.maps);
            Assert.Equal((m, (short)2), (p.findMap(1), p.makerMapMaxId())); // iFMapTreeView's next map id
            Assert.Equal(map.save(), m.save());
            DEvent[] evs = m.FindTrigger(5, 4).pages[0].events.ToArray();
            Assert.Equal(new short[] { -77, 102 }, evs.Select(e => e.code));
            Assert.Equal(new[] { "1", "=", "5" }, evs[0].args);
            Assert.Same(evs[0], Assert.Single(evs[0].events).parent);
            Assert.Equal("你好", evs[0].events[0].args[0]);
            Assert.Same(m.level2[3, 9], m.level2[3, 9].trigger.father);
            Assert.False(m.findEnemyForXY(6, 9).isVisible);
            Assert.Equal("变量_1", Assert.Single(p.values).name);
            Assert.Equal(set.write(), set2.write());
            Assert.Equal(7, set2.setAll.life);
            Assert.Empty(script2.list);
            Assert.Equal(p.key, ui.key);
            Assert.Equal(dir + "pc", info.pack.pathPC);
        }

        [Fact]
        public void ArpgProjectKeepsMapsTriggersEventsAndSettings()
        {
            string dir = ProjectKit.Create("arpg", "arpg-scripts", "jp", "KEY_2_角考易互");
            var set = new DSet(dir + "/setting.if");

            // DProject(null, 1): mapsARPG.Add(new DMapARPG(1, RF.T("マップ") + "01")) (DProject.cs:150)
            var map = new DMapARPG(1, "マップ01");
            map.level1[1][4, 16] = new DBlockARPG(0, 2) { x = 1, y = 2, width = 2 };
            map.level3[2][7, 3] = new DBlockARPG(-1, 0) { trigger = ProjectKit.Trigger(3, 0, 0, ProjectKit.Event(104, null, "a", "b")) };
            map.current[9, 33] = true;
            map.trigger.Add(ProjectKit.Trigger(1, 2, 2));
            map.enemys.Add(new DMap.DMapEnemy { index = 1, eid = 5, x = 10, y = 15 });
            set.setAll.jumpTimes = 2;

            ProjectKit.WriteProject(dir, "KEY_2_角考易互", 1, 32, 960, 540, new[] { map.save() });
            WriteData.writeFile(set.write(), dir + "setting.if");

            var p = new DProject(dir + "ifa.pj", 0);
            var set2 = new DSet(dir + "setting.if");
            var info = new PMain(new ReadData(dir + PMain.FILE));

            Assert.Equal(new object[] { 1, 32 }, new object[] { p.gameType, p.blockSize });
            Assert.Empty(p.maps);
            DMapARPG m = Assert.Single(p.mapsARPG);
            Assert.Equal((m, (short)2), (p.findMapARPG(1), p.makerMapMaxId()));
            Assert.Equal(map.save(), m.save());
            Assert.True(m.current[9, 33]);
            Assert.Equal(2, m.level1[1][4, 16].width);
            Assert.Equal(new[] { "a", "b" }, m.level3[2][7, 3].trigger.pages[0].events[0].args);
            Assert.Equal(5, m.findEnemyForXY(10, 15).eid);
            Assert.Equal(2, set2.setAll.jumpTimes);
            Assert.Equal(dir + "pc", info.pack.pathPC);
        }

        // DProject(null, 2) adds DStory(1) (DProject.cs:152) and DProject(file) reads stories with DStory(rd) (DProject.cs:106):
        // DStory cannot load under Mono (its List<DRegion>, DStory.cs:14; DRegion holds a WriteableBitmap), so the AVG project here
        // has no story. AVG settings are saved by WSettingAVG (DSetAVG.save), not by RP.saveProject.
        [Fact]
        public void AvgProjectKeepsItsResolutionAndSettings()
        {
            string dir = ProjectKit.Create("avg", "avg_scripts/1280x720", "msc", "KEY_3_山限午端");
            DSet.code = 18;
            var avg = new DSetAVG(dir + "/setting.if");

            avg.setCG.Add(new DSetCG(avg.MakerCGId()) { pic = "cg/1.png" });
            avg.setBGM.Add(new DSetBGM(avg.MakerBGMId()) { music = "bgm/title.ogg", speed = 3 });
            avg.setAll.fontSize = 24;
            ProjectKit.WriteProject(dir, "KEY_3_山限午端", 2, 48, 1280, 720, new byte[0][]);
            WriteData.writeFile(avg.write(), dir + "setting.if");

            var p = new DProject(dir + "ifa.pj", 0);
            DSet.code = 18;
            var avg2 = new DSetAVG(dir + "setting.if");
            var ui = new DUI(new ReadData(dir + "uis.if"));

            Assert.Equal(new object[] { 2, 1280, 720 }, new object[] { p.gameType, p.gameWidth, p.gameHeight });
            Assert.Equal(avg.write(), avg2.write());
            Assert.Equal("cg/1.png", Assert.Single(avg2.setCG).pic);
            Assert.Equal(("bgm/title.ogg", 3), (avg2.setBGM[0].music, avg2.setBGM[0].speed));
            Assert.Equal(24, avg2.setAll.fontSize);
            Assert.Equal(p.key, ui.key);
        }

        // RP.openProject catches a reader's exception and reports the file as damaged (RP.cs:139-144); a file without
        // DProject's "IFActPJ" header is not read at all (a blank project comes back).
        [Fact]
        public void ProjectFilesWithForeignHeaderOrCutShortAreNotTaken()
        {
            string dir = ProjectKit.Folder();
            ProjectKit.WriteProject(dir, "KEY_4", 0, 48, 960, 540, new[] { new DMap(1, "マップ01").save() });
            byte[] good = File.ReadAllBytes(dir + "ifa.pj");

            byte[] foreign = (byte[])good.Clone();
            foreign[6] = (byte)'X';
            File.WriteAllBytes(dir + "ifa.pj", foreign);
            var p = new DProject(dir + "ifa.pj", 0);
            Assert.Equal(new object[] { "", "", 0 }, new object[] { p.name, p.key, p.maps.Count });

            File.WriteAllBytes(dir + "ifa.pj", good.Take(good.Length / 2).ToArray());
            Assert.ThrowsAny<ArgumentException>(() => new DProject(dir + "ifa.pj", 0));

            // mod.mods (RP.cs:101-103): a list under another header is not read. (Under "mods01" each Mod starts with DModProject(),
            // named through RF.T (DModProject.cs:210), so a real list cannot be read here.)
            var other = new WriteData(); other.aMString("mods02"); other.aInt(1);
            WriteData.writeFile(other.getByts(), dir + "mod.mods");
            var list = new DMods();
            list.load(dir + "mod.mods");
            Assert.Empty(list.mods);
        }
    }
}
