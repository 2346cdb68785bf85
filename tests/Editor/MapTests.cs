using GarneLix.Data;
using GarneLix.Root;
using Xunit;

namespace GarneLix.Tests.Editor
{
    // The data operations iFMapPlane (Contrl/iFMapPlane.xaml.cs) and iFMapPlaneARPG call on their map; the planes themselves are WPF.
    // CopyRectMap (and changeSize, which starts with it) copies each block and the triggers with RP.Copy, a BinaryFormatter
    // round trip (RP.cs:277) that reflects over the copied types' methods: DBlock.MakerRect (DBlock.cs:150, FrameworkElement),
    // DBlockARPG.MakerRect (DBlockARPG.cs:192) and DEvent.LeftText (Thickness) cannot load under Mono, so the maps copied here hold
    // no blocks and their triggers no events (DMap.cs:408-416, DMapARPG.cs:198 stop otherwise); PasteRectMap gets its blocks directly.
    public class MapTests
    {
        [Fact]
        public void ActMapResizeKeepsItsContentAtTheAnchoredSide()
        {
            var map = new DMap(20, 12);
            map.decorate[0, 0] = 7;
            map.background[19, 11] = 2;
            map.trigger.Add(ProjectKit.Trigger(1, 5, 4));
            map.enemys.Add(new DMap.DMapEnemy { index = 1, x = 6, y = 9 });

            map.changeSize(20, 14, 1); // iFMapSizeNS_onChangeSize: rows added on top
            Assert.Equal((7, 2), (map.decorate[0, 2], map.background[19, 13]));
            Assert.Equal(0, map.decorate[0, 0]);
            Assert.Equal((5, 6), (map.trigger[0].x, map.trigger[0].y));
            Assert.Equal(11, map.enemys[0].y);

            map.changeSize(23, 14, 3); // iFMapSizeWE_onChangeSize: columns added on the left
            Assert.Equal((7, 2), (map.decorate[3, 2], map.background[22, 13]));
            Assert.Equal((8, 9), (map.trigger[0].x, map.enemys[0].x));

            map.changeSize(20, 12, 0); // WMap: the top-left corner stays, the rest is cut
            Assert.Equal((20, 12), (map.level3.GetLength(0), map.level3.GetLength(1)));
            Assert.Equal(7, map.decorate[3, 2]);
            Assert.Equal(0, map.background[19, 11]);
            DProject.code = 105;
            var back = new DMap(20, 12);
            back.read(new ReadData(map.save()));
            Assert.Equal(map.save(), back.save());
        }

        [Fact]
        public void ActCopiedRectIsItsOwnAndPastingClipsAtTheEdge()
        {
            var map = new DMap(20, 12);
            map.background[2, 4] = 4;
            map.background[3, 4] = 5;
            map.trigger.Add(ProjectKit.Trigger(1, 0, 0));
            DMap part = map.CopyRectMap(2, 3, 2, 2); // sCopy_Click
            map.background[2, 4] = 9;
            map.trigger[0].x = 8;
            Assert.Equal((2, 2), (part.width, part.height));
            Assert.Equal((4, 5), (part.background[0, 1], part.background[1, 1]));
            Assert.Equal(0, part.trigger[0].x);

            part.level2[0, 0] = new DBlock(1, 5);
            map.PasteRectMap(part, 19, 10, false); // sPast_Click at the map's corner: what falls outside is dropped
            Assert.Equal(5, map.level2[19, 10].id);
            Assert.Equal(4, map.background[19, 11]);
            Assert.Equal(9, map.background[2, 4]);
            Assert.Equal(8, Assert.Single(map.trigger).x);
        }

