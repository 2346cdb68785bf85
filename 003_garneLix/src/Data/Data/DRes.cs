/*
 * Keeps a project's whole resource catalog in typed lists and moves it to and from one binary
 * form. Load reads a version short into the static code, which entry readers such as DResActorARPG
 * consult. It then reads maps, blocks, actors, decorations, scenes and tagged animations in that
 * order. writeForByte emits the same order with the version fixed at 13. RV.NowProject.gameType
 * picks which actor and scene lists are used and must be set before loading or saving; other
 * methods give the next free id of a list or find an entry by id.
 */
using ICSharpCode.AvalonEdit;
using ICSharpCode.AvalonEdit.Folding;
using ICSharpCode.AvalonEdit.Highlighting;
using ICSharpCode.AvalonEdit.Highlighting.Xshd;
using GarneLix.Root;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Threading;



namespace GarneLix.Data
{
    [Serializable]
    public class DRes
    {
        /// <summary>
        /// Format version of the resource data last loaded; being static, it is shared by all
        /// instances and read by entry constructors while Load runs.
        /// </summary>
        public static short code = 13;

        public List<DResScene> resScene;
        public List<DResSceneARPG> resSceneARPG;
        public List<DResMap> resMap;
        public List<DResBaseBlock> resBBlock;
        public List<DResActor> resActor;
        public List<DResActorARPG> resActorARPG;
        public List<DResDecorate> resDecorate;
        public List<DResAnimBase> resAnim;

        /// <summary>
        /// Gives an empty catalog with every list allocated.
        /// </summary>
        public DRes()
        {
            resMap = new List<DResMap>();
            resBBlock = new List<DResBaseBlock>();
            resActor = new List<DResActor>();
            resActorARPG = new List<DResActorARPG>();
            resDecorate = new List<DResDecorate>();
            resScene = new List<DResScene>();
            resSceneARPG = new List<DResSceneARPG>();
            resAnim = new List<DResAnimBase>();
        }
        
        /// <summary>
        /// Appends to the existing lists instead of replacing them, so it expects a freshly built
        /// catalog; each section is an int count followed by that many entries.
        /// </summary>
        public void Load(ReadData rd)
        {
            int i;
            // Read first because entry constructors called below check it.
            code = rd.ReadShort();
            //ResMap
            i = rd.ReadInt();
            for (int ii = 0; ii < i; ii++)
            {
                resMap.Add(new DResMap(rd));
            }
            //ResBlock
            i = rd.ReadInt();
            for (int ii = 0; ii < i; ii++)
            {
                DResBaseBlock brb = new DResBaseBlock(rd);
                resBBlock.Add(brb);
            }
            //ResActor
            i = rd.ReadInt();
            // The actor and scene sections hold entries of the game-type kind: gameType 0 fills
            // only the classic lists, 1 only the ARPG lists, and for 2 the count is read but no
            // entries, which matches the zero count writeForByte writes then.
            if (RV.NowProject.gameType == 0)
            {
                for (int ii = 0; ii < i; ii++)
                {
                    resActor.Add(new DResActor(rd));
                }
            }
            else if (RV.NowProject.gameType == 1)
            {
                for (int ii = 0; ii < i; ii++)
                {
                    resActorARPG.Add(new DResActorARPG(rd));
                }
            }
            else if (RV.NowProject.gameType == 2)
            {
                //同样，扩展游戏时请自行编写
            }

            //ResDecorate
            i = rd.ReadInt();
            for (int ii = 0; ii < i; ii++)
            {
                resDecorate.Add(new DResDecorate(rd));
            }

            //ResScene
            i = rd.ReadInt();
            if (RV.NowProject.gameType == 0)
            {
                for (int ii = 0; ii < i; ii++)
                {
                    resScene.Add(new DResScene(rd));
                }
            }
            else if (RV.NowProject.gameType == 1)
            {
                for (int ii = 0; ii < i; ii++)
                {
                    resSceneARPG.Add(new DResSceneARPG(rd));
                }
            }
            else if (RV.NowProject.gameType == 2)
            {
                //同样，扩展游戏时请自行编写
            }

            //ResAnim
            i = rd.ReadInt();
            for (int ii = 0; ii < i; ii++)
            {
                // A short tag before each animation picks its subclass, using the same two tags
                // that writeForByte writes; an entry with neither tag adds nothing to the list.
                short type = rd.ReadShort();
                if (type == -3310)
                {
                    resAnim.Add(new DResAnimFrame(rd));
                }
                else if (type == -2801)
                {
                    resAnim.Add(new DResAnimParticle(rd));
                }
            }
        }

