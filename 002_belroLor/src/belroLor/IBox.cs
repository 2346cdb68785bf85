/*
 * Keeps meshes grouped by integer z value in a dictionary of lists and walks them in z order to
 * count, update, clear or dispose them. Items that are IViewport are asked to recurse into their
 * own box for the counts. Every change to the set of z keys marks the sorted key cache dirty, and
 * add and set_zs rebuild it at once, so the update passes can walk keySort. A mesh that throws
 * during an update pass is reported to the console and the pass goes on to the next item.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace belroLor
{
    public class IBox
    {
        /// <summary>
        /// Z value to the meshes stored at that depth; a list exists only for a z that has been
        /// used by add or set_zs.
        /// </summary>
        private Dictionary<int, List<IMesh>> hashMap;
        /// <summary>
        /// Set when a z key is added or dropped, so that updateKeyShort re-sorts only when the key
        /// set has changed.
        /// </summary>
        private bool isUpdateSort;
        /// <summary>
        /// Dictionary keys in ascending order; null until the first add or set_zs, which makes
        /// every pass return at once on an empty box.
        /// </summary>
        private int[] keySort;
        public IBox()
        {
            hashMap = new Dictionary<int, List<IMesh>>();
        }

        /// <summary>
        /// Counts leaf meshes through nested viewports: a viewport adds its inner box's count
        /// instead of 1. For example, two sprites plus a viewport holding three meshes gives 5. Any
        /// exception during the walk returns -1.
        /// </summary>
        public int getMaxSize()
        {
            int ret = 0;
            try
            {
                foreach (KeyValuePair<int, List<IMesh>> kvp in hashMap)
                {
                    List<IMesh> l = kvp.Value;
                    foreach (IMesh o in l)
                    {
                        if (o is IViewport)
                        {
                            ret += (o as IViewport).box.getMaxSize();
                        }
                        else
                        {
                            ret++;
                        }
                    }
                }
                return ret;
            }
            catch (Exception ex)
            {
                ret = -1;
                return ret;
            }
        }

        /// <summary>
        /// Works like getMaxSize but counts only non-viewport meshes whose activity flag is set,
        /// with the same recursion through viewports and the same -1 on any exception.
        /// </summary>
        public int getActivitySize()
        {
            int ret = 0;
            try
            {
                foreach (KeyValuePair<int, List<IMesh>> kvp in hashMap)
                {
                    List<IMesh> l = kvp.Value;
                    foreach (IMesh o in l)
                    {
                        if (o is IViewport)
                        {
                            ret += (o as IViewport).box.getActivitySize();
                        }
                        else
                        {
                            if (o.activity) ret++;
                        }
                    }
                }
                return ret;
            }
            catch (Exception ex)
            {
                ret = -1;
                return ret;
            }
        }

        /// <summary>
        /// Disposes every stored mesh, then empties the map; keySort is left as it was.
        /// </summary>
        public void dispose()
        {
            foreach (KeyValuePair<int, List<IMesh>> kvp in hashMap)
            {
                List<IMesh> l = kvp.Value;
                foreach (IMesh o in l)
                {
                    o.dispose();
                }
            }
            hashMap.Clear();
        }
        public void add(IMesh s)
        {
            // A new depth gets its own list and forces a re-sort, for example keys 5, -1, 3 become
            // keySort [-1, 3, 5].
            if (!hashMap.ContainsKey(s.z))
            {
                hashMap[s.z] = new List<IMesh>();
                isUpdateSort = true;
            }
            hashMap[s.z].Add(s);
            updateKeyShort();
        }

        /// <summary>
        /// Moves p from its previous depth to z. p must still be stored under getOldZ(), or the
        /// lookup below throws. An emptied old list is dropped so its key leaves keySort.
        /// </summary>
        public void set_zs(IMesh p, int z)
        {
            if (p.isNoZ(z)) return;
            List<IMesh> l = hashMap[p.getOldZ()];
            l.Remove(p);
            if (!(l.Count > 0))
            {
                hashMap.Remove(p.getOldZ());
                isUpdateSort = true;
            }
            if (!hashMap.ContainsKey(z))
            {
                hashMap[z] = new List<IMesh>();
                isUpdateSort = true;
            }
            // p.z is set before p.updateZ() runs, and only after the key cache has been rebuilt.
            p.z = z;
            hashMap[z].Add(p);
            updateKeyShort();
            p.updateZ();
        }

        private void updateKeyShort()
        {
            if (!isUpdateSort) return;
            keySort = hashMap.Keys.ToArray();
            Array.Sort(keySort);
            isUpdateSort = false;
        }

        /// <summary>
        /// Removes the mesh from its old-z list only; keys and keySort are not touched, even if the
        /// list becomes empty.
        /// </summary>
        public void Remove(IMesh o)
        {
            if (hashMap.ContainsKey(o.getOldZ()))
            {
                hashMap[o.getOldZ()].Remove(o);
            }
        }

        /// <summary>
        /// In z order, viewports are removed from their lists, while sprites stay in place and only
        /// get disposeMin(). Walking each list from the end keeps RemoveAt from shifting items that
        /// have not been visited yet.
        /// </summary>
        public void RemoveAll()
        {
            if (keySort == null) return;
            for (int zl = 0; zl < keySort.Length; zl++)
            {
                List<IMesh> l = hashMap[keySort[zl]];

                for (int i = l.Count - 1; i >= 0; i--)
                {
                    IMesh o = l[i];
                    if (o is IViewport)
                    {
                        IViewport o2 = (IViewport)o;
                        l.RemoveAt(i);
                    }else
                    if (o is ISprite)
                    {
                        ISprite o2 = (ISprite)o;
                        o2.disposeMin();
                    }
                }
            }
        }
        /// <summary>
        /// Updates meshes from lowest to highest z, each list from last to first. The inner catch
        /// logs the failing mesh and keeps going. The outer catch ends the whole pass, for example
        /// when a keySort entry has no list.
        /// </summary>
        public void update()
        {
            try
            {
                if (keySort == null) return;
                for (int zl = 0; zl < keySort.Length; zl++)
                {
                    List<IMesh> l = hashMap[keySort[zl]];

                    // Going backwards lets the current item leave its list during update() without
                    // skipping the lower indexes still to be visited.
                    for (int i = l.Count - 1; i >= 0; i--)
                    {
                        try
                        {
                            l[i].update();
                        }
                        catch (Exception ex)
                        {
                            // Sprites are identified by getError(), and viewports by their
                            // position and size, to make the console message traceable.
                            if (l[i] is ISprite)
                            {
                                Console.WriteLine("Error: " + ex.Message + " (Sprite id=\"" +
                                    (l[i] as ISprite).getError() + "\")");
                            }
                            else if (l[i] is IViewport)
                            {
                                var idv = l[i] as IViewport;
                                Console.WriteLine("Error: " + ex.Message + " (View x=\"" +
                                    idv.x.ToString() + "\", y=\"" + idv.y.ToString()
                                    + "\", width=\"" + idv.width.ToString() + "\", height=\"" +
                                    idv.height.ToString() + "\")");
                            }
                            else
                            {
                                Console.WriteLine("Error: " + ex.Message);
                            }
                            Console.WriteLine("StackTrace: " + ex.StackTrace);

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error exception update: " + ex.Message);
            }
        }

        /// <summary>
        /// Runs two passes. The first updates only sprites, from highest z down to lowest. The
        /// second updates only viewports, from lowest z up. So all sprites in this box are updated
        /// before any viewport.
        /// </summary>
        public void updateView()
        {
            try
            {
                if (keySort == null) return;
                for (int zl = keySort.Length - 1; zl >= 0; zl--)
                {
                    List<IMesh> l = hashMap[keySort[zl]];

                    for (int i = l.Count - 1; i >= 0; i--)
                    {
                        try
                        {
                            if (l[i] is ISprite)
                                l[i].update();
                        }
                        catch (Exception ex)
                        {
                            if (l[i] is ISprite)
                            {
                                Console.WriteLine("Error: " + ex.Message + " (Sprite id=\"" +
                                    (l[i] as ISprite).getError() + "\") (Zindex");
                            }
                            else if (l[i] is IViewport)
                            {
                                var idv = l[i] as IViewport;
                                Console.WriteLine("Error: " + ex.Message + " (View x=\"" +
                                    idv.x.ToString() + "\", y=\"" + idv.y.ToString()
                                    + "\", width=\"" + idv.width.ToString() + "\", height=\"" +
                                    idv.height.ToString() + "\")");
                            }
                            else
                            {
                                Console.WriteLine("Error: " + ex.Message);
                            }
                            Console.WriteLine("StackTrace: " + ex.StackTrace);

                        }
                    }
                }
                // The second pass goes back to ascending z and updates only viewports.
                for (int zl = 0; zl < keySort.Length; zl++)
                {
                    List<IMesh> l = hashMap[keySort[zl]];

                    for (int i = l.Count - 1; i >= 0; i--)
                    {
                        try
                        {
                            if (l[i] is IViewport)
                                l[i].update();
                        }
                        catch (Exception ex)
                        {
                            if (l[i] is ISprite)
                            {
                                Console.WriteLine("Error: " + ex.Message + " (Sprite id=\"" +
                                    (l[i] as ISprite).getError() + "\") (Zindex");
                            }
                            else if (l[i] is IViewport)
                            {
                                var idv = l[i] as IViewport;
                                Console.WriteLine("Error: " + ex.Message + " (View x=\"" +
                                    idv.x.ToString() + "\", y=\"" + idv.y.ToString()
                                    + "\", width=\"" + idv.width.ToString() + "\", height=\"" +
                                    idv.height.ToString() + "\")");
                            }
                            else
                            {
                                Console.WriteLine("Error: " + ex.Message);
                            }
                            Console.WriteLine("StackTrace: " + ex.StackTrace);

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error exception update: " + ex.Message);
            }
        }
    }
}
