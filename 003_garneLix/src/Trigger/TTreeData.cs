/*
 * Tree node for a WPF tree view whose bindable properties raise PropertyChanged on each set. Nodes
 * reach their parent through fTD, which add sets, and their children through an
 * ObservableCollection. Setting IsCheckSelect or IsEnable pushes the value down to every
 * descendant and then recomputes the parent: a parent is checked when any child is checked, and
 * enabled only when all children are. While a child updates its parent it sets the parent's
 * isWait, which stops the parent from pushing its recomputed value back down over the siblings.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using GarneLix;

namespace GarneLix.Trigger
{
    public class TTreeData : INotifyPropertyChanged
    {
        #region    消息代理
        /// <summary>
        /// 消息代理
        /// </summary>
        public new event PropertyChangedEventHandler PropertyChanged;
        #endregion

        /// <summary>
        /// 父对象
        /// </summary>
        public TTreeData fTD;
        #region 属性
        /// <summary>
        /// Raw stored name; the Name getter substitutes a translated placeholder when it is null or
        /// empty.
        /// </summary>
        private string name;
        /// <summary>
        /// 菜单显示名
        /// </summary>
        private string displayName;
        /// <summary>
        /// 下级菜单
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<TTreeData> children;
        /// <summary>
        /// 是否展开
        /// </summary>
        private bool isExpanded;
        /// <summary>
        /// 是否选择（大）
        /// </summary>
        private bool isSelect;
        /// <summary>
        /// 是否启用
        /// </summary>
        private bool isEnable;
        /// <summary>
        /// 是否显示
        /// </summary>
        private Visibility visible;
        /// <summary>
        /// 是否选中（小）
        /// </summary>
        private bool isCheckSelect;
        /// <summary>
        /// 是否阻塞父级
        /// </summary>
        private bool isWait;
        /// <summary>
        /// 图标路径
        /// </summary>
        private string icon;
        #endregion
        /// <summary>
        /// 类型
        /// </summary>
        public int type;
        /// <summary>
        /// 数据
        /// </summary>
        public new object tag;
        public object tag2;

        #region 自动更新
        #region    属性名称
        /// <summary>
        /// 属性名称
        /// </summary>
        public string Icon
        {
            get { return icon; }
            set
            {
                icon = value;
                // Each setter stores the value first and then raises PropertyChanged with the
                // property's name; the null check skips raising when nothing is subscribed.
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Icon"));
            }
        }
        #endregion
        #region    属性名称
        /// <summary>
        /// 属性名称
        /// </summary>
        public string DisplayName
        {
            get { return displayName; }
            set
            {
                displayName = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("DisplayName"));
            }
        }
        #endregion
        #region    属性名称
        /// <summary>
        /// 属性名称
        /// </summary>
        public string Name
        {
            // Null and "" both read as the translated placeholder, so the label is not blank,
            // while the field keeps the empty value.
            get { if (name == null || name == "") return Root.RF.T("未命名"); else return name; }
            set
            {
                name = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Name"));
            }
        }
        #endregion
        #region    属性名称
        /// <summary>
        /// 属性名称
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<TTreeData> Children
        {
            get { return children; }
            set
            {
                // Unlike add, assigning a new collection does not set fTD on its children, so
                // their check and enable changes reach this node only if fTD was set elsewhere.
                children = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Children"));
            }
        }
        #endregion
        #region    属性名称
        /// <summary>
        /// 属性名称
        /// </summary>
        public bool IsExpanded
        {
            get { return isExpanded; }
            set
            {
                isExpanded = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("IsExpanded"));
            }
        }
        #endregion
        #region    属性名称
        /// <summary>
        /// 属性名称
        /// </summary>
        public bool IsSelected
        {
            get { return isSelect; }
            set
            {
                isSelect = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("IsSelected"));
            }
        }
        #endregion
        #region    属性名称
        /// <summary>
        /// 属性名称
        /// </summary>
        public bool IsCheckSelect
        {
            get { return isCheckSelect; }
            set
            {
                isCheckSelect = value;
                // Pushes the new state down first; CheckChild returns at once if this node has no
                // children collection or is itself being updated by a child (isWait).
                CheckChild(isCheckSelect, this);
                if (fTD != null)
                {
                    // isWait on the parent keeps the parent's own setter from cascading the value
                    // back down to this node's siblings while it is recomputed.
                    fTD.isWait = true;
                    // Checking a child checks the parent, and through the parent's setter each
                    // ancestor up to the root.
                    if (isCheckSelect) fTD.IsCheckSelect = true;
                    else
                    {
                        // On uncheck the parent stays checked if any sibling still is; e.g. with A
                        // checked and B just unchecked, yns becomes true and the parent remains
                        // checked.
                        bool yns = false;
                        for (int i = 0; i < fTD.children.Count; i++)
                        {
                            if (fTD.children[i].isCheckSelect)
                            {
                                yns = true;
                                break;
                            }
                        }
                        fTD.IsCheckSelect = yns;
                    }
                    // Cleared afterwards so a later direct change to the parent cascades down
                    // again.
                    fTD.isWait = false;
                }
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("IsCheckSelect"));
            }
        }
        #endregion
        #region    属性名称
        /// <summary>
        /// 属性名称
        /// </summary>
        public Visibility Visible
        {
            get { return visible; }
            set
            {
                visible = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Visible"));
            }
        }
        #endregion
        /// <summary>
        /// 向上展开
        /// </summary>
        /// <param name="td"></param>
        public void doExpanded(TTreeData td)
        {
            // Acts on the argument, not this: marks td expanded, then recurses through fTD up to
            // the root so every ancestor is expanded too.
            td.IsExpanded = true;
            if (td.fTD != null) doExpanded(td.fTD);
        }
        #region    属性名称
        /// <summary>
        /// 属性名称
        /// </summary>
        public bool IsEnable
        {
            get { return isEnable; }
            set
            {
                isEnable = value;
                // Same order as IsCheckSelect: descendants take the value first, then the parent
                // is recomputed under isWait.
                EnableChild(isEnable, this);
                if (fTD != null)
                {
                    fTD.isWait = true;
                    // A parent is enabled only when every child is; e.g. three children with one
                    // disabled give yns false, disabling the parent, and its setter repeats this
                    // up the ancestors.
                    bool yns = true;
                    for (int i = 0; i < fTD.children.Count; i++)
                    {
                        if (!fTD.children[i].isEnable)
                        {
                            yns = false;
                            break;
                        }
                    }
                    fTD.IsEnable = yns;
                    fTD.isWait = false;
                }
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("IsEnable"));
            }
        }
        /// <summary>
        /// 添加对象
        /// </summary>
        public void add(TTreeData ttd)
        {
            // Linking the parent before adding is what lets the new child's check and enable
            // setters reach this node.
            ttd.fTD = this;
            children.Add(ttd);
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs("Children"));
        }
        #endregion
        /// <summary>
        /// 勾选下级
        /// </summary>
        void CheckChild(bool select, TTreeData data)
        {
            // Tests isWait of the node running the cascade, not of data.
            if (data.children == null || isWait) return;
            for (int i = 0; i < data.Children.Count; i++)
            {
                TTreeData temp = data.Children[i];
                if (temp != null)
                {
                    // Goes through the property, so the child's setter also cascades further down
                    // and recomputes this node as its parent.
                    temp.IsCheckSelect = select;
                    CheckChild(select, temp);
                }
            }
        }
        #endregion
        /// <summary>
        /// 寻找本对象在父级地址
        /// </summary>
        public int FindIndex()
        {
            // Returns -2 with no parent or when not found among the parent's children, -1 for an
            // only child, otherwise the index; e.g. first of three gives 0, a sole child gives -1.
            if (fTD == null) return -2;
            for (int i = 0; i < fTD.children.Count; i++)
            {
                if (fTD.children[i] == this)
                {
                    if (i == 0 && fTD.children.Count == 1)
                    {
                        return -1;
                    }
                    return i;
                }
            }
            return -2;
        }
        #region    构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public TTreeData()
        {
            // IsCheckSelect is assigned while children is still null and fTD unset, so CheckChild
            // returns at once and no parent is touched; nodes start enabled, unchecked, collapsed,
            // visible and of type 0.
            isWait = false;
            type = 0;
            isSelect = false;
            isEnable = true;
            IsCheckSelect = false;
            visible = Visibility.Visible;
            children = new System.Collections.ObjectModel.ObservableCollection<TTreeData>();
        }
        public IEnumerable<TTreeData> eachThis()
        {
            // Pre-order depth-first walk: this node, then each child's whole subtree in order; for
            // root R with children A (child A1) and B, the order is R, A, A1, B.
            yield return this;
            for (int i = 0; i < Children.Count; i++)
            {
                foreach (TTreeData k in Children[i].eachThis())
                {
                    yield return k;
                }
            }
        }
        #region    启用下级
        /// <summary>
        /// 启用下级
        /// </summary>
        void EnableChild(bool enable, TTreeData data)
        {
            // Same early exit as CheckChild: no children collection, or this node is waiting on a
            // child's update.
            if (data.children == null || isWait) return;
            for (int i = 0; i < data.Children.Count; i++)
            {
                TTreeData temp = data.Children[i];
                if (temp != null)
                {
                    // Runs the child's IsEnable setter, which cascades further down and recomputes
                    // this node from all its children.
                    temp.IsEnable = enable;
                    EnableChild(enable, temp);
                }
            }
        }
        #endregion
        #endregion
    }
}
