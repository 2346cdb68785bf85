using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using GarneLix.Data;
using GarneLix.mod;
using GarneLix.Root;
using GarneLix.SelfUI.Data;
using Xunit;

namespace GarneLix.Tests.Editor
{
    public class ModTests
    {
        static string Temp(string name) { string d = Path.Combine(Path.GetTempPath(), "mods-" + Guid.NewGuid().ToString("N")); Directory.CreateDirectory(d); return Path.Combine(d, name); }

        // The player's readers open files under belroLor.IVal.BasePath, a static the player tests also set.
        static T Played<T>(Func<T> read) { string old = belroLor.IVal.BasePath; belroLor.IVal.BasePath = ""; try { return read(); } finally { belroLor.IVal.BasePath = old; } }

        // DModProject() names a new mod with RF.T, which reads WPF's Application.Current (DModProject.cs:210), so the test
        // makes the project without that constructor and gives it the other values the constructor gives.
        static DModProject Blank()
        {
            var p = (DModProject)FormatterServices.GetUninitializedObject(typeof(DModProject));
            p.codeNow = 101; p.type = -1; p.dllIndex = -1; p.pPc = true;
            p.fromDll = new List<DModDllItem>(); p.data = new List<DModData>(); p.triggers = new List<DModTrigger>();
            p.js = new DModJs(); p.res = new DModRes(); p.uis = new DModUI();
            return p;
        }

        static DModProject Project(string key, string hp)
        {
            DModProject p = Blank();
            p.key = key; p.name = "mod " + key; p.ver = "1.2"; p.msg = "血条"; p.pWeb = true;
            var dll = new DModDllItem { Name = "/dll/" + key + ".dll", index = 3 };
            dll.IsCheck = true;
            p.fromDll.Add(dll);
            var t = new DataTable();
            t.Columns.Add("hp"); t.Columns.Add("mp");
            t.Rows.Add(hp, "20");
            p.data.Add(new DModData { name = "stats", data = t, isNewLine = true });
            p.js.initJs = "init_" + key + "();";
            return p;
        }

        static DScript Script(string text)
        {
            var item = (DScript.DScriptItem)FormatterServices.GetUninitializedObject(typeof(DScript.DScriptItem)); // DScriptItem() reads RV.TUser (DScript.cs:20)
            item.name = "main"; item.script = text;
            var s = new DScript();
            s.list.Add(item);
            return s;
        }

        [Fact]
        public void ModListWrittenByTheEditorIsReadByThePlayer()
        {
            var mods = new DMods();
            foreach (string k in new[] { "k1", "k2" })
                mods.mods.Add(new DMods.Mod(Project(k, k == "k1" ? "10" : "99"), Script("var " + k + ";"), new DUI(k)) { path = "/mods/" + k, key = k });
            string file = Temp("usemod.mifs");
            mods.save(file);

            var back = Blank();
            back.load(new ReadData(Project("k1", "10").write()));
            Assert.Equal(new object[] { "mod k1", "1.2", "血条", true, "/dll/k1.dll", true, "10", "init_k1();" },
                new object[] { back.name, back.ver, back.msg, back.pWeb, back.fromDll[0].getFile(), back.fromDll[0].IsCheck, back.data[0].data.Rows[0]["hp"], back.js.initJs });

            var player = Played(() => { var m = new belroLor.DMods(); m.load(file); return m; });
            Assert.Equal(2, player.mods.Count);
            var second = player.findMod("k2");
            Assert.Equal(new object[] { "mod k2", "/mods/k2", "99", "hp", "var k2;", "/dll/k2.dll", 3, "init_k2();" },
                new object[] { second.project.name, second.path, second.project.data[0].data.Rows[0]["hp"], second.project.data[0].data.Columns[0].ColumnName,
                    second.script.list[0].script, second.project.fromDll[0].file, second.project.fromDll[0].index, second.project.js.initJs });
        }

