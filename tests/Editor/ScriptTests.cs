using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using GarneLix.Data;
using GarneLix.Root;
using Xunit;

namespace GarneLix.Tests.Editor
{
    public class ScriptTests
    {
        // RF.GroupScript reads RV.PInfo first (RF.cs:734; RV holds WPF windows), so the test walks the folder with the
        // RF.ScripteEach it calls and saves items of the DScript layout GroupScript fills (RV.NowScript, DScript.write).
        [Fact]
        public void ScriptFolderIsWalkedAndItsScriptListReadByThePlayer()
        {
            string dir = Path.Combine(Path.GetTempPath(), "scripts-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "Script", "001Define"));
            File.WriteAllText(Path.Combine(dir, "Script", "001Define", "a_b.rb"), "var a = 1;");
            File.WriteAllText(Path.Combine(dir, "Script", "main.rb"), "var m = 2;");

            var paths = RF.ScripteEach(dir + "/Script").ToList();
            int folder = paths.IndexOf("#" + Path.Combine(dir, "Script", "001Define"));
            Assert.Equal(4, paths.Count);
            Assert.Equal(new[] { Path.Combine(dir, "Script", "001Define", "a_b.rb"), "out" }, paths.Skip(folder + 1).Take(2));
            Assert.Contains(Path.Combine(dir, "Script", "main.rb"), paths);

            var script = new DScript();
            foreach (string p in paths)
            {
                var item = (DScript.DScriptItem)FormatterServices.GetUninitializedObject(typeof(DScript.DScriptItem)); // DScriptItem() reads RV.TUser (DScript.cs:20)
                item.name = p == "out" ? "" : Path.GetFileName(p);
                item.script = p == "out" || p.StartsWith("#") ? "" : File.ReadAllText(p);
                script.list.Add(item);
            }
            string file = Path.Combine(dir, "script");
            WriteData.writeFile(script.write(), file);

            Assert.Equal(script.list.Select(i => i.name), new DScript(file).list.Select(i => i.name));
            string old = belroLor.IVal.BasePath;
            belroLor.IVal.BasePath = "";
            try
            {
                var played = new belroLor.DScript(file);
                Assert.Equal(script.list.Select(i => i.script), played.list.Select(i => i.script));
            }
            finally { belroLor.IVal.BasePath = old; }
        }
    }
}
