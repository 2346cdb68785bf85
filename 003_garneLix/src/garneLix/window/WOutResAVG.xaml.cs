using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Forms;
using GarneLix.Contrl;
using GarneLix.Data;
using GarneLix.Trigger;

namespace GarneLix.window
{
    /// <summary>
    /// WOutResAVG.xaml 的交互逻辑：把 AVG 工程选中的动画、音频、图片导出为资源包（WInResAVG 读入）
    /// </summary>
    public partial class WOutResAVG : WToolsBase
    {
        public WOutResAVG()
        {
            this.InitializeComponent();
        }

        private void WToolsBase_Loaded(object sender, RoutedEventArgs e)
        {
            r5.initAnim(Root.RV.NowSettingAVG.setAnim);
            r6.init(iFResTreeView.TreeType.AUDIO, Root.RV.NowRes);
            r8.init(iFResTreeView.TreeType.PIC, Root.RV.NowRes);
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            SaveFileDialog sf = new SaveFileDialog();
            sf.AddExtension = true;
            sf.Filter = "资源文件(*.ires)|*.ires";
            sf.Title = Root.RF.T("保存资源文件");
            if (sf.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string path = sf.FileName;
                DOutRes dor = makeOutRes();
                dor.name = name.Text;
                dor.msg = msg.Text;
                Root.WriteData.writeFile(dor.write(), path);
                System.Windows.MessageBox.Show(this, Root.RF.T("输出成功！"), Root.RF.T("提示"));
                Process.Start(Path.GetDirectoryName(path));
            }
        }

        DOutRes makeOutRes()
        {
            DOutRes dr = new DOutRes();
            long pos = 0;
            List<byte> listByte = new List<byte>();
            dr.blockDir = new DTreeBase("");
            dr.decorateDir = new DTreeBase("");
            dr.actorDir = new DTreeBase("");
            dr.iconDir = new DTreeBase("");

            dr.animationDir = new DTreeBase(Root.RF.T("动画"));
            foreach (TTreeData tt in WOutResARPG.eachTree(r5.getTreeData()[0], dr.animationDir))
            {
                if (tt.tag != null && tt.IsCheckSelect)
                {
                    DResAnimBase rs = tt.tag as DResAnimBase;
                    dr.res.resAnim.Add(rs);
                    string dir = Root.RV.WorkPath + "res/animation/" + rs.file.Substring(0, rs.file.LastIndexOf('/') + 1);
                    if (rs is DResAnimFrame)
                    {
                        WOutResARPG.writeFile(Root.RV.WorkPath + "res/animation/" + rs.file, ref pos, listByte, dr.fileList);
                    }
                    else if (rs is DResAnimParticle)
                    {
                        foreach (string f in (rs as DResAnimParticle).files)
                        {
                            WOutResARPG.writeFile(dir + f.Substring(f.LastIndexOf('/') + 1), ref pos, listByte, dr.fileList);
                        }
                    }
                }
            }

            dr.audioDir = new DTreeBase(Root.RF.T("音频"));
            foreach (TTreeData tt in WOutResARPG.eachTree(r6.getTreeData()[0], dr.audioDir))
            {
                if (tt.tag != null && tt.IsCheckSelect)
                {
                    WOutResARPG.writeFile(tt.tag as string, ref pos, listByte, dr.fileList);
                }
            }

            dr.picDir = new DTreeBase(Root.RF.T("图片"));
            foreach (TTreeData tt in WOutResARPG.eachTree(r8.getTreeData()[0], dr.picDir))
            {
                if (tt.tag != null && tt.IsCheckSelect)
                {
                    WOutResARPG.writeFile(tt.tag as string, ref pos, listByte, dr.fileList);
                }
            }

            dr.pack = listByte.ToArray();
            return dr;
        }
    }
}
