using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using belroLor;
using Xunit;

namespace GarneLix.Tests.Player
{
    // The player keeps its state in statics (IVal), so its tests run one after another in this class.
    public class PlayerTests
    {
        static byte[] Str(string s) { var b = Encoding.UTF8.GetBytes(s); return Concat(BitConverter.GetBytes(b.Length), b); }
        static byte[] Concat(params byte[][] parts) { var m = new MemoryStream(); foreach (var p in parts) m.Write(p, 0, p.Length); return m.ToArray(); }

        static string GameFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "belroLor-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "data"));
            return dir;
        }

        [DllImport("libX11.so.6")] static extern IntPtr XOpenDisplay(IntPtr name);
        [DllImport("libX11.so.6")] static extern int XSetInputFocus(IntPtr display, IntPtr window, int revertTo, IntPtr time);
        [DllImport("libX11.so.6")] static extern int XCloseDisplay(IntPtr display);

        // Runs the player on the game folder with the game's script js until the script ends it with Exit().
        static void RunGame(string dir, string js)
        {
            File.WriteAllBytes(Path.Combine(dir, "data", "script"), Concat(BitConverter.GetBytes(1), Str("main"), Str(js)));
            IVal.scene = null;
            IVal.mainGame = null;
            var main = typeof(belroLor.Game).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
            Exception error = null;
            var player = new Thread(() =>
            {
                try { main.Invoke(null, new object[] { new[] { "-game", dir, "320", "180", "1" } }); }
                catch (Exception e) { error = e; }
            });
            player.IsBackground = true;
            player.Start();
            // Xvfb has no window manager to give the new window focus; without focus the player pauses.
            for (int i = 0; i < 300 && !(IVal.scene != null && IVal.mainGame != null && IVal.mainGame.Visible); i++) Thread.Sleep(100);
            Assert.True(error == null, error?.ToString());
            IntPtr display = XOpenDisplay(IntPtr.Zero);
            XSetInputFocus(display, IVal.mainGame.WindowInfo.Handle, 2, IntPtr.Zero);
            XCloseDisplay(display);
            Assert.True(player.Join(TimeSpan.FromSeconds(30)), "the script's Exit() ends the game loop");
        }

        [Fact]
        public void PlayerRunsTheGameScriptAndHoldsItsSprites()
        {
            string dir = GameFolder();
            string js = @"var s, frames = 0;
                function start() {
                    s = if2dJSprite.creatISpriteSize(200, 60, 0, 0, 0, 0);
                    if2dJSprite.drawText(s, '\\c[255,0,0]Hi', 0, 0, 0, 0, 0, 0, 255, false, 200);
                    if2dJSprite.setX(s, 12);
                    if2dJSprite.setY(s, 34);
                }
                function draw() { if (++frames == 3) if2dIVal.mainGame.Exit(); }";
            RunGame(dir, js);

            var sprite = FirstSprite();
            Assert.Equal(12, sprite.x);
            Assert.Equal(34, sprite.y);
            Assert.Equal(IVal.Text["ISprite_Drawn"], sprite.getError());
            bool red = false;
            for (int y = 0; y < 60 && !red; y++)
                for (int x = 0; x < 60 && !red; x++)
                {
                    Color c = sprite._bitmap.GetPixel(x, y);
                    red = c.A > 128 && c.R > 200 && c.G < 60 && c.B < 60;
                }
            Assert.True(red, "the colour tag draws the text in red");
        }

        // the first sprite the game script made (JSprite keeps them by id)
        static ISprite FirstSprite()
        {
            var sprites = (IDictionary)typeof(belroLor.js.JSprite).GetField("hashMap", BindingFlags.NonPublic | BindingFlags.Instance)
                .GetValue(((SMain)IVal.scene).jsprite);
            return (ISprite)sprites[0L];
        }

