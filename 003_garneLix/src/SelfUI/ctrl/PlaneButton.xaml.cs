/*
 * Edits a button's settings held in a DUIButton and mirrors picture and text changes onto the
 * preview sprite when one is given. The Loaded handler sets up child editors, passes the four
 * mouse-event fields and the shared data to sub-panels, then calls init to show the current
 * picture mode and enable condition. Pictures are either resource paths picked in a WResSelect
 * dialog (picType 0) or value ids picked in value selectors (picType 1). Each change is written
 * straight into data, and most handlers then call win.edit().
 */
using static GarneLix.SelfUI.CUIUI;
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.SelfUI.Data;
using GarneLix.window;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace GarneLix.SelfUI.ctrl {
	/// <summary>
	/// PlaneButton.xaml 的交互逻辑
	/// </summary>
	public partial class PlaneButton : UserControl {
		DUIButton data;
		WUIMain win;
		List<DUICtrlBase> ctrls;
		bool isInit;
		bool isCtrl;
		UBase ubase;
		public PlaneButton(DUIButton data, WUIMain win, List<DUICtrlBase> ctrls, UBase ubase, bool isCtrl = false) {
			InitializeComponent();
			this.data = data;
			this.win = win;
			this.ctrls = ctrls;
			this.ubase = ubase;
			this.isCtrl = isCtrl;
			// Handlers that check isInit do nothing until Loaded has run.
			isInit = false;
		}

		private void UserControl_Loaded(object sender, RoutedEventArgs e) {
			pic.Title = RF.T("图片");
			pic.Elemnt = pic_g;
			enable.Title = RF.T("可用图片");
			enable.Elemnt = enable_g;
			enable.IsZoom = true;
			text.Title = RF.T("按钮文字");
			text.Elemnt = text_g;
			hover.Title = RF.T("鼠标进入");
			click.Title = RF.T("鼠标单击");
			down.Title = RF.T("鼠标按下");
			leave.Title = RF.T("鼠标离开");

			yes_select_v.listType = 2;
			no_select_v.listType = 2;
			no_enable_v.listType = 2;

			// isInit is set before init, so check changes that init makes are no longer ignored.
			isInit = true;
			hover.setData(data.hoverEvent, win);
			click.setData(data.clickEvent, win);
			down.setData(data.downEvent, win);
			leave.setData(data.leaveEvent, win);

			baseRoot.setData(data, win, ctrls, ubase);
			basePlane.setData(data, win, ctrls, ubase, false);
			init();
			// When isCtrl is false, each onMoveCtrl from win.t1 makes basePlane reread its
			// position from data.
			if (isCtrl) {

			} else {
				win.t1.onMoveCtrl += new iFDelegate(T1_onMoveCtrl);
			}
		}

		private void T1_onMoveCtrl() {
			basePlane.updatePointForData();
		}

		public void init() {
			// In mode 0, pic1 to pic3 are paths shown as text and the value selectors are cleared.
			// In mode 1 they hold value ids as strings, which are looked up with RF.FindValue.
			if (data.picType == 0) {
				p1.IsChecked = true;
				no_select.setText(data.pic1);
				yes_select.setText(data.pic2);
				no_enable.setText(data.pic3);
				yes_select_v.init(null);
				no_select_v.init(null);
				no_enable_v.init(null);
			} else {
				p2.IsChecked = true;
				no_select_v.init(RF.FindValue(data.pic1));
				yes_select_v.init(RF.FindValue(data.pic2));
				no_enable_v.init(RF.FindValue(data.pic3));
			}
			enable_if.init(data.enableIF);
			updateButtonText();
		}

		private void p1_Checked(object sender, RoutedEventArgs e) {
			if (!isInit)
				return;
			// All six pickers are disabled first, then only the set for the checked mode is
			// enabled again, and picType follows that mode.
			no_enable.IsEnabled = false;
			no_select.IsEnabled = false;
			yes_select.IsEnabled = false;
			no_enable_v.IsEnabled = false;
			no_select_v.IsEnabled = false;
			yes_select_v.IsEnabled = false;
			if (p1.IsChecked == true) {
				no_enable.IsEnabled = true;
				no_select.IsEnabled = true;
				yes_select.IsEnabled = true;
				data.picType = 0;
			} else {
				no_enable_v.IsEnabled = true;
				no_select_v.IsEnabled = true;
				yes_select_v.IsEnabled = true;
				data.picType = 1;
			}
		}

		private void no_select_onClick(object obj) {
			// The dialog is seeded with the current path and with whether one is set. On OK, the
			// workspace "/res/" prefix is removed, so WorkPath+"/res/ui/a.png" is stored as
			// "ui/a.png". On cancel, the path is cleared only if the dialog reports isDel.
			WResSelect wrs = new WResSelect(7, data.pic1 != "", -1, data.pic1);
			wrs.Owner = Window.GetWindow(this);
			if (wrs.ShowDialog() == true) {
				data.pic1 = (wrs.SelectItem as string).Replace(RV.WorkPath + "/res/", "");
				no_select.setText(data.pic1);
				win.edit();
			} else {
				if (wrs.isDel) {
					data.pic1 = "";
					no_select.setText(data.pic1);
					win.edit();
				}
			}

			// Runs whatever the dialog result was. It reloads the bitmap from WorkPath/res/pic1,
			// drops the old bitmap before setting the new one, and redraws the text. basePlane
			// then updates its position.
			if (ubase is USprite) {
				USprite button = ubase as USprite;
				System.Drawing.Bitmap pic = RF.LoadBitmap(RV.WorkPath + "/res/" + data.pic1);
				button.disposeBitmap();
				button.setBitmap(pic);
				button.drawMinText(data.text);
			}
			basePlane.updatePoint();
		}

		private void yes_select_onClick(object obj) {
			// Unlike pic1, a change to pic2 does not refresh the preview sprite.
			WResSelect wrs = new WResSelect(7, data.pic2 != "", -1, data.pic2);
			wrs.Owner = Window.GetWindow(this);
			if (wrs.ShowDialog() == true) {
				data.pic2 = (wrs.SelectItem as string).Replace(RV.WorkPath + "/res/", "");
				yes_select.setText(data.pic2);
				win.edit();
			} else {
				if (wrs.isDel) {
					data.pic2 = "";
					yes_select.setText(data.pic2);
					win.edit();
				}
			}
		}



		private void no_enable_onClick(object obj) {
			WResSelect wrs = new WResSelect(7, data.pic3 != "", -1, data.pic3);
			wrs.Owner = Window.GetWindow(this);
			if (wrs.ShowDialog() == true) {
				data.pic3 = (wrs.SelectItem as string).Replace(RV.WorkPath + "/res/", "");
				no_enable.setText(data.pic3);
				win.edit();
			} else {
				if (wrs.isDel) {
					data.pic3 = "";
					no_enable.setText(data.pic3);
					win.edit();
				}
			}
		}



		private void no_select_v_onSelect(object obj) {
			DValue value = obj as DValue;
			if (value != null) {
				// The id is stored, but the preview loads the path given by the value's string.
				data.pic1 = value.id + "";
				if (ubase is USprite) {
					USprite button = ubase as USprite;
					System.Drawing.Bitmap pic = RF.LoadBitmap(RV.WorkPath + "/res/" + value.getStringValue());
					button.disposeBitmap();
					button.setBitmap(pic);
					button.drawMinText(data.text);
				}
				win.edit();
			}
			// This runs even when obj is not a DValue.
			basePlane.updatePoint();
		}

		private void yes_select_v_onSelect(object obj) {
			DValue value = obj as DValue;
			if (value != null) {
				data.pic2 = value.id + "";
				win.edit();
			}
		}

		private void no_enable_v_onSelect(object obj) {
			DValue value = obj as DValue;
			if (value != null) {
				data.pic3 = value.id + "";
				win.edit();
			}
		}

		private void enable_if_onSelect(object obj) {
			// If obj is not a DIf, enableIF becomes null.
			data.enableIF = obj as DIf;
			win.edit();
		}

		private void text_button_Click(object sender, RoutedEventArgs e) {
			WUITextMin wut = new WUITextMin(data.text);
			wut.Owner = Window.GetWindow(this);
			if (wut.ShowDialog() == true) {
				data.text = wut.data;
				updateButtonText();
				USprite button = ubase as USprite;
				if (button != null)
					button.drawMinText(data.text);
			}
			// This is called even when the dialog is cancelled.
			win.edit();
		}

		public void updateButtonText() {
			string txt = "";
			// textType 0 uses the literal text. Type 1 uses the string of value vid and stays
			// empty if that value is not found. Any other type falls back to the literal text.
			if (data.text.textType == 0) {
				txt = data.text.text;
			} else if (data.text.textType == 1) {
				DValue dValue = RF.FindValue(data.text.vid);
				if (dValue != null) {
					txt = dValue.getStringValue();
				}
			} else {
				txt = data.text.text;
			}
			// For example, a 20-character text shows its first 15 characters followed by " ...".
			if (txt.Length > 15) {
				text_button.Content = txt.Substring(0, 15) + " ...";
			} else {
				text_button.Content = txt;
			}
		}
	}
}
