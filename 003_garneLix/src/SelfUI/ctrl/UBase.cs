/*
 * Gives a common shape to editor UI controls. Position, zoom, opacity, visibility, angle and
 * bounds are virtual, with defaults that return zero, false or empty and ignore writes. Subclasses
 * override only what they support.
 */
using GarneLix.SelfUI.Data;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace GarneLix.SelfUI.ctrl {
	public class UBase {
		public delegate void iFDelegate(UBase uCtrl, MouseButtonEventArgs e);
		/// <summary>
		/// Virtual so subclasses can override it; UBase itself never raises it.
		/// </summary>
		public virtual event iFDelegate onDown;

		public object tag;
		public DUICtrlBase data;
		public List<UBase> flist;
		public virtual double X { get { return 0; } set { } }
		public virtual double Y { get { return 0; } set { } }
		public virtual Int32 Z { get { return 0; } set { } }
		public virtual double ZoomX { get { return 0; } set { } }
		public virtual double ZoomY { get { return 0; } set { } }
		public virtual double Opacity { get { return 0; } set { } }
		public virtual bool Visible { get { return false; } set { } }
		public virtual double Angle { get { return 0; } set { } }
		public virtual Size Size { get { return new Size(); } }
		public virtual Rect Rect { get { return new Rect(); } set { } }
		/// <summary>
		/// Defaults to true for every control.
		/// </summary>
		public bool isCanMove = true;
		public virtual void setEnable(bool enable = true) { }
		public virtual void dispose() { }
	}
}
