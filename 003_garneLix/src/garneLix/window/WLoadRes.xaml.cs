/*
 * Shows a loading window that loads every show bitmap on a background task while a progress bar
 * and label track each file. Window_Loaded starts the task, then sums the expected total into max.
 * The task first walks each action in RV.ShowBase, then each clothing part list through
 * readShowRes. It marshals every progress update and the final Close back to the UI thread through
 * Dispatcher.Invoke.
 */
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.Root;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace GarneLix.window
{
    public partial class WLoadRes : Window
    {
        /// <summary>
        /// Expected total used as the progress bar's divisor; it is filled in Window_Loaded and
        /// read by updateBar.
        /// </summary>
        int max;

        public WLoadRes()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The task is started before max is summed, but its Dispatcher.Invoke calls block until
        /// the UI thread is free. That happens only after this handler returns, so updateBar sees
        /// the finished total.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            RV.CB = new Dictionary<string, RC>();
            Task task = new Task(() =>
            {
                update();
            });

            task.Start();

            // Each ShowBase action counts once, matching the one update per action in update.
            foreach (KeyValuePair<string, DShow> item in RV.ShowBase)
            {
                max += item.Value.actions.Count;
            }

            max += getCount(RV.HairInfo);
            max += getCount(RV.FaceInfo);
            max += getCount(RV.ClothesInfo);
            max += getCount(RV.TrousersInfo);
            max += getCount(RV.ShoesInfo);
            max += getCount(RV.AccessoriesInfo);

        }
        /// <summary>
        /// index counts finished bitmaps across all groups in one running sequence, so the bar
        /// keeps rising from the show actions through every part.
        /// </summary>
        void update()
        {
            int index = 0;
            string bp = AppDomain.CurrentDomain.BaseDirectory;
            foreach (KeyValuePair<string, DShow> item in GarneLix.Root.RV.ShowBase)
            {
                for (int i = 0; i < item.Value.actions.Count; i++)
                {
                    // The label key carries the "show:" prefix, and the same prefixed string is
                    // appended to the base directory as the bitmap path.
                    string key = "show:" + item.Value.actions[i].file;
                    item.Value.actions[i].setBitmap(bp + key);
                    // Invoke is synchronous, so the lambda reads index before the increment below
                    // changes it.
                    Dispatcher.Invoke(() =>
                    {
                        updateBar(index, key);
                    });
                    Thread.Sleep(1);
                    index++;
                }
            }

            // readShowRes is lazy: each bitmap is set only when this loop pulls the next item, so
            // loading and the progress update alternate one file at a time.
            foreach (string item in readShowRes(RV.HairInfo, bp, "hair"))
            {
                Dispatcher.Invoke(() =>
                {
                    updateBar(index, item);
                });
                Thread.Sleep(1);
                index++;
            }
            foreach (string item in readShowRes(RV.FaceInfo, bp, "face"))
            {
                Dispatcher.Invoke(() =>
                {
                    updateBar(index, item);
                });
                Thread.Sleep(1);
                index++;
            }
            foreach (string item in readShowRes(RV.ClothesInfo, bp, "clothes"))
            {
                Dispatcher.Invoke(() =>
                {
                    updateBar(index, item);
                });
                Thread.Sleep(1);
                index++;
            }
            foreach (string item in readShowRes(RV.TrousersInfo, bp, "trousers"))
            {
                Dispatcher.Invoke(() =>
                {
                    updateBar(index, item);
                });
                Thread.Sleep(1);
                index++;
            }
            foreach (string item in readShowRes(RV.ShoesInfo, bp, "shoes"))
            {
                Dispatcher.Invoke(() =>
                {
                    updateBar(index, item);
                });
                Thread.Sleep(1);
                index++;
            }
            foreach (string item in readShowRes(RV.AccessoriesInfo, bp, "accessories"))
            {
                Dispatcher.Invoke(() =>
                {
                    updateBar(index, item);
                });
                Thread.Sleep(1);
                index++;
            }
            Thread.Sleep(100);
            // Close must run on the dispatcher because the window belongs to the UI thread, not to
            // this task.
            Dispatcher.Invoke(() =>
            {
                Close();
            });
        }
        /// <summary>
        /// For each outer index ii, it sets every action bitmap of each element's data and, when
        /// present, its s2 shows. Each action yields "id/file" as the label.
        /// </summary>
        private IEnumerable<string> readShowRes(List<DShowElement>[] info, string bp, string part)
        {
            for (int ii = 0; ii < info.Length; ii++)
            {
                List<DShowElement> elements = info[ii];
                // Builds the folder as base + Bitmaps/ii/part/; for example, ii 0 and part "hair"
                // give Bitmaps/0/hair/, with the element id and file appended per action.
                string floder = bp + "Bitmaps/" + ii.ToString() + "/" + part + "/";
                for (int i = 0; i < elements.Count; i++)
                {
                    foreach (DShow item in elements[i].data)
                    {
                        foreach (DShow.OneAction oneAction in item.actions)
                        {
                            oneAction.setBitmap(floder + elements[i].id.ToString() + "/" + oneAction.file);
                            yield return elements[i].id.ToString() + "/" + oneAction.file;
                        }
                    }
                    if (elements[i].s2 != null)
                    {
                        foreach (DShow item in elements[i].s2)
                        {
                            foreach (DShow.OneAction oneAction in item.actions)
                            {
                                oneAction.setBitmap(floder + elements[i].id.ToString() + "/" + oneAction.file);
                                yield return elements[i].id.ToString() + "/" + oneAction.file;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Adds the data length once per data entry, and the same for s2 when it is not null. An
        /// element with 3 data shows and no s2 therefore adds 9; action counts are not read.
        /// </summary>
        int getCount(List<DShowElement>[] info)
        {
            int back = 0;
            for (int ii = 0; ii < info.Length; ii++)
            {
                List<DShowElement> elements = info[ii];
                for (int i = 0; i < elements.Count; i++)
                {
                    DShow[] shows = elements[i].data;
                    for (int j = 0; j < shows.Length; j++)
                    {
                        back += shows.Length;
                    }
                    if (elements[i].s2 != null)
                    {
                        DShow[] shows2 = elements[i].s2;
                        for (int j = 0; j < shows2.Length; j++)
                        {
                            back += shows2.Length;
                        }
                    }
                }

            }
            return back;
        }

        /// <summary>
        /// Integer percentage: index 50 with max 200 sets the bar to 25, and the text shows the key
        /// just loaded.
        /// </summary>
        void updateBar(int index, string key)
        {
            bar.Value = (index * 100) / max;
            text.Text = key;
        }
    }
}
