using GarneLix.Data;
using GarneLix.Root;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media.Imaging;

using System.Linq;

namespace GarneLix.SelfUI.Data {
    #region basic
    [Serializable]
    public class DUIBase {
        public List<DUICtrlBase> ctrls;

        public DUIBase() {
        }

        #region write read
        #endregion
    }

    [Serializable]
    public class DUICtrlBase : INotifyPropertyChanged {
        public string key;
        public int level;
        public string msg;
        public string viewportKey;
        public bool notLock;
        public DIf showIf;

        public string reference;
        public short HAlign;
        public short VAlign;
        public bool pointUserValue;
        public int x;
        public int y;
        public short zoomX;
        public short zoomY;
        public short angle;
        public short opacity;

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;
        public Visibility IsDeep {
            get {
                return viewportKey != "" ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        public string Level {
            get {
                return level + "";
            }
        }
        public bool IsLock {
            get {
                return !notLock;
            }
            set {
                notLock = !value;
                if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("IsLock"));
            }
        }
        public string Text {
            get {
                return key;
            }
            set {
                key = value;
                if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("Text"));
            }
        }
        public bool isVisible {
            get {
                return notLock;
            }
            set {
                notLock = value;
                if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("ShowLock"));
            }
        }
        public BitmapImage Pic {
            get {
                if (this is DUIButton) return RF.CacheLoadApp("View/UI/edit/tegai/button/anniu.png");
                else if (this is DUICheck) return RF.CacheLoadApp("View/UI/edit/tegai/check/xuanze.png");
                else if (this is DUIPic) return RF.CacheLoadApp("View/UI/edit/tegai/pic/tupian.png");
                else if (this is DUIRegion) return RF.CacheLoadApp("View/UI/edit/tegai/region/quyu.png");
                else if (this is DUICtrlItem) return RF.CacheLoadApp("View/UI/edit/tegai/item/gezi.png");
                else if (this is DUIBar) return RF.CacheLoadApp("View/UI/edit/tegai/bar/tiaoxingtu.png");
                else if (this is DUIView) return RF.CacheLoadApp("View/UI/edit/tegai/view/shitu.png");
                else if (this is DUIAutoPic) return RF.CacheLoadApp("View/UI/edit/tegai/autopic/zidongbofangtupian.png");
                else if (this is DUIText) return RF.CacheLoadApp("View/UI/edit/tegai/text/wenben.png");
                else return RF.CacheLoadApp("View/UI/edit/tegai/unknow.png");
            }
        }
        public double HPointUI(Size size, Rect rect = default(Rect)) {
            double nx = 0;
            int rx = 0;
            if (pointUserValue) {
                DValue v = RF.FindValue(x);
                if (v != null) {
                    int tx = 0;
                    if (int.TryParse(v.defValue, out tx)) {
                        rx = tx;
                    }
                }
            } else {
                rx = x;
            }
            if (reference == "" && viewportKey == "") {
                if (HAlign == 0) {
                    nx = rx;
                } else if (HAlign == 1) {
                    nx = (RV.NowProject.gameWidth - size.Width) / 2.0 + rx;
                } else {
                    nx = RV.NowProject.gameWidth - size.Width + rx;
                }
            } else {
                if (HAlign == 0) {
                    nx = rect.X + rx;
                } else if (HAlign == 1) {
                    nx = rect.X + (rect.Width - size.Width) / 2.0 + rx;
                } else {
                    nx = rect.X + (rect.Width - size.Width) + rx;
                }
            }
            return nx;
        }
        public void HPointUI_R(double x, Size size, Rect rect = default(Rect)) {
            if (reference == "" && viewportKey == "") {
                if (HAlign == 0) {
                    this.x = (int)x;
                } else if (HAlign == 1) {
                    this.x = (int)(x - (RV.NowProject.gameWidth - size.Width) / 2.0);
                } else {
                    this.x = (int)(x - (RV.NowProject.gameWidth - size.Width));
                }
            } else {
                if (HAlign == 0) {
                    this.x = (int)(x - rect.X);
                } else if (HAlign == 1) {
                    this.x = (int)(x - (rect.X + (rect.Width - size.Width) / 2.0));
                } else {
                    this.x = (int)(x - (rect.X + (rect.Width - size.Width)));
                }
            }
        }
        public double VPointUI(Size size, Rect rect = default(Rect)) {
            double ny = 0;
            int ry = 0;
            if (pointUserValue) {
                DValue v = RF.FindValue(y);
                if (v != null) {
                    int ty = 0;
                    if (int.TryParse(v.defValue, out ty)) {
                        ry = ty;
                    }
                }
            } else {
                ry = y;
            }
            if (reference == "" && viewportKey == "") {
                if (VAlign == 0) {
                    ny = ry;
                } else if (VAlign == 1) {
                    ny = (RV.NowProject.gameHeight - size.Height) / 2.0 + ry;
                } else {
                    ny = RV.NowProject.gameHeight - size.Height + ry;
                }
            } else {
                if (VAlign == 0) {
                    ny = rect.Y + ry;
                } else if (VAlign == 1) {
                    ny = rect.Y + (rect.Height - size.Height) / 2.0 + ry;
                } else {
                    ny = rect.Y + (rect.Height - size.Height) + ry;
                }
            }
            return ny;
        }
        public void VPointUI_R(double y, Size size, Rect rect = default(Rect)) {
            if (reference == "" && viewportKey == "") {
                if (VAlign == 0) {
                    this.y = (int)y;
                } else if (VAlign == 1) {
                    this.y = (int)(y - (RV.NowProject.gameHeight - size.Height) / 2.0);
                } else {
                    this.y = (int)(y - (RV.NowProject.gameHeight - size.Height));
                }
            } else {
                if (VAlign == 0) {
                    this.y = (int)(y - rect.Y);
                } else if (VAlign == 1) {
                    this.y = (int)(y - (rect.Y + (rect.Height - size.Height) / 2.0));
                } else {
                    this.y = (int)(y - (rect.Y + (rect.Height - size.Height)));
                }
            }
        }