        [Fact]
        public void UiDesignScreensAndControlsAreSavedAndRead()
        {
            // DUIMain(int) names a new screen with RF.T (DUIMain.cs:18); the test gives the screen the values that constructor gives.
            var main = (DUIMain)FormatterServices.GetUninitializedObject(typeof(DUIMain));
            main.id = 2; main.level = 1500; main.name = "title"; main.isEsc = true; main.isAutoStart = true; main.scrpit = "go();";
            main.startIf = new DIf(); main.initEvent = new DUIDO(); main.initAfterEvent = new DUIDO(); main.updateEvent = new DUIDO();
            main.closeEvent = new DUIDO { eventScript = "close();" };
            var button = new DUIButton("start") { x = 40, pic3 = "View/UI/button/button_2.png" };
            button.clickEvent.eventScript = "start();";
            main.ctrls = new List<DUICtrlBase> { button, new DUIText("caption") };
            var ui = new DUI("KEY_1");
            ui.uis.Add(main);

            var back = new DUI(new ReadData(ui.write()));
            // WUIMain() reads the default UI beside the exe: resource/ (ACT), data/mobile/ (ARPG) or assets/ (AVG), EN for language 1
            var shipped = new DUI(new ReadData(ProjectKit.Exe + "/resource/" + "EN" + "/UI.ifu"));
            var read = back.findUI(2);
            var readButton = (DUIButton)DUIMain.findCtrl("start", read.ctrls);
            Assert.Equal(new object[] { "default-ui-key", "KEY_1", 3, "title", 1500, true, false, true, "go();", "close();", 40, "View/UI/button/button_2.png", "start();", "caption" },
                new object[] { shipped.key, back.key, back.MakeUIId(), read.name, read.level, read.isEsc, read.isMouse, read.isAutoStart, read.scrpit, read.closeEvent.eventScript,
                    readButton.x, readButton.pic3, readButton.clickEvent.eventScript, ((DUIText)read.ctrls[1]).key });
        }

        [Fact]
        public void PackWrittenByTheEditorIsReadByThePlayer()
        {
            // DPack.addFile names a file by its place under RV.WorkPath (DPack.cs:51), so the test names the files itself.
            var pack = new GarneLix.pack.DPack();
            foreach (var f in new[] { "/Graphics/a.png", "/data/script" })
                pack.fileList.list.Add(new GarneLix.pack.DPack.DFileList.DFile { name = f, bytes = Encoding.UTF8.GetBytes("bytes of " + f) });
            string file = Temp("package.ifpk");
            pack.write(file);

            var editor = new GarneLix.pack.DPack(file);
            Assert.Equal("bytes of /data/script", Encoding.UTF8.GetString(editor.getFile(editor.fileList.list[1])));
            var player = Played(() => new belroLor.DPack(file));
            Assert.Equal("bytes of /Graphics/a.png", Encoding.UTF8.GetString(player.getFile("/Graphics/a.png")));
            Assert.Equal("bytes of /data/script", Encoding.UTF8.GetString(player.getFile("/data/script")));
            Assert.Null(player.getFile("/missing"));
        }

        [Fact]
        public void ForeignHeadersAreRefusedAndTheOldModHeaderIsRead()
        {
            string badPack = Temp("package.ifpk"), badList = Temp("usemod.mifs");
            new GarneLix.pack.DPack().write(badPack);
            byte[] pack = File.ReadAllBytes(badPack);
            pack[0] = (byte)'x';
            File.WriteAllBytes(badPack, pack);
            var list = new WriteData();
            list.aMString("mods02"); list.aInt(1); list.aByte(Project("k", "1").write());
            File.WriteAllBytes(badList, list.getByts());

            Assert.Null(new GarneLix.pack.DPack(badPack).fileList);
            Assert.Null(Played(() => new belroLor.DPack(badPack)).fileList);
            var editorMods = new DMods();
            editorMods.load(badList);
            Assert.Empty(editorMods.mods);
            Assert.Empty(Played(() => { var m = new belroLor.DMods(); m.load(badList); return m; }).mods);

            byte[] mod = Project("k", "1").write();
            mod[0] = (byte)'x';
            var foreign = Blank();
            foreign.load(new ReadData(mod));
            Assert.Null(foreign.name);

            // ".iFMO" is the code-100 layout: no version int after the header and no UI list at the end.
            var w = new WriteData();
            w.aMString(".iFMO");
            mod = Project("k", "1").write();
            w.aByte(mod.Skip(9).Take(mod.Length - 9 - 8).ToArray());
            var old = Blank();
            old.load(new ReadData(w.getByts()));
            var playerOld = new belroLor.mod.DModProject();
            playerOld.load(new belroLor.IRWFile(w.getByts()));
            Assert.Equal(new object[] { 100, "mod k", "init_k();", 100, "init_k();" },
                new object[] { old.codeNow, old.name, old.js.initJs, playerOld.codeNow, playerOld.js.initJs });
        }
    }
}