        [Fact]
        public void AnImageTagIsDrawnAfterTheTextAndNotMeasuredAsText()
        {
            string dir = GameFolder();
            string dot = Path.Combine(dir, "dot.png");
            using (var bmp = new Bitmap(8, 8))
            {
                using (var g = Graphics.FromImage(bmp)) g.Clear(Color.Blue);
                bmp.Save(dot, System.Drawing.Imaging.ImageFormat.Png);
            }
            string text = "ab\\i[" + dot + "]";
            RunGame(dir, @"var s, frames = 0;
                function start() {
                    s = if2dJSprite.creatISpriteSize(200, 60, 0, 0, 0, 0);
                    if2dJSprite.drawText(s, 'ab\\i[" + dot + @"]', 0, 0, 0, 0, 0, 0, 255, false, 200);
                }
                function draw() { if (++frames == 3) if2dIVal.mainGame.Exit(); }");

            Color c = FirstSprite()._bitmap.GetPixel((int)IFont.getWidth("ab", IVal.FontSize) + 4, 4);
            Assert.True(c.A > 128 && c.B > 200 && c.R < 60 && c.G < 60, "the image is drawn where the text has got to");
            // the tag's path is not measured as characters
            Assert.Equal(ISprite.getDrawTextSize("ab", false, 200).width, ISprite.getDrawTextSize(text, false, 200).width);
            Assert.Equal(ISprite.getDrawTextSizeMin("ab", IVal.FontSize).width, ISprite.getDrawTextSizeMin(text, IVal.FontSize).width);
        }

        [Fact]
        public void AQuotedPhraseStaysOneGroupWhenTextIsSplitForLineBreaks()
        {
            // drawText with automatic line breaks may break between groups; a comma inside quotes ends none
            Assert.Equal(new[] { "他说 ", "\"你好,再见\"" }, IFont.toGroups("他说 \"你好,再见\""));
        }

        [Fact]
        public void AVideoPlaysToItsEndAndTheGameDrawsAgain()
        {
            string dir = GameFolder();
            using (var writer = new OpenCvSharp.VideoWriter(Path.Combine(dir, "v.avi"), OpenCvSharp.FourCC.MJPG, 10, new OpenCvSharp.Size(64, 36)))
            using (var frame = new OpenCvSharp.Mat(36, 64, OpenCvSharp.MatType.CV_8UC3, OpenCvSharp.Scalar.Red))
                for (int i = 0; i < 10; i++) writer.Write(frame);
            // a one-second video from start(); draw() runs again only once the video has ended
            RunGame(dir, @"function start() { if2dJFuc.PlayVoid('\\v.avi', 50, 1); }
                function draw() { if2dIVal.mainGame.Exit(); }");
            Assert.Null(IVal.Voideo);
            Assert.True(IVal.VoideoBitmap.GetPixel(32, 18).R > 200, "the video's red frames were read");
        }

        [Fact]
        public void AMissingFileIsReportedAndReadsAsZeros()
        {
            string dir = GameFolder();
            byte[] blob = Encoding.UTF8.GetBytes("abc");
            var list = Concat(BitConverter.GetBytes(1), BitConverter.GetBytes(0), BitConverter.GetBytes(blob.Length), Str("/a.txt"));
            File.WriteAllBytes(Path.Combine(dir, "package.ifpk"), Concat(Encoding.UTF8.GetBytes("ifpack"), BitConverter.GetBytes(list.Length), list, blob));
            IVal.BasePath = dir;
            IVal.Text = new GLanguageEN().GetLanguage();
            IVal.Pack = new DPack("/package.ifpk");
            var output = new StringWriter();
            TextWriter old = Console.Out;
            Console.SetOut(output);
            try
            {
                Assert.Equal("abc", new IRWFile("\\a.txt").ReadMs(3));
                var missing = new IRWFile("\\b.txt");
                Assert.Null(missing.data);
                Assert.Equal(0, missing.ReadInt());
            }
            finally
            {
                Console.SetOut(old);
                IVal.Pack = null;
            }
            Assert.Contains("File not found:  \\b.txt", output.ToString());
        }
    }
}
