/*
 * Names a destination as a map id or story id plus an x, y position. It is resolved against the
 * current project according to its game type.
 */
using GarneLix.Root;
using GarneLix.DataAvg;

namespace GarneLix.Data
{
    /// <summary>
    /// 地图选择类
    /// </summary>
    public class DMapSelect
    {
        public int id;
        public int x;
        public int y;
        /// <summary>
        /// Defaults to the first map of the current project: the regular map list for game type 0,
        /// the ARPG list for type 1. Other types leave id at 0. An empty list makes the index
        /// throw.
        /// </summary>
        public DMapSelect()
        {
            if (RV.NowProject.gameType == 0)
                id = RV.NowProject.maps[0].id;
            else if(RV.NowProject.gameType == 1)
                id = RV.NowProject.mapsARPG[0].id;
            x = 0;
            y = 0;
        }
        public DMapSelect(int id, int x = 0, int y = 0)
        {
            this.id = id;
            this.x = x;
            this.y = y;
        }
        /// <summary>
        /// An id of -1 needs no lookup and shows the coordinates directly. Otherwise the id is
        /// resolved by game type; a missing target gives the not-set label, and a game type other
        /// than 0 to 2 gives an empty string.
        /// </summary>
        public override string ToString()
        {
            string name = "";
            if(id == -1)
            {
                name = RF.T("引数で指定") + x.ToString() + "," + y.ToString();
                return name;
            }
            if (RV.NowProject.gameType == 0)
            {
                DMap map = RV.NowProject.findMap(id);
                if (map==null)
                    name = RF.T("未設定");
                else
                    name = map.name + "の" + x.ToString() + "," + y.ToString() + "に設定";
            }
            else if (RV.NowProject.gameType == 1)
            {
                DMapARPG map = RV.NowProject.findMapARPG(id);
                if (map == null)
                    name = RF.T("未設定");
                else
                    name = map.name + "の" + x.ToString() + "," + y.ToString() + "に設定";
            }
            else if (RV.NowProject.gameType == 2)
            {
                // Stories have no position, so x and y are not shown here.
                DStory story = RV.NowProject.findStory(id);
                if (story == null)
                    name = RF.T("未設定");
                else
                    name = story.id + "：" + story.name;
            }
            return name;
        }
    }
}
