/*
 * Holds the signed-in user's account data and derives a membership flag and an avatar address from
 * it.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using GarneLix.Root;

namespace GarneLix.Data
{
    public class DUser
    {
        /// <summary>
        /// A buyTime of -1 means inactive and -999 means active without expiry. Any other value
        /// counts as active only while it is greater than RF.GetTimePHP().
        /// </summary>
        public bool isActivity
        {
            get
            {
                if (buyTime == -1)
                {
                    return false;
                }
                else if (buyTime == -999)
                {
                    return true;
                }
                else if (buyTime > RF.GetTimePHP())
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }


        /// <summary>
        /// Returns null while uid is negative, as it is after construction with uid -1; otherwise
        /// returns an avatar address built from uid.
        /// </summary>
        public string face
        {
            get
            {
                if (uid < 0)
                {
                    return null;
                }
                else
                {
                    return "http://usercenter.example/FXStudio/plugins/userCenter/avatar/" + uid + "/big.jpg";
                }
            }
        }

        public int uid;
        public string username;
        public int fb;

        //有效期
        public int buyTime;
        //会员月数
        public int months;
        public string token;

        public int isRN;
        public List<int> buyItems;
        /// <summary>
        /// The defaults describe a signed-out user: uid -1, empty name and token, and buyTime 0.
        /// </summary>
        public DUser()
        {
            uid = -1;
            username = "";
            fb = 0;
            buyTime = 0;
            months = 0;
            token = "";
            isRN = 0;
            buyItems=new List<int>();
        }
    }
}