        [Fact]
        public void TriggerIdsEnemiesAndEventCountOfBothMapKinds()
        {
            var act = new DMap(1, "マップ01");
            var arpg = new DMapARPG(1, "マップ01");
            foreach (DMapBase map in new DMapBase[] { act, arpg })
            {
                Assert.Equal((1, 1), (map.makeMaxTriggerId(), map.maxEnemyIndex()));
                map.trigger.Add(ProjectKit.Trigger(4, 1, 1));
                map.trigger.Add(ProjectKit.Trigger(2, 3, 1));
                Assert.Equal(5, map.makeMaxTriggerId()); // TMain / ePast give a new trigger this id
                Assert.Equal(2, map.FindTrigger(3, 1).id);
                Assert.Null(map.FindTrigger(1, 3));

                // addBlock with an enemy: the enemy on the cell is reused, else a new one gets the next index
                map.enemys.Add(new DMap.DMapEnemy { index = 3, x = 4, y = 4 });
                Assert.Equal(4, map.maxEnemyIndex());
                Assert.Same(map.enemys[0], map.findEnemyForXY(4, 4));
                Assert.Null(map.findEnemyForXY(4, 5));
            }

            // the free edition's 5-event gate (iFMapPlane.xaml.cs:406) counts map, block and inner-block triggers
            act.level1[0, 10].trigger = ProjectKit.Trigger(1, 0, 0);
            act.level3[5, 5] = new DBlock(1, 1) { inBlock = new DBlock(1, 2) { trigger = ProjectKit.Trigger(3, 0, 0) } };
            Assert.Equal(4, act.getEventCount());
            arpg.level2[1][0, 0] = new DBlockARPG(1, 1) { trigger = ProjectKit.Trigger(1, 0, 0) };
            arpg.level3[2][29, 16] = new DBlockARPG(1, 1) { inBlock = new DBlockARPG(1, 2) { trigger = ProjectKit.Trigger(3, 0, 0) } };
            Assert.Equal(4, arpg.getEventCount());
        }

        [Fact]
        public void ArpgMapResizeMovesPassability()
        {
            var map = new DMapARPG(30, 17);
            map.current[1, 1] = true;
            map.current[59, 33] = true;
            map.trigger.Add(ProjectKit.Trigger(1, 0, 0));
            map.enemys.Add(new DMap.DMapEnemy { index = 1, x = 0, y = 0 });

            map.changeSize(30, 19, 1); // rows added on top
            Assert.True(map.current[1, 5]);
            Assert.False(map.current[1, 1]);
            Assert.Equal((2, 2), (map.trigger[0].y, map.enemys[0].y));

            map.changeSize(32, 19, 3); // columns added on the left
            Assert.True(map.current[5, 5]);
            Assert.True(map.current[63, 37]);
            Assert.False(map.current[1, 5]);

            map.changeSize(31, 18, 0); // cut right and bottom
            Assert.Equal((62, 36), (map.current.GetLength(0), map.current.GetLength(1)));
            Assert.Equal((31, 18), (map.level3[1].GetLength(0), map.level3[1].GetLength(1)));
            Assert.True(map.current[5, 5]);
            DProject.code = 105;
            var back = new DMapARPG(30, 17);
            back.read(new ReadData(map.save()));
            Assert.Equal(map.save(), back.save());
        }

        [Fact]
        public void ArpgCopiedRectCarriesItsPassabilityAndPastingClipsAtTheEdge()
        {
            var map = new DMapARPG(30, 17);
            map.current[7, 9] = true; // lower-right quarter of cell (3, 4)
            DMapARPG part = map.CopyRectMap(3, 4, 2, 1); // sCopy_Click
            map.current[7, 9] = false;
            Assert.Equal((4, 2), (part.current.GetLength(0), part.current.GetLength(1)));
            Assert.True(part.current[1, 1]);

            part.level2[0][0, 0] = new DBlockARPG(0, 6);
            map.PasteRectMap(part, 29, 16, false);
            Assert.Equal(6, map.level2[0][29, 16].id);
            Assert.True(map.current[59, 33]);
            Assert.False(map.current[58, 32]);
            Assert.False(map.current[7, 9]);
        }
    }
}
