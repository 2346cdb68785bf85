/*
 * Builds editor rows that let a user set a short value for each item id in a shared dictionary.
 * iFSetState.init creates one iFSetContrl2 per DSetState, seeding it from the dictionary. Each
 * button click cycles the row's value and raises onSelect, which iFSetState writes back into that
 * same dictionary before calling win.edit(). iFSetContrl1 is a separate row type that reports a
 * number box's value, the row id and its tag.
 */
using GarneLix.Data;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace GarneLix.Contrl
{
    /// <summary>
    /// iFSetContrl2.xaml 的交互逻辑
    /// </summary>
    public partial class iFSetContrl2 : UserControl
    {
        public delegate void iFDelegate(short tp, short id);
        public event iFDelegate onSelect;

        string text;
        short type;
        short id;
        /// <summary>
        /// The fields are assigned before InitializeComponent because WPF raises Initialized during
        /// that call, and Grid_Initialized reads them.
        /// </summary>
        public iFSetContrl2(string name, short tp,short id)
        {
            this.text = name;
            this.type = tp;
            this.id = id;
            InitializeComponent();
        }
        private void Grid_Initialized(object sender, EventArgs e)
        {
            name.Content = id + "." + text;
            bt.Content = tp2S(type);
        }

        public void setText(string str)
        {
            // The stored text keeps the id prefix, so a later setText call builds its label from
            // the new string rather than re-prefixing the old one.
            text = id + "." + str;
            name.Content = text;
        }

        private string tp2S(short tp)
        {
            if (tp == 2)
            {
                return "开关";
            }
            else if (tp == 1)
            {
                return "开";
            }
            else
            {
                return "关";
            }
        }

        public bool isOne = false;
        /// <summary>
        /// Each click advances type and wraps it, cycling 0,1,0 when isOne is true and 0,1,2,0
        /// otherwise. A row created with 2 and isOne true goes to 3, which is above 1, so it
        /// becomes 0.
        /// </summary>
        private void bt_Click(object sender, RoutedEventArgs e)
        {
            type++;
            if (isOne)
            {
                if (type > 1)
                {
                    type = 0;
                }
            }
            else
            {
                if (type > 2)
                {
                    type = 0;
                }
            }
            bt.Content = tp2S(type);
            onSelect?.Invoke(type, id);
        }

    }
    /// <summary>
    /// iFSetContrl.xaml 的交互逻辑
    /// </summary>
    public partial class iFSetContrl1 : UserControl
    {
        public delegate void iFDelegate(short num,short id,bool tag);
        public event iFDelegate onSelect;

        string text;
        short value;
        /// <summary>
        /// This stays true only while Initialized assigns num.Value, so that setup assignment does
        /// not raise onSelect.
        /// </summary>
        bool init = false;
        public short id;
        public bool tag = false;
        public iFSetContrl1(string text,short value,short id)
        {
            this.text = text;
            this.value = value;
            this.id = id;
            InitializeComponent();
        }
        public void setText(string text)
        {
            this.text = id + "." + text;
            name.Content = this.text;
        }

        private void UserControl_Initialized(object sender, EventArgs e)
        {
            init = true;
            name.Content = id + "."+text;
            num.Value = value;
            init = false;
        }

        private void num_OnValueChanged(iFNumberBox sender)
        {
            if (!init)
            {
                // The number box value is cast to short, which can truncate or wrap values outside
                // short's range.
                onSelect?.Invoke((short)num.Value,id,tag);
            }
        }
    }

    /// <summary>
    /// iFSetState.xaml 的交互逻辑
    /// </summary>
    public partial class iFSetState : UserControl
    {
        List<DSetState> data;
        Dictionary<short, short> set;
        Dictionary<short, iFSetContrl2> ctrls;
        public bool isOne = false;
        GarneLix.window.WSetting win;
        public iFSetState()
        {
            isOne = false;
            ctrls = new Dictionary<short, iFSetContrl2>();
            InitializeComponent();
        }
        /// <summary>
        /// isOne must be set before this call because each row copies it only when it is created.
        /// Duplicate ids in data make ctrls.Add throw.
        /// </summary>
        public void init(List<DSetState> data, Dictionary<short, short> set,GarneLix.window.WSetting win)
        {
            this.data = data;
            this.set = set;
            this.win = win;
            ctrls.Clear();
            panel.Children.Clear();
            for (int i = 0; i < data.Count; i++)
            {
                iFSetContrl2 ctrl = null;
                if (set.ContainsKey(data[i].id))
                {
                    ctrl = new iFSetContrl2(data[i].name, set[data[i].id], data[i].id);
                    ctrl.isOne = isOne;
                } else
                {
                    // An id that has no entry in set starts at 0, but it is added to set only
                    // after its first click.
                    ctrl = new iFSetContrl2(data[i].name, 0, data[i].id);
                    ctrl.isOne = isOne;
                }
                ctrl.onSelect += Ctrl_onSelect;
                ctrls.Add(data[i].id,ctrl);
                panel.Children.Add(ctrl);
            }
        }

        /// <summary>
        /// This changes the dictionary passed to init in place, so the caller sees the new value
        /// before win.edit() runs.
        /// </summary>
        private void Ctrl_onSelect(short tp,short id)
        {
            if (set.ContainsKey(id))
            {
                set[id] = tp;
            }
            else
            {
                set.Add(id, tp);
            }
            if (win != null)
            {
                win.edit();
            }
        }

        public void changeText(short id,string name)
        {
            // An id that init did not create throws KeyNotFoundException.
            ctrls[id].setText(name);
        }
    }
}
