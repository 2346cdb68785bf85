/*
 * Represents one chapter of an AVG story, which holds either a flat event list in code mode or a
 * list of regions. The binary reader constructor and WriteData use the same field order: id, name,
 * isHard, fid, order, a count, then either events or regions as chosen by isHard.
 */
using System;
using System.Collections.Generic;
using GarneLix.Root;
using GarneLix.Data;

namespace GarneLix.DataAvg
{
	// AVG 的一个章节实体
	[Serializable]
	public class DStory : DMapBase
	{
		/// <summary>
		/// Chooses which list is serialized, so only one of events or regions survives a save and
		/// load.
		/// </summary>
		public bool isHard; // 是否是代码模式，如果是代码模式，那么下面这个只用到events
		public List<DEvent> events; // 事件列表
		public List<DRegion> regions; // 区番列表，绑定识别图
		
		public DStory(short id)
		{
			this.id = id;
			
			name = Root.RF.T("章节") + "#" + id;
			isHard = false;
			fid = -1;
			order = 0;
			
			events = new List<DEvent>();
			regions = new List<DRegion>();

			// A new chapter starts with one type-0 region that has an empty event list.
			DRegion rg = new DRegion(null, false);
			rg.type = 0;
			rg.events = new List<DEvent>();
			regions.Add(rg);
		}
		
		
		public DStory(Root.ReadData rd)
		{
			events = new List<DEvent>();
			regions = new List<DRegion>();
			id = rd.ReadShort();
			name = rd.ReadString();
			isHard = rd.ReadBool();
			fid = rd.ReadShort();
			order = rd.ReadShort();
			
			// The count is read before the branch and applies to events or regions depending on
			// isHard, matching WriteData.
			int size = rd.ReadInt();
			if (isHard)
			{
				for (int i = 0; i < size; i++)
				{
					DEvent e = new DEvent(null, false);
					e.read(rd);
					events.Add(e);
				}
			}
			else
			{
				for (int i = 0; i < size; i++)
				{
					DRegion r = new DRegion(rd);
					regions.Add(r);
				}
			}
			

		}
		
		// 回滚 在undo/redo中使用
		public void Revoke(DStory story)
		{
			// Takes the other story's lists by reference, so later edits to either story affect
			// both.
			events = story.events;
			regions = story.regions;
		}
		
		// 返回数据
		public byte[] WriteData()
		{
			WriteData bt = new WriteData();
			bt.aShort(id);
			bt.aString(name);
			bt.aBool(isHard);
			bt.aShort(fid);
			bt.aShort(order);
			if(isHard)
			{
				bt.aInt(events.Count);
				for (int i = 0; i < events.Count; i++)
				{
					// Each child writes its own bytes, and the reader constructors must consume
					// exactly that layout.
					bt.aByte(events[i].save());
				}
			}
			else
			{
				bt.aInt(regions.Count);
				for (int i = 0; i < regions.Count; i++)
				{
					bt.aByte(regions[i].write());
				}
			}

			return bt.getByts();
		}
	}
}
