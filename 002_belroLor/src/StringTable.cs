using System.Collections.Generic;

namespace btFy13pd5uf4WC4h18
{
    /// <summary>
    /// 字符串表: 调用者传入的是表内的偏移量 (每条 4 + 2×长度)
    /// </summary>
    public class kgbOBx7BanbFa22Hp9
    {
        private static readonly Dictionary<int, string> table = new Dictionary<int, string>() {
            {0, "mods01"},
            {16, "ifpack"},
            {214, @"\s"},
            {264, "ifaccess"},
            {662, "SMain_Init_Text_1"},
            {748, "SMain_Init_Text_2"},
            {852, "SMain_Init_Text_3"},
            {1144, "Log_Info"},
            {1168, "Log_Ok"},
            {1198, "SMain_Script_Error_Title"},
            {1350, "ISprite_Load_Error"},
            {1522, "ISprite_Drawn"},
            {1610, "ISprite_Draw_Error"},
            {2658, "Logic error: "},
            {2908, "/"},
            {3044, "A"},
            {3050, "["},
            {3056, "]"},
            {3334, " loaded "},
            {3376, @"\\"},
            {3578, "[ISprite] Error "},
            {3614, @"^\D*(\d+\s*,\s*\d+\s*,\s*\d+).*"},
            {3680, @"^\D*(\d+).*"},
            {3706, @"\s*(.+?)\s*$"},
            {3734, "j"},
            {3740, "$1"},
            {3748, @"\\n|\n"},
            {3764, @"\\[cC]\[ *([\d\s]+,[\d\s]+,[\d\s]+)\]"},
            {3842, "[${1}]"},
            {3858, @"\\[sS]\[ *(\d{1,3}) *\]"},
            {3908, @"\\[iI]\[\s*([^\]]+)\]"},
            {3954, "no image"},
            {4146, "Startup"},
            {4164, "Creating V8 engine."},
            {4206, "V8 engine created "},
            {4246, "Console"},
            {4264, "if2dJFuc"},
            {4284, "if2dIInput"},
            {4308, "if2dIAudio"},
            {4332, "if2dIWeb"},
            {4352, "if2dIFont"},
            {4374, "if2dIVal"},
            {4394, "if2dJBmp"},
            {4414, "if2dJSprite"},
            {4440, "if2dJViewport"},
            {4470, "if2dJBCof"},
            {4492, "if2dIRWFile"},
            {4518, "if2dJDll"},
            {4538, @"\data\script"},
            {4566, "  "},
            {4574, "Mod script of "},
            {4606, "Script error : "},
            {4640, "The game script stopped on an error:"},
            {4716, "updateGame()"},
            {4744, "if2d"},
            {4756, "garnelix_null"},
            {4786, "garnelixexe"},
            {4812, "ui"},
            {4820, "table"},
            {4834, "iFMOD"},
            {4848, ".iFMO"},
            {4862, "NewMod"},
            {4878, "1.0"},
        };

        public static string ol99ukmDA(int offset)
        {
            return table[offset];
        }
    }
}

namespace belroLor
{
    public class StringTable
    {
        public static string Get(int offset)
        {
            return btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(offset);
        }
    }
}
