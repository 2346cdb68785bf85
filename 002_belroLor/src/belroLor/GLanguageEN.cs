/*
 * Supplies the English text table, using the same keys as the Japanese table: numbered dialogue
 * lines "lgt0001" to "lgt0016" and messages for window setup, the title bar, loading, the log,
 * script errors and sprites. The game chooses one table and reads text from it by key, so a key
 * must exist here and in the Japanese table to be found in either language.
 */
using System.Collections.Generic;
namespace belroLor
{
    /// <summary>
    /// Overrides GLanguage.GetLanguage, so code that holds a GLanguage reference gets English text
    /// when this subclass is the one created.
    /// </summary>
    public class GLanguageEN : GLanguage
    {
        /// <summary>
        /// The "\n" in dialogue values splits them into display lines, so line length is decided
        /// here rather than wrapped by the caller. For example, "lgt0010" yields four lines.
        /// "Game_OnWindowTitle_Text_1" ends in a space and is followed by
        /// "Game_OnWindowTitle_Text_2" (" / "), so the title can be assembled as text, count,
        /// separator, count. "{0:F0}" rounds the frame rate to a whole number.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override Dictionary<string, string> GetLanguage()
        {
            // A new dictionary is built on every call, so a caller must cache it to avoid
            // rebuilding it. Adding a key that already appears makes Dictionary.Add throw
            // ArgumentException at run time, not at compile time.
            return new Dictionary<string, string>() {
                {"lgt0001",
                "You can not save the game on this point.\n"+
                "Save files are automatically saved at Save Point."},
                {"lgt0002",
                "You're still alive. I'm not gonna\n"+
                "let th... Well, there is nothing...\n"+
                "Under the sky, now...\n"+
                "I disfigured the skies."},
                {"lgt0003",
                "Git Gud.."},
                {"lgt0004",
                "We had not been together for a\n"+
                "vert long moment...\n"+
                "Huhuhu."},
                {"lgt0005",
                "What have we done...\n"+
                "We have to do this \n" +
                "again. Becouse\n" +
                "we are prisoners of the game. \n" +
                "Like the Groun Hog Day."}, //5
                {"lgt0006",
                "what the..."},
                {"lgt0007",
                "What is this place..."},
                {"lgt0008",
                "I can feel the vibration of the factory."},
                {"lgt0009",
                "You cheeky monkey, \n"+
                "I found your weakness..."},
                {"lgt0010",
                "Does it hurt?\n"+
                "Does it hurt?\n"+
                "I know it hurts \n"+
                "---you as much as me."}, //10
                {"lgt0011",
                "I did them, I made them\n"+
                "the all my folk will regret forever."},
                {"lgt0012",
                "Ibarada \n"+
                "--A Desire to Take Everything from\n"+
                "  You and to Give Them to\n"+
                "  Others without Sharing a Part of Joy.\n"+
                "\n where are you now..."},
                {"lgt0013",
                "What a pity!"},
                {"lgt0014",
                "Intruders until exclusion!"},
                {"lgt0015",
                "You have to teach me your\n"+
                "tactics that beat me!"}, //15
                {"lgt0016",
                "Watch your back."},
                {"Game_OnResize_Load_Ok", "Window and OpenGL ready."},
                {"Game_OnResize_Load_Error", "The window could not set up OpenGL."},
                {"Game_OnWindowTitle_Text_1", "belroLor  FPS {0:F0}  sprites "},
                {"Game_OnWindowTitle_Text_2", " / "},
                {"Game_OnLoad_Message1", "This game's files are damaged or missing (game.ifaccess)."},
                {"Game_OnLoad_Message1_Title", "belroLor"},
                {"找不到指定文件", "File not found:"},
                {"SMain_Init_Text_1", "belroLor game player"},
                {"SMain_Init_Text_2", "Scripts: JavaScript (ClearScript V8)"},
                {"SMain_Init_Text_3", "Game log: script output and errors follow."},
                {"Log_Info", "[INFO] "},
                {"Log_Ok", " [OK]"},
                {"SMain_Script_Error_Title", "Script error"},
                {"ISprite_Load_Error", "The sprite's image could not be loaded."},
                {"ISprite_Drawn", "drawn sprite"},
                {"ISprite_Draw_Error", "The image could not be drawn into the sprite."},
            };
        }
    }
}
