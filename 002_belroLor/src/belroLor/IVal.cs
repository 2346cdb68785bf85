using System.Collections.Generic;
using System.Drawing;
using Emgu.CV;

namespace belroLor
{
    /// <summary>
    /// 全局变量
    /// </summary>
    public class IVal
    {
        public static bool DEBUG = false;
        public static string BasePath = "";
        public static int Language = 1;
        public static Dictionary<string, string> Text;
        public static DMods Mod;
        public static DPack Pack;
        public static Game mainGame;
        public static SceneBase scene;

        //显示列表与贴图
        public static IBox BOX = new IBox();
        public static Dictionary<Bitmap, int> TextureMap = new Dictionary<Bitmap, int>();
        public static int TextureFuc = 0;
        public static bool Desync = false;
        public static int FPS = 60;

        //字体
        public static System.Drawing.FontFamily Font = System.Drawing.FontFamily.GenericSansSerif;
        public static int FontSize = 16;
        public static int[] FontColor = { 255, 255, 255, 255 };

        //游戏尺寸与屏幕尺寸
        public static int GWidth, GHeight;
        public static int SWidth, SHeight, SLong;
        public static int SType = 0;
        public static float SZoomX = 1, SZoomY = 1, SZoomFX = 1, SZoomFY = 1;
        public static int SceneDX, SceneDY, GameDX, GameDY;
        public static Rectangle SceneRect;
        public static float XRATIO, YRATIO, XSCENERATION, YSCENERATION;

        //视频
        public static VideoCapture VideoCapture;
        public static Mat VoideoMat;
        public static Bitmap VoideoBitmap;
        public static ISprite Voideo;
        public static System.Windows.Media.MediaPlayer VoideoSound;
    }
}
