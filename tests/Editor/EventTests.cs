using System.Collections.Generic;
using GarneLix.Data;
using GarneLix.Root;
using Xunit;

namespace GarneLix.Tests.Editor
{
    // DEvent.ToString (the event list line) does not run under Mono: the method cannot be compiled because it reads RE.EText
    // (RE holds WPF Colors) and calls RF.T (Application.Current). So these tests stop at read/write and DeepText.
    public class EventTests
    {
        static DEvent Ev(short code, DEvent parent, params string[] args)
        {
            var e = new DEvent(parent, parent != null) { code = code, args = args };
            return e;
        }

        [Fact]
        public void NestedEventsOfACommonEventComeBackFromItsBytes()
        {
            DSet.DSetEvent common = new DSet.DSetEvent(EditorData.Blank) { id = 7, name = "door", autoRun = true };
            common.logic.items.Add(new DIfItem { type = 1, num1Index = 3, fuc = 2, num2 = "5" });
            DEvent branch = Ev(203, null, "1", "0");
            branch.events = new List<DEvent>();
            DEvent when = Ev(2031, branch);
            when.events = new List<DEvent>();
            Ev(101, when, "0", "1", "", "hello");
            Ev(-77, when);
            common.events.Add(branch);
            common.events.Add(Ev(209, null));
            byte[] bytes = common.write();

            var back = new DSet.DSetEvent(new ReadData(bytes));
            Assert.Equal(new object[] { 7, "door", true, false }, new object[] { back.id, back.name, back.autoRun, back.isParallel });
            Assert.Equal(3, back.logic.items[0].num1Index);
            DEvent when2 = back.events[0].events[0];
            Assert.Equal(new short[] { 101, -77 }, new[] { when2.events[0].code, when2.events[1].code });
            Assert.Equal("hello", when2.events[0].args[3]);
            Assert.Same(when2, when2.events[1].parent);
            Assert.Null(back.events[1].events);              // "no child list" is kept apart from an empty one
            Assert.Equal("│  └─ ", when2.events[1].DeepText); // the tree drawing of the event list
            Assert.Equal("│  │  ", when2.events[0].DeepText);
            Assert.Equal(bytes, back.write());
        }

        [Fact]
        public void ConditionsKeepTheirRowsInBinaryAndInEventArgs()
        {
            var dif = new DIf { type = 1, haveElse = false };
            dif.items.Add(new DIfItem { type = 2, num1Index = 4, fuc = 3, type2 = 1, num2 = "x", num2Index = 9 });
            dif.items.Add(new DIfItem { type = 0, num1Index = 1 });
            var back = new DIf(new ReadData(dif.write()));
            Assert.Equal(1, back.type);
            Assert.False(back.haveElse);
            Assert.Equal(2, back.items.Count);
            Assert.Equal(dif.write(), back.write());

            // TIf keeps each condition row in a DEvent's args as one 'Φ'-joined string
            string arg = DIfItem.if2s(dif.items[0]);
            DIfItem row = DIfItem.s2DifItem(arg);
            Assert.Equal(new object[] { 2, 4, 3, 1, "x", 9 }, new object[] { row.type, row.num1Index, row.fuc, row.type2, row.num2, row.num2Index });
        }
    }
}