        /// <summary>
        /// Loads the catalog from the given path when the file exists; otherwise the lists stay
        /// empty, as with the parameterless constructor.
        /// </summary>
        public DRes(string file)
        {
            if (File.Exists(file))
            {
                ReadData rd = new ReadData(file);
                resMap = new List<DResMap>();
                resBBlock = new List<DResBaseBlock>();
                resActor = new List<DResActor>();
                resActorARPG = new List<DResActorARPG>();
                resDecorate = new List<DResDecorate>();
                resScene = new List<DResScene>();
                resSceneARPG = new List<DResSceneARPG>();
                resAnim = new List<DResAnimBase>();
                Load(rd);
            }
            else
            {
                resMap = new List<DResMap>();
                resBBlock = new List<DResBaseBlock>();
                resActor = new List<DResActor>();
                resActorARPG = new List<DResActorARPG>();
                resDecorate = new List<DResDecorate>();
                resScene = new List<DResScene>();
                resSceneARPG = new List<DResSceneARPG>();
                resAnim = new List<DResAnimBase>();
            }
        }

        public byte[] writeForByte()
        {
            WriteData wd = new WriteData();
            // The version written is the constant 13, not the static code, so a loaded project is
            // always saved in the current layout that DResActorARPG.write assumes.
            wd.aShort(13);
            //ResMap
            wd.aInt(resMap.Count);
            for (int ii = 0; ii < resMap.Count; ii++)
            {
                wd.aByte(resMap[ii].write());
            }
            //ResBlock
            wd.aInt(resBBlock.Count);
            for (int ii = 0; ii < resBBlock.Count; ii++)
            {
                // Blocks are serialized through save(), while every other entry kind here uses
                // write().
                wd.aByte(resBBlock[ii].save());
            }
            //ResActor
            if (RV.NowProject.gameType == 0)
            {
                wd.aInt(resActor.Count);
                for (int ii = 0; ii < resActor.Count; ii++)
                {
                    wd.aByte(resActor[ii].write());
                }
            }
            else if (RV.NowProject.gameType == 1)
            {
                wd.aInt(resActorARPG.Count);
                for (int ii = 0; ii < resActorARPG.Count; ii++)
                {
                    wd.aByte(resActorARPG[ii].write());
                }
            }
            else if (RV.NowProject.gameType == 2)
            {
                //同样，扩展游戏时请自行编写
                wd.aInt(0);
            }

            //ResDecorate
            wd.aInt(resDecorate.Count);
            for (int ii = 0; ii < resDecorate.Count; ii++)
            {
                wd.aByte(resDecorate[ii].write());
            }

            //ResScene
            if (RV.NowProject.gameType == 0)
            {
                wd.aInt(resScene.Count);
                for (int ii = 0; ii < resScene.Count; ii++)
                {
                    wd.aByte(resScene[ii].write());
                }
            }
            else if (RV.NowProject.gameType == 1)
            {
                wd.aInt(resSceneARPG.Count);
                for (int ii = 0; ii < resSceneARPG.Count; ii++)
                {
                    wd.aByte(resSceneARPG[ii].write());
                }
            }
            else if (RV.NowProject.gameType == 2)
            {
                //同样，扩展游戏时请自行编写
                wd.aInt(0);
            }

            //ResAnim
            wd.aInt(resAnim.Count);
            // Each animation is preceded by the tag that Load uses to choose its subclass.
            for (int ii = 0; ii < resAnim.Count; ii++)
            {
                if (resAnim[ii] is DResAnimFrame)
                {
                    wd.aShort(-3310);
                    wd.aByte((resAnim[ii] as DResAnimFrame).write());
                }
                else if (resAnim[ii] is DResAnimParticle)
                {
                    wd.aShort(-2801);
                    wd.aByte((resAnim[ii] as DResAnimParticle).write());
                }
            }

            return wd.getByts();
        }

        public void write()
        {
            // Writes the serialized catalog to edit.res in the current work path.
            WriteData.writeFile(writeForByte(), RV.WorkPath + "edit.res");
        }

        /// <summary>
        /// Returns one more than the highest actor id, or 1 when the list is empty or no id is at
        /// least 1; ids 3 and 7 give 8. The cast back to short turns a maximum of 32767 into
        /// -32768.
        /// </summary>
        public short getMaxActorId()
        {
            short n = 1;
            for (int ii = 0; ii < resActor.Count; ii++)
            {
                if (resActor[ii].id >= n)
                {
                    n = (short)(resActor[ii].id + 1);
                }
            }
            return n;
        }

        /// <summary>
        /// Same highest-plus-one rule as getMaxActorId, over the ARPG actor list.
        /// </summary>
        public short getMaxActorARPGId()
        {
            short n = 1;
            for (int ii = 0; ii < resActorARPG.Count; ii++)
            {
                if (resActorARPG[ii].id >= n)
                {
                    n = (short)(resActorARPG[ii].id + 1);
                }
            }
            return n;
        }

