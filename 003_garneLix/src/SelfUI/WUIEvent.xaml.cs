using System.Collections.Generic;
using System.Windows;
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.SelfUI.Data;

namespace GarneLix.SelfUI
{
    /// <summary>
    /// 编辑控件的执行事件
    /// </summary>
    public partial class WUIEvent : GarneLix.window.WToolsBase
    {
        List<DEvent> events;
        DUIDO data;

        public WUIEvent(List<DEvent> events, DUIDO data)
        {
            InitializeComponent();
            this.events = RP.Copy(events);
            this.data = data;
            eventList.init(null, this.events);
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            data.eventEvents = events;
            DialogResult = true;
        }
    }
}
