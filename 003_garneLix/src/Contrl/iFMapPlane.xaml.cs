/*
 * Runs the map editing surface. Mouse and key handlers on the inner canvas turn pixel positions
 * into cells by dividing by 48. Depending on SetPen and PenMode, they paint, erase, box-select, or
 * place and drag triggers in the current DMap, then ask the canvas to redraw the touched cells.
 * The resource to paint is held in nowInfo, nowType and nowBaseType, which setRes or a right click
 * fill in, and the bShow preview follows the cursor with it. NSB (cursor cell), ONSB (pressed
 * cell) and NSR (the rectangle between them) are shared by the press, move and release handlers,
 * so a press must come before the others read them. init must run before any interaction, because
 * it fetches the scroll viewer and builds the cursor markers.
 */
using GarneLix.Block;
using GarneLix.Data;
using GarneLix.Root;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace GarneLix.Contrl {
	/// <summary>
	/// iFMapPlane.xaml 的交互逻辑
	/// </summary>
	public partial class iFMapPlane:UserControl {
		/// <summary>
		/// The map being edited. init replaces it, and most handlers dereference it without a null
		/// check.
		/// </summary>
		public DMap map;
		/// <summary>
		/// Scroll viewer owned by the main plane, fetched in init. It is used both to recentre on a
		/// trigger and to pan with the space key.
		/// </summary>
		private ScrollViewer xview;
		private iFEventTreeView etree;
		/// <summary>
		/// One-cell cursor marker, rebuilt by drawSelect on every init. In rectangle pen mode it is
		/// stretched to cover NSR while dragging.
		/// </summary>
		private Rectangle selectPoint;
		/// <summary>
		/// Dashed box-selection rectangle. Its Tag holds the selection as a Rect in cell units, and
		/// the field is null when nothing is selected.
		/// </summary>
		private Rectangle selectRect;
		private BShow bShow;
		/// <summary>
		/// Existing comments below name the pen values: 0 is box select, 1 is pen, 2 is eraser, 4
		/// is trigger.
		/// </summary>
		private int setPen;
		public int SetPen {
			// Value 4 shows events and lines and passes -1 to showLevel, while every other pen
			// passes penLevel. levelMode stays enabled for the eraser, or whenever nowType is
			// below 3, which includes -1 when nothing is selected.
			set {
				setPen = value;
				if (RV.NowProject != null) {
                    canvas.showEvents(setPen == 4);
                    canvas.showLine(setPen == 4);
                    canvas.showLevel(setPen == 4 ? -1 : penLevel);
					RV.MainWindow.levelMode.IsEnabled = setPen == 2 || nowType < 3;
				}

				setCursor();
			}
			get { return setPen; }
		}
		/// <summary>
		/// 0 applies the pen or eraser cell by cell while dragging. 1 only outlines a rectangle,
		/// which TheMouseUp applies on release.
		/// </summary>
		private int penMode;
		public int PenMode { set{ penMode = value; }get { return penMode; } }
		/// <summary>
		/// Layer index handed to map.getLevel. The layer loops elsewhere treat layers as 0 to 2.
		/// </summary>
		private int penLevel;
		public int PenLevel {
			set {
				penLevel = value;
				if (RV.NowProject!=null ) {
					canvas.showLevel(setPen == 4 ? -1 : penLevel);
				}
			}
			get { return penLevel; }
		}
		/// <summary>
		/// Current resource plus its category (nowType) and id (nowBaseType). clearRes resets the
		/// category and id to -1.
		/// </summary>
		private DResBase nowInfo;
		private int nowType = -1;
		private int nowBaseType = -1;
		/// <summary>
		/// True while the pointer is over the control. setCursor does nothing while it is false.
		/// </summary>
		private bool inThis;
		private bool isSelectIng;
		private bool reMoveSelectRect;
		/// <summary>
		/// Set on the first box-select press, so that press decides only once whether it moves the
		/// existing selection or starts a new one. It is cleared on release.
		/// </summary>
		private bool isSelectLock;
		/// <summary>
		/// True while a context menu is open, so canvas presses are ignored until it closes.
		/// </summary>
		private bool showMenu;
		public iFMapPlane() {
			InitializeComponent();
			// NSB is set before SetPen. The setter calls setCursor, which does nothing here
			// because inThis is still false, so the still-null selectPoint is never touched.
			NSB = new RW.POINT(0,0);
			SetPen = 1;
			Loaded+=IFMapPlane_Loaded;
			canvas.FocusVisualStyle = null;
			canvas.OnInBlockSelect+=Canvas_OnInBlockSelect;
		}
		private void IFMapPlane_Loaded(object sender,RoutedEventArgs e) {
			// Does nothing when RV.MainWindow is null, so no event tree subscription happens in
			// that case.
			if (RV.MainWindow == null) return;
			etree = RV.MainWindow.mainPlane.eventList;
			etree.onSelectMap+=Etree_onSelectMap;
		}
		private void Etree_onSelectMap(DTrigger trigger,int x,int y,DBlock block) {
			if (trigger == null) return;
			// In trigger mode the marker moves to the chosen cell even when the scroll step below
			// returns early.
			if (setPen == 4 && selectPoint != null) {
				Canvas.SetLeft(selectPoint,x * 48);
				Canvas.SetTop(selectPoint,y * 48);
			}
			
			double s1 = xview.VerticalOffset;
			double s2 = xview.HorizontalOffset;

			// The trigger's visual is transformed into viewer coordinates with the current scroll
			// offsets added, giving a content position. Fixed margins are then subtracted so the
			// trigger lands inside the view rather than at its top-left corner.
			Point a2 = new Point(s2,s1);
			if (!canvas.evetsRect.ContainsKey(trigger)) return;
			Point a1 = canvas.evetsRect[trigger].TransformToVisual(xview).Transform(a2);
		
			xview.ScrollToVerticalOffset(a1.Y - 336);
			xview.ScrollToHorizontalOffset(a1.X - 480);
		}
		private bool Canvas_OnInBlockSelect(BInBlock data) {
			// The eraser deletes the clicked inner block. Trigger mode hides the marker and flags
			// the selection, which the next mouse down clears. Either way false is returned.
			if (SetPen == 2) {
				canvas.BibDel(data);
			}else if(SetPen == 4) {
				selectPoint.Visibility = Visibility.Hidden;
				selectInBlock = true;
			}
			return false;
		}
		public void reDraw() {
			if (map == null) return;
			init(map);
		}

		public void init(DMap data,bool sizeupdate = false) {
			// Focus is taken so the key handlers can receive space for panning.
			Focusable = true;
			Focus();
			selectRect = null;

			xview = RV.MainWindow.mainPlane.xview;
			this.map = data;
			// With sizeupdate, each axis becomes cell count × 48 × canvas.Scale + 20. For example,
			// a 30×20 map at scale 1 becomes 1460×980.
			if (sizeupdate) {
				Width = map.width * 48 + 20;
				Height = map.height * 48 + 20;
            }
			if (sizeupdate) {
				Width = map.width * 48 * canvas.Scale + 20;
				Height = map.height * 48 * canvas.Scale + 20;
			}
			canvas.init(data);
			// drawSelect creates a new marker and a new preview, so the preview must be handed the
			// current resource again below.
			drawSelect();
			// Block categories rebuild the resource through a temporary DBlock, because
			// GetResBlock resolves against the map just loaded. Decorations and actors reuse
			// nowInfo as it is.
			if (nowInfo != null && nowBaseType > -1) {
				if (nowType == 1) {
					if (nowInfo is DResBaseBlock) {
						DBlock block = new DBlock(-2,(short)nowBaseType);
						nowInfo = block.GetResBlock(map);
						bShow.setData(nowInfo);
					}
				} else if (nowType == 2) {
					if (nowInfo is DResBaseBlock) {
						DBlock block = new DBlock(-1,(short)nowBaseType);
						nowInfo = block.GetResBlock(map);
						bShow.setData(nowInfo);
					}
				} else if (nowType == 3) {
					if (nowInfo is DResDecorate) {
						bShow.setData(nowInfo);
					}
				} else if (nowType == 5) {
					if (nowInfo is DResActor) {
						bShow.setData(nowInfo);
					}
				}
			}
			// Re-applies the same per-pen visibility the SetPen setter uses, since the canvas was
			// just rebuilt.
			if(SetPen ==4) {
				canvas.showEvents(true);
				canvas.showLine(true);
			} else {
				canvas.showEvents(false);
				canvas.showLine(false);
			}
			canvas.showLevel(setPen == 4 ? -1 : penLevel);
			RV.MainWindow.mainPlane.eventList.init(map);
		}
		public void updateSize(DMap data) {
			// Only reacts when the resized map is the one on screen.
			if (map == data) {
				init(data,true);
			}
		}

		private void drawSelect() {
			selectPoint = new Rectangle();
			selectPoint.Width = 48;
			selectPoint.Height = 48;
			selectPoint.StrokeThickness = 1.3;
			selectPoint.Stroke = new SolidColorBrush(Color.FromRgb(255,80,80));
			selectPoint.Focusable = false;
			// Parks the marker outside the canvas until the first mouse move places it.
			Canvas.SetLeft(selectPoint,-144);
			Canvas.SetTop(selectPoint,-144);
			// Kept just below selectRect's z-index, so the dashed selection draws over the marker.
			Panel.SetZIndex(selectPoint,99999997);
			canvas.Children.Add(selectPoint);
			bShow = new BShow();
			bShow.Focusable = false;
			bShow.Visibility = Visibility.Hidden;
			canvas.Children.Add(bShow);
		}

		/// <summary>
		/// For example, a 20-cell-wide map at zoom 0.5 becomes 20 × 48 × 0.5 + 20 = 500 wide.
		/// </summary>
		public void setZoom(double zoom) {
			canvas.Scale = zoom;
			Width = map.width * 48 * zoom + 20;
			Height = map.height * 48 * zoom + 20;
		}

		/// <summary>
		/// Scans layers 0, 1 and 2 in order and returns the first type -1 block at the cell, or
		/// null when none of them has one.
		/// </summary>
		private DBlock findBlock(int x,int y) {
			for (int i = 0; i < 3; ++i) {
				if (map.getLevel(i)[x,y] != null && map.getLevel(i)[x,y].type == -1) {
					return map.getLevel(i)[x,y];
				}
			}
			return null;
        }
		private void addBlock(int x,int y,bool showTips = true) {
			// Out-of-map cells are ignored silently, which lets rectangle fills run past an edge.
			if (x < 0 || y < 0 || x > map.width - 1 || y > map.height - 1) return;
			if (nowInfo == null) {
				RF.ShowTalks(RF.T("请先选择一个元素"));
				return;
			}
			// Category 1 replaces whatever sits in penLevel at the cell with a new DBlock(0, id).
			if (nowType == 1 && nowBaseType >= 0) {
				DResBaseBlock res = nowInfo as DResBaseBlock;
				DBlock block = new DBlock(0,(short)nowBaseType);
				map.getLevel(penLevel)[x,y] = block;
			} else if (nowType == 2) {
				DSetInteractionBlock sib = RV.NowSetting.FindBlockId((short)nowBaseType);
				//同平面判定
				for(int i = 0; i < 3; ++i) {
					if(i != penLevel) {
						if (map.getLevel(i)[x,y] != null && map.getLevel(i)[x,y].type == -1) {
							if (showTips) {
								RF.ShowTalks(RF.T("不能要在不同平面叠加用途不同的木板"));
							}
							return;
						}
					}
				}
				// Item blocks dropped on an implantable type -1 block in the same layer are nested
				// as its inBlock instead of replacing it.
				if (sib.isItem && map.getLevel(penLevel)[x,y] != null && map.getLevel(penLevel)[x,y].type == -1 && map.getLevel(penLevel)[x,y].GetSet().isImplant) {
					DBlock block = new DBlock(-1,sib.id);
					map.getLevel(penLevel)[x,y].inBlock = block;
					canvas.makerInBlock(map.getLevel(penLevel)[x,y],x,y);
					RV.MainWindow.mainPlane.eventList.init(map);
				} else if(map.FindTrigger(x,y)==null) {
					DBlock block = new DBlock(-1,sib.id);
					// Before replacing a cell, its trigger graphics and inner block view are
					// removed, so the canvas keeps no visuals for objects that are about to be
					// dropped.
					if (map.getLevel(penLevel)[x,y]!=null && map.getLevel(penLevel)[x,y].trigger!=null) {
						canvas.delTrigger(map.getLevel(penLevel)[x,y].trigger);
					}
					if (map.getLevel(penLevel)[x,y]!=null && map.getLevel(penLevel)[x,y].inBlock != null) {
						if (canvas.inblocks.ContainsKey(map.getLevel(penLevel)[x,y].inBlock)) {
							canvas.BibDel(canvas.inblocks[map.getLevel(penLevel)[x,y].inBlock]);
						}
					}
					map.getLevel(penLevel)[x,y] = block;
				} else if(showTips) {
					RF.ShowTalks(RF.T("该格子已经绑定了触发器"));
				}
			} else if (nowType == 3 || nowType ==4) {		//装饰物（附加层和背景）
				DResDecorate res = nowInfo as DResDecorate;
				if (res.isBack) {
					// Stored as id + 1. For example, id 0 is saved as 1, which keeps a stored 0
					// distinct from resource id 0.
					map.background[x,y] = (short)(nowBaseType + 1);
					canvas.drawDecorate(canvas.backDec,x,y,(short)nowBaseType,5);
				} else {
					map.decorate[x,y] = (short)(nowBaseType + 1);
					canvas.drawDecorate(canvas.Dec,x,y,(short)nowBaseType,900);
				}
			} else if(nowType == 5) {
				DResActor res = nowInfo as DResActor;
				int eid = nowBaseType;
				// Reuses the enemy already at the cell, otherwise creates one with an index from
				// maxEnemyIndex. dir is 1 when the preview is mirrored.
				DMap.DMapEnemy nowenemy = map.findEnemyForXY(x,y);
				if(nowenemy==null) {
                    nowenemy = new DMap.DMapEnemy();
                    nowenemy.index = map.maxEnemyIndex();
                    map.enemys.Add(nowenemy);
				}
				nowenemy.eid = (short)eid;
				nowenemy.x = (short)x;
				nowenemy.y = (short)y;
				nowenemy.dir = bShow.mirror?(short)1:(short)0;
				canvas.drawEnemy(nowenemy);
			}
		}
		private void rectBlock() {
			// Fills every cell of NSR. For example, NSR (2,3,2,2) touches (2,3), (2,4), (3,3) and
			// (3,4).
			for (int i = 0; i < NSR.Width; ++i) {
				for (int j = 0; j < NSR.Height; ++j) {
					addBlock((int)NSR.X + i,(int)NSR.Y + j,false);
				}
			}
		}

		private void removeBlock() {
			// Clears only the penLevel layer across NSR.
			for (int i = 0; i < NSR.Width; ++i) {
				for (int j = 0; j < NSR.Height; ++j) {
					canvas.removeBlock((int)NSR.X + i,(int)NSR.Y + j,penLevel);
				}
			}
		}

		public void setRes(DResBase data,int sType,int bType) {
			nowInfo = data;
			nowType = sType;
			nowBaseType = bType;
			bShow.setData(nowInfo);
			bShow.Visibility = Visibility.Visible;
			// Level switching is allowed only for categories below 3, which are the block kinds.
			RV.MainWindow.levelMode.IsEnabled = nowType < 3;
		}
		public void clearRes() {
			nowInfo = null;
			nowType = -1;
			nowBaseType = -1;
			bShow.setData(null);
			// Also clears the highlighted entry in the resource list. levelMode ends enabled
			// because -1 is below 3.
			RV.MainWindow.mainPlane.res.clearSelect();
			RV.MainWindow.levelMode.IsEnabled = nowType < 3;
		}
		private void makeSelectRect(Rect r) {
			// Created lazily. The press flags are reset only when a new rectangle is made.
			if (selectRect == null) {
				reMoveSelectRect = false;
				isSelectLock = false;
				selectRect = new Rectangle();
				selectRect.Fill = Brushes.Transparent;
				selectRect.Stroke = Brushes.WhiteSmoke;
				selectRect.StrokeThickness = 1.5;
				selectRect.StrokeDashArray = new DoubleCollection() { 2,3 };
				selectRect.StrokeDashCap = PenLineCap.Triangle;
				selectRect.StrokeEndLineCap = PenLineCap.Square;
				selectRect.StrokeStartLineCap = PenLineCap.Round;
				selectRect.Focusable = false;
				Panel.SetZIndex(selectRect,99999999);
				canvas.Children.Add(selectRect);
				selectRect.ContextMenu = this.FindResource("ContextMenuLeft") as System.Windows.Controls.ContextMenu;
			}
			// Tag keeps the cell-unit Rect, while the position and size on the canvas are that
			// Rect × 48 pixels.
			selectRect.Tag = r;
			Canvas.SetLeft(selectRect,r.X * 48);
			Canvas.SetTop(selectRect,r.Y * 48);
			selectRect.Width = r.Width * 48;
			selectRect.Height = r.Height * 48;
			selectRect.Tag = r;
		}
		/// <summary>
		/// The far edges are inclusive. For example, Rect (2,2,3,3) accepts gx from 2 to 5.
		/// </summary>
		private bool isInSelectRect(int gx,int gy) {
			if (selectRect == null || selectRect.Tag == null) return false;
			Rect r = (Rect)selectRect.Tag;
			if (gx < r.X) return false;
			if (gy < r.Y) return false;
			if (gx > r.X + r.Width) return false;
			if (gy > r.Y + r.Height) return false;
			return true;
		}
		private void setTVisible(bool b) {
			t1.Visibility = b?Visibility.Visible:Visibility.Hidden;
			t2.Visibility = b ? Visibility.Visible : Visibility.Hidden;
			t3.Visibility = b ? Visibility.Visible : Visibility.Hidden;
			t4.Visibility = b ? Visibility.Visible : Visibility.Hidden;
		}
		private void setUserTV(bool b) {
			t1.canUser = t2.canUser = t3.canUser = t4.canUser = b;
		}
		/// <summary>
		/// 画图函数
		/// </summary>
		private void updateDraw(int x,int y,int w,int h) {
			// Redraws only the penLevel layer inside the given cell rectangle.
			canvas.drawItem(penLevel,x,y,w,h);
		}
		private void canvas_MouseDown(object sender,MouseButtonEventArgs e) {
			// Presses are ignored while a context menu is open.
			if(showMenu)return;
			if (selectInBlock) {
				selectInBlock = false;
			}
			oldPoint = e.GetPosition(canvas);
			// Right click in pens 1 or 3. With nothing selected in pen 1, it picks up the enemy or
			// block under NSB, the last hovered cell, or else opens the resource menu at the
			// pointer. With something selected, it clears the selection.
			if (e.RightButton == MouseButtonState.Pressed && (setPen == 1 || setPen ==3)) {
				if (nowInfo == null && setPen == 1) {
					DMap.DMapEnemy nowenemy = map.findEnemyForXY(NSB.x,NSB.y);
					if(nowenemy!=null) {
						DSEnemy enemy = RV.NowSetting.FindEnemy(nowenemy.eid);
						if(enemy!=null) {
							setRes(RV.NowRes.FindResActor(enemy.picId),5,enemy.id);
							RF.HideTalks();
							return;
						}
					}
					DBlock block = (NSB.x < map.width && NSB.y < map.height) ? map.getLevel(penLevel)[NSB.x,NSB.y] : null;
					if (block != null) {
						// Type -1 blocks are picked up as category 2 and all others as category 1,
						// matching the branches in addBlock.
						if (block.type == -1) {
							DResBaseBlock nowInfo = block.GetResBlock(map);
							setRes(nowInfo,2,block.id);
						} else {
							DResBaseBlock nowInfo = block.GetResBlock(map);
							setRes(nowInfo,1,block.id);
						}
						RF.HideTalks();
						return;
					}
					//光标下无物时弹出资源菜单
					iFResMenu menu = new iFResMenu(map);
					menu.Owner = RV.MainWindow;
					RW.POINT p;
					// The screen cursor position is converted by RF.Point2Size before the menu is
					// placed. The chosen resource is applied only when the menu closes.
					RW.GetCursorPos(out p);
					p = RF.Point2Size(p);
					menu.Left = p.x;
					menu.Top = p.y;
					menu.Closed += (s, a) => { if (menu.selectData != null) setRes(menu.selectData,menu.selectType,menu.baseType); };
					menu.Show();
					return;
				} else {
					clearRes();
				}
			} else if (e.LeftButton == MouseButtonState.Pressed) {
				oldPoint = e.GetPosition(canvas);
				int x = (int)(oldPoint.X / 48);
				int y = (int)(oldPoint.Y / 48);
				// ONSB records the pressed cell. Trigger mode also sets NSB here, because
				// MouseMove does not update NSB in that mode.
				ONSB = new RW.POINT(x,y);
				if (setPen == 4) {
					NSB = new RW.POINT(x,y);
				}
				NSR = new Rect(NSB.x,NSB.y,1,1);
				RV.MainWindow.points.Content = "X:" + x.ToString() + "　Y:" + y.ToString() + "　";
				// Scroll offsets are saved so a space-held drag pans relative to where it started.
				scorlPoint = new Point(xview.HorizontalOffset,xview.VerticalOffset);
				isMove2 = true;
				// While space is held (isMove1), a press only starts panning and edits nothing.
				if (isMove1) return;
				setTVisible(false);
				if (setPen != 4) {		//非触发器层
					// An undo snapshot is taken before any edit. Trigger mode is skipped because
					// its own actions snapshot themselves.
					RF.RevokeSave(map);
					RV.isSave = false;
				}
				setUserTV(false);
				if (setPen == 0) {			//框选
					if(!isSelectLock) {
						// Pressing inside the current selection arms a move of it. Pressing
						// elsewhere starts a fresh one-cell selection.
						if(isInSelectRect(x,y)) { 
							NSR = (Rect)selectRect.Tag;
							reMoveSelectRect = true;
						} else {
							makeSelectRect(new Rect(NSB.x,NSB.y,1,1));
							reMoveSelectRect = false;
						}
						isSelectLock = true;
					}
                } else if (setPen == 1 && penMode == 0) {
					addBlock(NSB.x,NSB.y);
					updateDraw(NSB.x,NSB.y,1,1);
				} else if (setPen == 2 && penMode == 0) {
					// TNSB remembers the erased cell, so the drag handler does not erase it again.
					TNSB = new RW.POINT(NSB.x,NSB.y);
					canvas.removeBlock(NSB.x,NSB.y,penLevel);
					updateDraw(NSB.x,NSB.y,1,1);
				} else if(setPen == 4) {		//触发器
					if (e.ClickCount==2) {
						// Beyond 5 events, RF.NoActivity may cancel creation. findBlock then
						// decides between a free trigger dialog at the cell and one bound to a
						// type -1 block.
						if(map.getEventCount()>=5 &&RF.NoActivity(Window.GetWindow(this), RF.T("新建触发器")))return;
						RF.RevokeSave(map);
						DBlock block = findBlock(NSB.x,NSB.y);
						if(block==null) {
							Trigger.TMain win = new Trigger.TMain(map,NSB.x,NSB.y);
							win.Owner = RV.MainWindow;
							bool? b = win.ShowDialog();
							if(b==true) {
								if(win.newEvent) {
									canvas.addTrigger(win.data,-1,-1);
									RV.MainWindow.mainPlane.eventList.AddRT1(win.data);
								} else {
									canvas.updateTrigger(win.data);
									RV.MainWindow.mainPlane.eventList.updateAll();
                                }
                            }
                        } else {
							Trigger.TMain win = new Trigger.TMain(map,block);
							win.Owner = RV.MainWindow;
							bool? b = win.ShowDialog();
							if (b == true) {
								if (win.newEvent) {
									canvas.addTrigger(win.data,NSB.x,NSB.y);
									RV.MainWindow.mainPlane.eventList.AddRT2(win.data,NSB.x,NSB.y,block);
								}else {
									RV.MainWindow.mainPlane.eventList.updateRT(0,win.data);
								}
							}
						}
                    }
                }
			}
			// Trigger mode recomputes the cell and shows the marker there. reMoveEvet keeps any
			// trigger under the press so a drag can move it, and selectStart marks a press on the
			// project's start position.
			if (setPen == 4) {
				oldPoint = e.GetPosition(canvas);
				int x = (int)(oldPoint.X / 48);
				int y = (int)(oldPoint.Y / 48);
				ONSB = new RW.POINT(x,y);
				if (setPen == 4) {
					NSB = new RW.POINT(x,y);
				}
				NSR = new Rect(NSB.x,NSB.y,1,1);
				selectPoint.Visibility = Visibility.Visible;
				Canvas.SetLeft(selectPoint,NSB.x * 48);
				Canvas.SetTop(selectPoint,NSB.y * 48);
				reMoveEvet = map.FindTrigger(NSB.x,NSB.y);
				if (RV.NowProject.startId==map.id && NSB.x == RV.NowProject.startX && NSB.y == RV.NowProject.startY) {
					selectStart = true;
				}
			}
			Focusable = true;
			Focus();
		}
		/// <summary>
		/// Resets all press state. In rectangle pen mode, the outlined NSR is filled or erased
		/// unless panning, then the marker shrinks back to one cell.
		/// </summary>
		public void TheMouseUp() {
			isMove2 = false;
			setTVisible(true);
			isSelectIng = false;
			reMoveSelectRect = false;
			isSelectLock = false;
			selectStart = false;
			reMoveEvet = null;
			if (PenMode == 1) {
				if (!isMove1) {
					if (setPen == 1) {		//画笔
						rectBlock();
					} else if (setPen == 2) {		//橡皮
						removeBlock();
					}
				}
				cancelPen3();
			}
		}

		private void canvas_MouseUp(object sender,MouseButtonEventArgs e) {
			if (isMove1) return;
			// NSR is copied first because TheMouseUp may reset it to zero size through cancelPen3.
			// The copy lets the whole applied rectangle be redrawn.
			Rect pNSR = new Rect(NSR.X,NSR.Y,NSR.Width,NSR.Height);
			TheMouseUp();
			setUserTV(true);
			if (pNSR.Width > 0 && pNSR.Height > 0 && setPen < 4) {
				updateDraw((int)pNSR.X,(int)pNSR.Y,(int)pNSR.Width,(int)pNSR.Height);
			}
			if (setPen == 4) {
				oldPoint = e.GetPosition(canvas);
				int x = (int)(oldPoint.X / 48);
				int y = (int)(oldPoint.Y / 48);
				ONSB = new RW.POINT(x,y);
				if (setPen == 4) {
					NSB = new RW.POINT(x,y);
				}
				NSR = new Rect(NSB.x,NSB.y,1,1);
				selectPoint.Visibility = Visibility.Visible;
				Canvas.SetLeft(selectPoint,NSB.x * 48);
				Canvas.SetTop(selectPoint,NSB.y * 48);

			}
			Focusable = true;
			Focus();
		}

		/// <summary>
		/// isMove1 is true while space is held. isMove2 is true from a left press until release or
		/// leaving the control.
		/// </summary>
		public bool isMove1 = false;
		public bool isMove2 = false;
		private Point oldPoint;
		private Point scorlPoint;

		private RW.POINT ONSB;           //鼠标按下时的点
		private RW.POINT NSB;            //鼠标当前的地图坐标
		private RW.POINT TNSB;           //线条
		/// <summary>
		/// Always in cells and normalised, so X and Y are the smaller corner. For example, a press
		/// at (5,3) and cursor at (2,7) give (2,3,4,5).
		/// </summary>
		private Rect NSR;               //鼠标和按下时的点构成的矩形四个点中最小的点和宽高
		private void canvas_MouseMove(object sender,MouseEventArgs e) {
            Point p = e.GetPosition(canvas);
            int x = (int)(p.X / 48);        //按下的像素格坐标
            int y = (int)(p.Y / 48);
			if (setPen != 4) {
				// Trigger mode leaves NSB at the pressed cell, so dragging does not change which
				// trigger the menu acts on.
				NSB = new RW.POINT(x, y);
			}
            if (x >= map.width || y >= map.height) return;
			// Decorations and actors are anchored with their top-left at the pointer. Other
			// previews are centred horizontally and sit 10 pixels above it.
			if(bShow.data !=null && (bShow.data is DResDecorate || bShow.data is DResActor)) {
				bShow.X = p.X;
				bShow.Y = p.Y;
			} else {
				bShow.X = p.X - bShow.Width / 2;
				bShow.Y = p.Y - bShow.Height - 10;
			}
			if (setPen != 4) {
				Canvas.SetLeft(selectPoint,x * 48);
				Canvas.SetTop(selectPoint,y * 48);
			}
			if (isMove1&&isMove2) {
				// Scrolls by the pointer delta × Scale, then rebases both saved points so each
				// move adds only its own increment.
				xview.ScrollToHorizontalOffset(scorlPoint.X + (p.X - oldPoint.X)*canvas.Scale);		//直接升级xview的滚动条
				xview.ScrollToVerticalOffset(scorlPoint.Y + (p.Y - oldPoint.Y)*canvas.Scale);
				oldPoint = e.GetPosition(canvas);
				scorlPoint = new Point(xview.HorizontalOffset,xview.VerticalOffset);
			} else if (e.LeftButton == MouseButtonState.Pressed) {
				
				if (setPen == 0) {  //框选
					if(reMoveSelectRect) {
						// Moves the selection by the cell delta, then advances ONSB so deltas do
						// not accumulate. For example, a press at (4,4) and a move to (6,5) shifts
						// it by (2,1).
						if (ONSB.x != NSB.x || ONSB.y != NSB.y) {
							int vx = NSB.x - ONSB.x;
							int vy = NSB.y - ONSB.y;
							NSR.X += vx;
							NSR.Y += vy;
							ONSB.x = NSB.x;
							ONSB.y = NSB.y; 
							makeSelectRect(NSR);
							RV.isSave = false;
						}
					} else {
						NSR = makeASRect(x,y);
						makeSelectRect(NSR);
						RV.isSave = false;
					}

				} else if (setPen == 1 && nowInfo != null) {    //画笔
					if (penMode == 0) {
						addBlock(NSB.x,NSB.y);
						updateDraw(NSB.x,NSB.y,1,1);
					} else if (penMode == 1) {
						NSR = makeASRect(x,y);
						Canvas.SetLeft(selectPoint,NSR.X * 48);
						Canvas.SetTop(selectPoint,NSR.Y * 48);
						selectPoint.Width = NSR.Width * 48;
						selectPoint.Height = NSR.Height * 48;
					}
					RV.isSave = false;
				} else if (setPen == 2) {       //橡皮
					if (penMode == 0) {
						// Only erases when the cursor has entered a new cell.
						if (TNSB.x != NSB.x || TNSB.y != NSB.y) {
							TNSB = new RW.POINT(NSB.x,NSB.y);
							canvas.removeBlock(NSB.x,NSB.y,penLevel);
							RV.isSave = false;
							updateDraw(NSB.x,NSB.y,1,1);
						}
					} else {
						NSR = makeASRect(x,y);
						Canvas.SetLeft(selectPoint,NSR.X * 48);
						Canvas.SetTop(selectPoint,NSR.Y * 48);
						selectPoint.Width = NSR.Width * 48;
						selectPoint.Height = NSR.Height * 48;
						RV.isSave = false;
					}
				} else if(setPen == 4 && reMoveEvet != null) {
					// A trigger can only be dragged onto a cell with no trigger, no type -1 block
					// in any layer, and not the project start position. Its coordinates, canvas
					// visual and list entry are then updated together.
					if(map.FindTrigger(x,y)==null && !(map.level1[x,y] != null && map.level1[x,y].type == -1)
						&& !(map.level2[x,y] != null && map.level2[x,y].type == -1) && !(map.level3[x,y] != null && map.level3[x,y].type == -1) 
						&& !(map.id == RV.NowProject.startId && x == RV.NowProject.startX && y == RV.NowProject.startY)
						) {
						Canvas.SetLeft(selectPoint,x * 48);
						Canvas.SetTop(selectPoint,y * 48);
						reMoveEvet.x = (short)x;
						reMoveEvet.y = (short)y;
						canvas.XYTrigger(reMoveEvet,x,y);
						RV.MainWindow.mainPlane.eventList.updaeMapRT(reMoveEvet);
						RV.isSave = false;
					}
				}else if(SetPen == 4 && selectStart) {
					// The start position follows the same cell rules, minus the start check, and
					// is written straight into the project.
					if(map.FindTrigger(x,y) == null && !(map.level1[x,y] != null && map.level1[x,y].type == -1)
						&& !(map.level2[x,y] != null && map.level2[x,y].type == -1) && !(map.level3[x,y] != null && map.level3[x,y].type == -1)) {
						canvas.updateStart(x,y);
						RV.NowProject.startX = x;
						RV.NowProject.startY = y;
						Canvas.SetLeft(selectPoint,x * 48);
						Canvas.SetTop(selectPoint,y * 48);
						RV.isSave = false;
					}
				}
			}
			Focus();
			Focusable = true;
		}

		private Rect makeASRect(int gx,int gy) {
			// The pressed cell comes from oldPoint, which MouseDown set and which panning rebases.
			int x = (int)(oldPoint.X / 48);
			int y = (int)(oldPoint.Y / 48);
			int lx ,ly , w ,h ;
			if (gx > x) {
				lx = x;
				w = gx - x + 1;
			} else {
				lx = gx;
				w = x - gx + 1;
			}

			if (gy > y) {
				ly = y;
				h = gy - y + 1;
			} else {
				ly = gy;
				h = y - gy + 1;
			}
			return new Rect(lx,ly,w,h);
		}

		private void cancelPen3() {
			selectPoint.Width = 48;
			selectPoint.Height = 48;
			int x = NSB.x * 48;
			int y = NSB.y * 48;
			Canvas.SetLeft(selectPoint,x);
			Canvas.SetTop(selectPoint,y);
			// Zero size marks that no rectangle is pending.
			NSR = new Rect(NSB.x,NSB.y,0,0);
		}

		private bool selectInBlock;
		private bool selectStart;
		public void setCursor() {
			if (inThis) {
                showMenu = false;
                // Loads the cursor file named after the pen number from the Image folder under the
                // application base directory.
                Cursor = new System.Windows.Input.Cursor(AppDomain.CurrentDomain.BaseDirectory + "/Image/Pen" + setPen.ToString() + ".cur");
				selectPoint.Visibility = Visibility.Visible;
				selectPoint.Stroke = new SolidColorBrush(Color.FromRgb(255,80,80));
				selectPoint.StrokeThickness = 1;

				ContextMenu = null;
				if (setPen == 0) {				//选择模式
					selectPoint.Visibility = Visibility.Hidden;
					bShow.Visibility = Visibility.Hidden;
				} else if ((setPen == 1 || setPen == 3) && nowInfo != null) {			//画笔模式
					bShow.Visibility = Visibility.Visible;
					canvas.Children.Remove(selectRect);
					selectRect = null;
				} else if (setPen != 1 && setPen != 3) {				//放大镜/橡皮/触发器
					selectPoint.Width = 48;
					selectPoint.Height = 48;
					bShow.Visibility = Visibility.Hidden;
					canvas.Children.Remove(selectRect);
					selectRect = null;
					// Trigger mode gets a thicker white marker and the trigger context menu. Every
					// other mode has no menu, because ContextMenu was cleared just above.
					if (setPen == 4) {
						selectPoint.StrokeThickness = 3;
						selectPoint.Stroke = new SolidColorBrush(Color.FromRgb(255,255,255));
						ContextMenu = this.FindResource("ContextMenu")as ContextMenu;
					}
				} else {
					canvas.Children.Remove(selectRect);
					selectRect = null;
				}
			}
		}
		public void HideCursor() {
			selectPoint.Visibility = Visibility.Hidden;
			bShow.Visibility = Visibility.Hidden;
		}

		private void UserControl_MouseEnter(object sender,MouseEventArgs e) {
			inThis = true;
			setCursor();
			if (setPen != 4 && setPen != 0) {
				selectPoint.Visibility = Visibility.Visible;
			}
			Focusable = true;
			Focus();
		}

		private void UserControl_MouseLeave(object sender,MouseEventArgs e) {
			inThis = false;
			// Markers stay visible when leaving mid-drag, but leaving always ends the drag state.
			if (setPen != 4 && setPen != 0 && !isMove2) {
				selectPoint.Visibility = Visibility.Hidden;
				bShow.Visibility = Visibility.Hidden;
			}
			isMove2 = false;
			setUserTV(true);
			isSelectIng = false;
		}
		private void canvas_KeyDown(object sender,KeyEventArgs e) {
			if (e.Key == Key.Space) {
				// Holding space turns the next canvas drag into panning until the key is released.
				Cursor = Cursors.ScrollAll;
				isMove1 = true;
			}
		}

		private void UserControl_SizeChanged(object sender,SizeChangedEventArgs e) {
			RectangleGeometry r1 = new RectangleGeometry(new Rect(0,0,this.ActualWidth,this.ActualHeight));
			// Clips drawing to the control's own bounds, so content outside them is not shown.
			this.Clip = r1;
		}
		private DTrigger reMoveEvet;

		private void canvas_KeyUp(object sender,KeyEventArgs e) {
			// setCursor restores the pen cursor only while the pointer is over the control.
			setCursor();
			isMove1 = false;
		}

		private void UserControl_ContextMenuOpening(object sender,ContextMenuEventArgs e) {
			// The flag is only raised when a menu exists, so presses are never blocked without a
			// visible menu.
			if (ContextMenu == null) return;
			showMenu = true;
        }

        private void UserControl_ContextMenuClosing(object sender,ContextMenuEventArgs e) {
            showMenu = false;
        }
        private void sCopy_Click(object sender,RoutedEventArgs e) {
			// Copies the NSR region as a DMap onto the clipboard under the "DMap" format that
			// sPast reads.
			DMap temp = map.CopyRectMap((short)NSR.X,(short)NSR.Y,(short)NSR.Width,(short)NSR.Height);
            DataObject dataObject = new DataObject("DMap", temp);
            Clipboard.SetDataObject(dataObject);
            RF.ShowTips(RF.T("复制成功"));
		}

		private void sPast_Click(object sender,RoutedEventArgs e) {
			showMenu = false;
			// Pasting needs a non-empty selection, and the paste lands at NSR's top-left cell.
			if (selectRect == null || selectRect.Tag == null || ((Rect)selectRect.Tag).Width == 0 || ((Rect)selectRect.Tag).Height == 0) {
				RF.ShowTalks(RF.T("请先在地图中选择黏贴的地点"));
				return;
			}
			if(Clipboard.ContainsData("DMap")) {
				IDataObject a = Clipboard.GetDataObject();
				DMap nowLoad = a.GetData("DMap") as DMap;
				map.PasteRectMap(nowLoad,(int)NSR.X,(int)NSR.Y,false);
				// A full init follows, because the paste can touch every layer.
				init(map);
			}
		}

		private void sCut_Click(object sender,RoutedEventArgs e) {
			// Takes the selection from the rectangle's Tag, copies it, then clears all three
			// layers there and redraws each layer.
			NSR = (Rect)selectRect.Tag;
			sCopy_Click(null,null);
			for (int i = 0; i < NSR.Width; ++i) {
				for (int j = 0; j < NSR.Height; ++j) {
					canvas.removeBlock((int)NSR.X + i,(int)NSR.Y + j,0);
					canvas.removeBlock((int)NSR.X + i,(int)NSR.Y + j,1);
					canvas.removeBlock((int)NSR.X + i,(int)NSR.Y + j,2);
				}
			}
			canvas.Children.Remove(selectRect);
			for(int i = 0; i < 3; ++i) {
                canvas.reDraw(i);
            }
			selectRect = null;
		}

		private void CommandBinding_Executed(object sender,ExecutedRoutedEventArgs e) {
			// In box select this copies the selected area. In trigger mode it copies the trigger.
			if (setPen == 0 && selectRect != null) {
				sCopy_Click(null,null);
			}
			if(setPen == 4) {
				eCopy();
			}
		}

		private void CommandBinding_Executed_1(object sender,ExecutedRoutedEventArgs e) {
			if (setPen == 0 && selectRect != null) {
				sCut_Click(null,null);
			}
		}

		private void CommandBinding_Executed_2(object sender,ExecutedRoutedEventArgs e) {
			if (setPen == 0 && selectRect != null) {
				sPast_Click(null,null);
			}
			if(setPen == 4) {
				ePast();
			}
		}

		private void iFMapSizeNS_onChangeSize_1(int num) {
			// Height must stay within 12 to 300. For example, 300 + 1 is rejected.
			if (map.height + num > 300 || map.height+num < 12) {
				RF.ShowTalks(RF.T("地图长宽只能修改到12~300"));
				return;
            }
			RF.RevokeSave(map);
			map.changeSize(map.width,(short)(map.height + num),2);
			init(map,true);
			xview.ScrollToBottom();
		}

		private void iFMapSizeNS_onChangeSize(int num) {
			if (map.height + num > 300 || map.height + num < 12) {
				RF.ShowTalks(RF.T("地图长宽只能修改到12~300"));
				return;
			}
			RF.RevokeSave(map);
			map.changeSize(map.width,(short)(map.height + num),1);
			init(map,true);
		}

		private void iFMapSizeWE_onChangeSize(int num) {
			// Width must stay between 20 and 300 before resizing and rebuilding at the new size.
			if (map.width + num > 300 || map.width + num < 20) {
				RF.ShowTalks(RF.T("地图长宽只能修改到12~300"));
				return;
			}
			RF.RevokeSave(map);
			map.changeSize((short)(map.width + num),map.height,3);
			init(map,true);
		}

		private void iFMapSizeWE_onChangeSize_1(int num) {
			if (map.width + num > 300 || map.width + num < 20) {
				RF.ShowTalks(RF.T("地图长宽只能修改到12~300"));
				return;
			}
			RF.RevokeSave(map);
			map.changeSize((short)(map.width + num),map.height,0);
			init(map,true);
			xview.ScrollToRightEnd();
		}

		public void RevokeMap() {
			// The snapshot is read into a temporary DMap and applied through map.Revoke, so the
			// map field keeps pointing at the same object.
			ReadData rd = RF.RevokeLoad();
			if (rd == null) return;
			DMap dm = new DMap(0,"");
			dm.read(rd);
			if (dm !=null) {
				map.Revoke(dm);
				init(map,true);
			}
		}

		private void eCopy() {
			DTrigger trigger = findDTrigger();
			if (trigger != null)
				RF.SaveToClipboard(trigger);
		}
		private void ePast() {
			// Clipboard triggers without a father go only to cells without a type -1 block.
			// Triggers with a father go only onto a block of the same type as that father. Both
			// get a fresh id from makeMaxTriggerId.
			if(map.getEventCount()>=5&& RF.NoActivity(Window.GetWindow(this),RF.T("新建触发器")))return;
			RF.RevokeSave(map);
			DTrigger trigger = findDTrigger();
			if (trigger == null) {
				DTrigger c = RF.LoadForClipboard<DTrigger>("触发器数据");
				if (c != null) {
					DBlock block = findSelectRect();
					if(block == null) {
						if(c.father == null) {
							c.id = map.makeMaxTriggerId();
							c.x = NSB.x;
							c.y = NSB.y;
							map.trigger.Add(c);
							canvas.addTrigger(c,-1,-1);
							canvas.showEvents(true);
							RV.MainWindow.mainPlane.eventList.init(map);
							return;
						} 
					} else {
						if( c.father != null && block.type == c.father.type) {
							c.id = map.makeMaxTriggerId();
							c.father = block;
							block.trigger = c;
							canvas.addTrigger(c,NSB.x,NSB.y);
							canvas.showEvents(true);
							RV.MainWindow.mainPlane.eventList.init(map);
							return;
						}
					}
					RF.ShowTalks(RF.T("只能粘贴到合适的位置"));
				}
			} else {
				RF.ShowTalks(RF.T("此处已经有触发器"));
			}
		}
		private void eCut() {
			eCopy();
			eDel();
		}

		private void eDel() {
			DTrigger trigger = findDTrigger();
			if (trigger == null) return;
			RF.RevokeSave(map);
			// Free triggers live in map.trigger, while block triggers hang off their father block,
			// so each is detached from its own owner.
			if (trigger.father == null) {
				map.trigger.Remove(trigger);
			}else {
				trigger.father.trigger = null;
			}
			canvas.delTrigger(trigger);
			canvas.showEvents(true);
			RV.MainWindow.mainPlane.eventList.init(map);
		}
		private void eAdd() {
			// Same flow as a trigger-mode double click, except editing an existing trigger does
			// not refresh the event list.
			if (map.getEventCount() >= 5 && RF.NoActivity(Window.GetWindow(this),RF.T("新建触发器"))) return;
			RF.RevokeSave(map);
			DBlock block = findBlock(NSB.x,NSB.y);
			if (block == null) {
				Trigger.TMain win = new Trigger.TMain(map,NSB.x,NSB.y);
				win.Owner = RV.MainWindow;
				bool? b = win.ShowDialog();
				if (b == true) {
					if (win.newEvent) {
						canvas.addTrigger(win.data,-1,-1);
						RV.MainWindow.mainPlane.eventList.AddRT1(win.data);
					} else {
						canvas.updateTrigger(win.data);
					}
				}
			} else {
				Trigger.TMain win = new Trigger.TMain(map,block);
				win.Owner = RV.MainWindow;
				bool? b = win.ShowDialog();
				if (b == true) {
					if (win.newEvent) {
						canvas.addTrigger(win.data,NSB.x,NSB.y);
						RV.MainWindow.mainPlane.eventList.AddRT2(win.data,NSB.x,NSB.y,block);
					}
				}
			}
		}
		private void ContextMenu_Opened(object sender,RoutedEventArgs e) {
			ContextMenu cm = sender as ContextMenu;
			for(int i = 0; i < cm.Items.Count; ++i) {
				if(cm.Items[i] is MenuItem) {
					MenuItem mi = cm.Items[i] as MenuItem;
					// Copy, cut and delete need a trigger under the cursor. Paste needs clipboard
					// text.
					if(mi.Name == "eCopy" || mi.Name == "eCut"||mi.Name=="eDel") {
						mi.IsEnabled = findDTrigger() != null;
					} else if(mi.Name == "ePast") {
						mi.IsEnabled = Clipboard.GetText() !=null;
					}
				}
			}
		}

		private void CommandBinding_Executed_3(object sender,ExecutedRoutedEventArgs e) {
			eDel();
		}
		private DTrigger findDTrigger() {
			// A selected inner block's trigger wins first. Then come the triggers on level1,
			// level2 and level3 at NSB, and finally the free trigger list.
			foreach(KeyValuePair<DBlock,BInBlock> a in canvas.inblocks) {
				if (a.Value.isSelect && a.Value.data.trigger!=null) {
					return a.Value.data.trigger;
				}
			}
			if (NSB.x < 0 || NSB.y <0) return null;	//用于郁闷的menu打开检查时会引发数组越界
			if (map.level1[NSB.x,NSB.y]!=null&& map.level1[NSB.x,NSB.y].trigger != null) {
				return map.level1[NSB.x,NSB.y].trigger;
			} else if (map.level2[NSB.x,NSB.y]!=null && map.level2[NSB.x,NSB.y].trigger != null) {
				return map.level2[NSB.x,NSB.y].trigger;
			} else if (map.level3[NSB.x,NSB.y]!=null && map.level3[NSB.x,NSB.y].trigger != null) {
				return map.level3[NSB.x,NSB.y].trigger;
			} else {
				for(int i = 0; i < map.trigger.Count; ++i) {
					if(map.trigger[i].x == NSB.x && map.trigger[i].y == NSB.y) {
						return map.trigger[i];
					}
				}
				return null;
			}
        }

        private void eCopy_Click(object sender,RoutedEventArgs e) {
			eCopy();
        }

        private void eCut_Click(object sender,RoutedEventArgs e) {
			eCut();
		}

        private void ePast_Click(object sender,RoutedEventArgs e) {
			ePast();
        }

        private void eDel_Click(object sender,RoutedEventArgs e) {
			eDel();
        }

        private void eAdd_Click(object sender,RoutedEventArgs e) {
			eAdd();
        }

        private void UserControl_KeyDown(object sender,KeyEventArgs e) {
			if (e.Key == Key.Space) {
				Cursor = Cursors.ScrollAll;
				isMove1 = true;
			}
		}

		private void UserControl_KeyUp(object sender,KeyEventArgs e) {
			setCursor();
			isMove1 = false;
		}

		private void eStart_Click(object sender,RoutedEventArgs e) {
			// Makes the hovered cell of this map the project start position and redraws the start
			// marker.
			RV.NowProject.startId =(short) map.id;
			RV.NowProject.startX =(short) NSB.x;
			RV.NowProject.startY =(short) NSB.y;
			canvas.updateStart(RV.NowProject.startX,RV.NowProject.startY);
        }
		private DBlock findSelectRect() {
			// Returns the selected inner block's host, otherwise the first type -1 block at NSB
			// across the three layers, otherwise null.
			foreach (KeyValuePair<DBlock,BInBlock> a in canvas.inblocks) {
				if (a.Value.isSelect) {
					return a.Value.data;
				}
			}
			if (map.level1[NSB.x,NSB.y]!=null && map.level1[NSB.x,NSB.y].type == -1) {
				return map.level1[NSB.x,NSB.y];
			} else if (map.level2[NSB.x,NSB.y]!=null && map.level2[NSB.x,NSB.y].type == -1) {
				return map.level2[NSB.x,NSB.y];
			} else if (map.level3[NSB.x,NSB.y]!=null && map.level3[NSB.x,NSB.y].type == -1) {
				return map.level3[NSB.x,NSB.y];
			}
			return null;
		}
	}
}