        /// <summary>
        /// Same highest-plus-one rule, over every animation regardless of subclass.
        /// </summary>
        public short getMaxAnimId()
        {
            short n = 1;
            for (int ii = 0; ii < resAnim.Count; ii++)
            {
                if (resAnim[ii].id >= n)
                {
                    n = (short)(resAnim[ii].id + 1);
                }
            }
            return n;
        }

        /// <summary>
        /// Same highest-plus-one rule, over the decoration list.
        /// </summary>
        public short getMaxDecorateId()
        {
            short n = 1;
            for (int ii = 0; ii < resDecorate.Count; ii++)
            {
                if (resDecorate[ii].id >= n)
                {
                    n = (short)(resDecorate[ii].id + 1);
                }
            }
            return n;
        }

        /// <summary>
        /// Same highest-plus-one rule, over the base block list.
        /// </summary>
        public short getMaxBlockId()
        {
            short n = 1;
            for (int ii = 0; ii < resBBlock.Count; ii++)
            {
                if (resBBlock[ii].id >= n)
                {
                    n = (short)(resBBlock[ii].id + 1);
                }
            }
            return n;
        }

        /// <summary>
        /// Scans resScene, not resMap, with the same highest-plus-one rule.
        /// </summary>
        public short getMaxMapId()
        {
            short n = 1;
            for (int ii = 0; ii < resScene.Count; ii++)
            {
                if (resScene[ii].id >= n)
                {
                    n = (short)(resScene[ii].id + 1);
                }
            }
            return n;
        }

        /// <summary>
        /// Same highest-plus-one rule, over the ARPG scene list.
        /// </summary>
        public short getMaxMapARPGId()
        {
            short n = 1;
            for (int ii = 0; ii < resSceneARPG.Count; ii++)
            {
                if (resSceneARPG[ii].id >= n)
                {
                    n = (short)(resSceneARPG[ii].id + 1);
                }
            }
            return n;
        }

        /// <summary>
        /// Linear search of resScene returning the first entry with the id, or null when none
        /// matches.
        /// </summary>
        public DResScene FindResMap(short id)
        {
            DResScene resScene1 = null;
            int num = 0;
            while (num < resScene.Count)
            {
                if (resScene[num].id == id)
                {
                    resScene1 = resScene[num];
                    break;
                }
                else
                {
                    num++;
                }
            }
            return resScene1;
        }

        /// <summary>
        /// Linear search of resSceneARPG with the same first-match-or-null result.
        /// </summary>
        public DResSceneARPG FindResMapARPG(short id)
        {
            DResSceneARPG resScene1 = null;
            int num = 0;
            while (num < resSceneARPG.Count)
            {
                if (resSceneARPG[num].id == id)
                {
                    resScene1 = resSceneARPG[num];
                    break;
                }
                else
                {
                    num++;
                }
            }
            return resScene1;
        }

        /// <summary>
        /// Returns the first animation of either subclass whose id matches, or null.
        /// </summary>
        public DResAnimBase FindResAnim(short id)
        {
            for (int i = 0; i < this.resAnim.Count; i++)
            {
                if (this.resAnim[i].id == id)
                {
                    return this.resAnim[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first base block whose id matches, or null.
        /// </summary>
        public DResBaseBlock FindResBlock(short id)
        {
            DResBaseBlock result;
            for (int i = 0; i < this.resBBlock.Count; i++)
            {
                if (this.resBBlock[i].id == id)
                {
                    result = this.resBBlock[i];
                    return result;
                }
            }
            result = null;
            return result;
        }

        /// <summary>
        /// Returns the first classic actor whose id matches, or null; this list is filled only when
        /// gameType is 0.
        /// </summary>
        public DResActor FindResActor(short id)
        {
            for (int i = 0; i < this.resActor.Count; i++)
            {
                if (this.resActor[i].id == id)
                {
                    return this.resActor[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first ARPG actor whose id matches, or null; this list is filled only when
        /// gameType is 1.
        /// </summary>
        public DResActorARPG FindResActorARPG(short id)
        {
            for (int i = 0; i < this.resActorARPG.Count; i++)
            {
                if (this.resActorARPG[i].id == id)
                {
                    return this.resActorARPG[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first decoration whose id matches, or null.
        /// </summary>
        public DResDecorate FindResDecorate(short id)
        {
            for (int i = 0; i < this.resDecorate.Count; i++)
            {
                if (this.resDecorate[i].id == id)
                {
                    return this.resDecorate[i];
                }
            }
            return null;
        }
    }
}
