/*
 * Supplies the Japanese text table that the game looks up by key: numbered dialogue lines
 * "lgt0001" to "lgt0016", plus window, log, script-error and sprite messages. The keys match those
 * of the English table, so a lookup by key finds an entry whichever table is loaded.
 */
using System.Collections.Generic;
namespace belroLor
{
    /// <summary>
    /// Each GetLanguage call builds and returns a new dictionary, so callers may keep or change
    /// their copy without affecting later calls.
    /// </summary>
    public class GLanguageCH : GLanguage
    {
        /// <summary>
        /// Any of the string values may contain "\n" line breaks, and several entries are joined
        /// with "+", which the compiler combines into one constant. "Game_OnWindowTitle_Text_1"
        /// holds a composite-format placeholder "{0:F0}" for string.Format, which prints a number
        /// with no decimals, so a frame rate of 59.7 shows as "60". The key "lgt0011" is also read
        /// by IBitmap when it logs an image that failed to load.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override Dictionary<string, string> GetLanguage()
        {
            // This is a collection initializer, so every entry goes through Dictionary.Add. A
            // repeated key would make this call throw ArgumentException. Keys are case-sensitive.
            return new Dictionary<string, string>() {
                {"lgt0001",
                "ここでセーブすることはできません。\n"+
                "セーブ地点では自動でセーブが行われます。"},
                {"lgt0002",
                "まだ生きてた か 、手をわずらわせるわねぇ\n"+
                "まあいい 始末したのは 空前の霊遊戯…\n"+
                "人の空だ…\n"+
                "空中を塗り替えてやったわ"},
                {"lgt0003",
                "堂々と"},
                {"lgt0004",
                "まさか絶対なぞあるはずがなかった\n"+
                "絶対に倒される日があるなんて 思いもしなかった…"},
                {"lgt0005",
                "隔ッ怨ッ鑑ッ侃ッ巌ッ観ッ岩……もう終わりだ\n"+
                "終わりなんだ 私たちは永久に立ち直れない\n"+
                "地獄にいる そして地獄に死ぬ\n"+
                "和解も…出れる見通しもない\n"+
                "ああ 私は狂っている 助けて…"}, //5
                {"lgt0006",
                "なんだここは…"},
                {"lgt0007",
                "ここは一体 いや、誰なんだ？"},
                {"lgt0008",
                "工場の振動が嫌に響いてやがる"},
                {"lgt0009",
                "てめぇ、見つけたぜ。"},
                {"lgt0010",
                "痛いか？\n"+
                "痛いだろ…\n"+
                "痛いに決まっている…\n"+
                "あなたも痛いんですよ"}, //10
                {"lgt0011",
                "やったのは私…やったのはすべて私…\n"+
                "私達皆が恨みをいだくことになるすべて…"},
                {"lgt0012",
                "恨み\n"+
                "…差し出しなさい、復讐のために\n"+
                "…受け取りなさい、無事を願って…\n"+
                "んん、あなたはどこ？"},
                {"lgt0013",
                "いやああああああああああ！"},
                {"lgt0014",
                "全滅させるわ！"},
                {"lgt0015",
                "是非お教え下さいませ！"}, //15
                {"lgt0016",
                "背後に注意だぞ。"},
                {"Game_OnResize_Load_Ok", "ウィンドウと OpenGL の準備ができました。"},
                {"Game_OnResize_Load_Error", "ウィンドウで OpenGL を設定できませんでした。"},
                {"Game_OnWindowTitle_Text_1", "belroLor  FPS {0:F0}  スプライト "},
                {"Game_OnWindowTitle_Text_2", " / "},
                {"Game_OnLoad_Message1", "ゲームのファイルが壊れているか、見つかりません (game.ifaccess)。"},
                {"Game_OnLoad_Message1_Title", "belroLor"},
                {"找不到指定文件", "ファイルが見つかりません:"},
                {"SMain_Init_Text_1", "belroLor ゲームプレイヤー"},
                {"SMain_Init_Text_2", "スクリプト: JavaScript (ClearScript V8)"},
                {"SMain_Init_Text_3", "ゲームログ: スクリプトの出力とエラーを表示します。"},
                {"Log_Info", "[INFO] "},
                {"Log_Ok", " [OK]"},
                {"SMain_Script_Error_Title", "スクリプトエラー"},
                {"ISprite_Load_Error", "スプライトの画像を読み込めませんでした。"},
                {"ISprite_Drawn", "描画されたスプライト"},
                {"ISprite_Draw_Error", "スプライトに画像を描画できませんでした。"},
            };
        }
    }
}