        public DUICtrlBase(string key) {
            this.key = key;
            level = 0;
            msg = "";
            viewportKey = "";
            notLock = true;
            showIf = new DIf();
            reference = "";
            HAlign = 0;
            VAlign = 0;
            pointUserValue = false;
            x = 0;
            y = 0;
            zoomX = 100;
            zoomY = 100;
            angle = 0;
            opacity = 255;
        }

        #region write read
        public DUICtrlBase(ReadData rd) {
            key = rd.ReadString();
            level = rd.ReadInt();
            if (DUI.code >= 2) {
                msg = rd.ReadString();
            } else {
                msg = "";
            }
            viewportKey = rd.ReadString();
            notLock = rd.ReadBool();
            showIf = new DIf(rd);
            reference = rd.ReadString();
            HAlign = rd.ReadShort();
            VAlign = rd.ReadShort();
            pointUserValue = rd.ReadBool();
            x = rd.ReadInt();
            y = rd.ReadInt();
            zoomX = rd.ReadShort();
            zoomY = rd.ReadShort();
            angle = rd.ReadShort();
            opacity = rd.ReadShort();
        }
        public virtual byte[] write() {
            WriteData wd = new WriteData();
            wd.aString(key);
            wd.aInt(level);
            wd.aString(msg);
            wd.aString(viewportKey);
            wd.aBool(notLock);
            wd.aByte(showIf.write());
            wd.aString(reference);
            wd.aShort(HAlign);
            wd.aShort(VAlign);
            wd.aBool(pointUserValue);
            wd.aInt(x);
            wd.aInt(y);
            wd.aShort(zoomX);
            wd.aShort(zoomY);
            wd.aShort(angle);
            wd.aShort(opacity);
            return wd.getByts();
        }
        #endregion
    }
    #endregion

    #region ctrl
    [Serializable]
    public class DUIButton : DUICtrlBase {
        public short picType;
        public string pic1;
        public string pic2;
        public string pic3;
        public DUIMText text;
        public DIf enableIF;
        public DUIDO hoverEvent;
        public DUIDO clickEvent;
        public DUIDO downEvent;
        public DUIDO leaveEvent;

        public DUIButton(string key)
            : base(key) {
            picType = 0;
            pic1 = "View/UI/button/button_0.png";
            pic2 = "View/UI/button/button_1.png";
            pic3 = "";
            text = new DUIMText("文本");
            enableIF = new DIf();
            hoverEvent = new DUIDO();
            clickEvent = new DUIDO();
            downEvent = new DUIDO();
            leaveEvent = new DUIDO();
        }

        #region write read
        public DUIButton(ReadData rd)
            : base(rd) {
            picType = rd.ReadShort();
            pic1 = rd.ReadString();
            pic2 = rd.ReadString();
            pic3 = rd.ReadString();
            text = new DUIMText(rd);
            enableIF = new DIf(rd);
            hoverEvent = new DUIDO(rd);
            clickEvent = new DUIDO(rd);
            downEvent = new DUIDO(rd);
            if (DUI.code >= 2) {
                leaveEvent = new DUIDO(rd);
            } else {
                leaveEvent = new DUIDO();
            }
        }
        public override byte[] write() {
            WriteData wd = new WriteData();
            wd.aShort(1);//type
            wd.aByte(base.write());
            wd.aShort(picType);
            wd.aString(pic1);
            wd.aString(pic2);
            wd.aString(pic3);
            wd.aByte(text.write());
            wd.aByte(enableIF.write());
            wd.aByte(hoverEvent.write());
            wd.aByte(clickEvent.write());
            wd.aByte(downEvent.write());
            wd.aByte(leaveEvent.write());
            return wd.getByts();
        }
        #endregion
    }

    [Serializable]
    public class DUICheck : DUICtrlBase {
        public int num;
        public int defIndex;
        public string pic1;
        public string pic2;
        public string pic3;
        public int dx;
        public int dy;
        public List<DUICheckMin> checks;

        public DUICheck(string key)
            : base(key) {
            num = 3;
            defIndex = 0;
            pic1 = "View/UI/check/check_0.png";
            pic2 = "View/UI/check/check_1.png";
            pic3 = "";
            dx = 100;
            dy = 0;
            checks = new List<DUICheckMin>();
            for (int i = 0; i < num; i++) {
                DUICheckMin check1 = new DUICheckMin();
                check1.text.text = "选项" + i;
                checks.Add(check1);
            }
        }

        #region write read
        public DUICheck(ReadData rd)
            : base(rd) {
            num = rd.ReadInt();
            defIndex = rd.ReadInt();
            pic1 = rd.ReadString();
            pic2 = rd.ReadString();
            pic3 = rd.ReadString();
            dx = rd.ReadInt();
            dy = rd.ReadInt();
            checks = new List<DUICheckMin>();
            int cn = rd.ReadInt();
            for (int i = 0; i < cn; i++) {
                checks.Add(new DUICheckMin(rd));
            }
        }
        public override byte[] write() {
            WriteData wd = new WriteData();
            wd.aShort(3);//type
            wd.aByte(base.write());
            wd.aInt(num);
            wd.aInt(defIndex);
            wd.aString(pic1);
            wd.aString(pic2);
            wd.aString(pic3);
            wd.aInt(dx);
            wd.aInt(dy);
            wd.aInt(checks.Count);
            for (int i = 0; i < checks.Count; i++) {
                wd.aByte(checks[i].write());
            }
            return wd.getByts();
        }
        #endregion
    }

    [Serializable]
    public class DUICheckMin {
        public DUIMText text;
        public DIf enableIf;
        public DUIDO changeEvent;
        public DUIDO doEvent;
        public bool visible;

        public DUICheckMin() {
            text = new DUIMText();
            enableIf = new DIf();
            changeEvent = new DUIDO();
            doEvent = new DUIDO();
            visible = true;
        }

        #region write read
        public DUICheckMin(ReadData rd) {
            text = new DUIMText(rd);
            enableIf = new DIf(rd);
            changeEvent = new DUIDO(rd);
            doEvent = new DUIDO(rd);
            if (DUI.code >= 7) {
                visible = rd.ReadBool();
            } else {
                visible = true;
            }
        }
        public byte[] write() {
            WriteData wd = new WriteData();
            wd.aByte(text.write());
            wd.aByte(enableIf.write());
            wd.aByte(changeEvent.write());
            wd.aByte(doEvent.write());
            wd.aBool(visible);
            return wd.getByts();
        }
        #endregion
    }

    [Serializable]
    public class DUICtrlItem : DUICtrlBase {
        public int id;
        public string args;
        public int pwidth;
        public int pheight;

        public DUICtrlItem(string key)
            : base(key) {
            id = 0;
            args = "";
            pwidth = 80;
            pheight = 80;
        }

        #region write read
        public DUICtrlItem(ReadData rd)
            : base(rd) {
            id = rd.ReadInt();
            args = rd.ReadString();
            pwidth = rd.ReadInt();
            pheight = rd.ReadInt();
        }
        public override byte[] write() {
            WriteData wd = new WriteData();
            wd.aShort(9);//type
            wd.aByte(base.write());
            wd.aInt(id);
            wd.aString(args);
            wd.aInt(pwidth);
            wd.aInt(pheight);
            return wd.getByts();
        }
        #endregion
    }
    #endregion

    [Serializable]
    public class DUIDO {
        public short eventType;
        public List<DEvent> eventEvents;
        public string eventScript;

        public DUIDO() {
            eventType = 0;
            eventEvents = new List<DEvent>();
            eventScript = "";
        }

        #region write read
        public DUIDO(ReadData rd) {
            eventType = rd.ReadShort();
            int ce = rd.ReadInt();
            eventEvents = new List<DEvent>();
            for (int i = 0; i < ce; i++) {
                DEvent de = new DEvent(null, false);
                de.read(rd);
                eventEvents.Add(de);
            }
            eventScript = rd.ReadString();
        }
        public byte[] write() {
            WriteData wd = new WriteData();
            wd.aShort(eventType);
            wd.aInt(eventEvents.Count);
            for (int i = 0; i < eventEvents.Count; i++) {
                wd.aByte(eventEvents[i].save());
            }
            wd.aString(eventScript);
            return wd.getByts();
        }
        #endregion
    }
}
