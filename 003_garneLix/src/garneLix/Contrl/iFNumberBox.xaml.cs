/*
 * Implements a numeric text box with step buttons, keeping its text to one of four number kinds
 * chosen by NumType and limited by MinValue, MaxValue, NumberLength and PointLenth. KeyDown
 * filters keystrokes before they change the text. TextChanged then reparses and rewrites whatever
 * got through, and LostFocus clamps the final text into the MinValue to MaxValue range. Value is
 * the shared gateway: its getter parses and clamps the text, its setter writes text and raises
 * OnValueChanged, and the add and sub buttons step through it. The focus handlers attach and
 * detach a mouse hook so that a click into an unfocused box selects all of its text.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GarneLix.Contrl
{
    /// <summary>
    /// iFNumberBox.xaml 的交互逻辑
    /// </summary>
    public partial class iFNumberBox : UserControl
    {
        #region 属性

        /// <summary>
        /// Decimal and UDecimal accept a fractional part and Int and UInt do not; the unsigned
        /// kinds get no minus key in KeyDown, and UDecimal takes its rules from the default branch
        /// of that switch.
        /// </summary>
        public enum Type : int
        {
            Decimal,
            UDecimal,
            Int,
            UInt,
        }

        public static readonly DependencyProperty NumTypeProperty = DependencyProperty.Register("NumType", typeof(Type), typeof(iFNumberBox));

        /// <summary>
        /// MinValue and MaxValue share CheckProperty, so changing either one re-checks their order.
        /// </summary>
        public static readonly DependencyProperty MaxValueProperty = DependencyProperty.Register("MaxValue", typeof(decimal), typeof(iFNumberBox), new FrameworkPropertyMetadata(
                  new PropertyChangedCallback(CheckProperty)));

        public static readonly DependencyProperty MinValueProperty = DependencyProperty.Register("MinValue", typeof(decimal), typeof(iFNumberBox), new FrameworkPropertyMetadata(
                  new PropertyChangedCallback(CheckProperty)));

        /// <summary>
        /// Digits allowed after the point; KeyDown compares the fraction length against it, and any
        /// positive value makes the step buttons move by 0.1 instead of 1.
        /// </summary>
        public static readonly DependencyProperty PointLenthProperty = DependencyProperty.Register("PointLenth", typeof(int), typeof(iFNumberBox));

        /// <summary>
        /// Digits allowed before the point; KeyDown stops further typing at this length, and
        /// TextChanged resets Int and UInt input whose integer part is longer to 0.
        /// </summary>
        public static readonly DependencyProperty NumberLengthProperty = DependencyProperty.Register("NumberLength", typeof(int), typeof(iFNumberBox));

        public delegate void iFDelegate(iFNumberBox sender);
        #endregion

        /// <summary>
        /// Set by KeyDown from the pressed key; the Value getter and the text handlers declare
        /// their own locals of the same name.
        /// </summary>
        private string val;

        public iFNumberBox()
        {
            val = "";
            this.InitializeComponent();
            // MinValue is set before MaxValue, so the CheckProperty pass after each setter finds
            // the two already in order.
            MinValue = int.MinValue;
            MaxValue = int.MaxValue;
            this.NumType = Type.Int;
            this.PointLenth = 0;
            this.NumberLength = 13;
        }

        #region 事件
        /// <summary>
        /// 当值改变时将调用
        /// </summary>
        public event iFDelegate OnValueChanged;
        /// <summary>
        /// 当回车被按下时将调用
        /// </summary>
        public event iFDelegate OnEnter;
        #endregion

        #region 公开属性

        /// <summary>
        /// 获取或设置输入类型
        /// </summary>
        public Type NumType { get => (Type)GetValue(NumTypeProperty); set => SetValue(NumTypeProperty, value); }

        /// <summary>
        /// 数值最大值
        /// </summary>
        public decimal MaxValue { get => (decimal)GetValue(MaxValueProperty); set => SetValue(MaxValueProperty, value); }

        /// <summary>
        /// 数值最小值
        /// </summary>
        public decimal MinValue { get => (decimal)GetValue(MinValueProperty); set => SetValue(MinValueProperty, value); }

        /// <summary>
        /// 数字长度
        /// </summary>
        public int NumberLength { get => (int)GetValue(NumberLengthProperty); set => SetValue(NumberLengthProperty, value); }

        /// <summary>
        /// 小数位长度
        /// </summary>
        public int PointLenth { get => (int)GetValue(PointLenthProperty); set => SetValue(PointLenthProperty, value); }
        /// <summary>
        /// 当前数值
        /// </summary>
        public decimal Value
        {
            // Parses the current text and clamps it, e.g. with MinValue 0 and MaxValue 100 the
            // text 250 reads as 100; text that does not parse reads as 0, whatever the range.
            get
            {
                decimal val = 0;
                if (decimal.TryParse(this.textbox.Text, out val))
                {
                    if (val < MinValue)
                    {
                        val = MinValue;
                    }
                    else if (val > MaxValue)
                    {
                        val = MaxValue;
                    }
                    return val;
                }
                else
                {
                    return 0;
                }
            }
            // Writes the decimal's string form without clamping; clamping happens only when Value
            // is read or when focus leaves.
            set
            {
                this.textbox.Text = value.ToString();
                OnValueChanged?.Invoke(this);
            }
        }
        #endregion

        /// <summary>
        /// 条件判断
        /// </summary>
        static void CheckProperty(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {

            // Only MaxValue is ever moved: with MaxValue 10, setting MinValue to 50 makes MaxValue
            // 50, and that assignment re-enters this callback, which now finds the two equal and
            // changes nothing.
            iFNumberBox numberVox = d as iFNumberBox;
            if (numberVox.MaxValue < numberVox.MinValue) numberVox.MaxValue = numberVox.MinValue;
        }

        private void textbox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Length before any rewrite, used below to decide whether the caret has to be moved.
            int Start = this.textbox.Text.Length;
            // Returns while the first occurrence of pooled string 3638 is the last character,
            // leaving such partly typed text untouched.
            if (this.textbox.Text.IndexOf(StringPool.Get(3638)) == this.textbox.Text.Length - 1)
            {
                return;
            }

            if (Start == 0)
            {
                return;
            }

            decimal num = 0;
            // Text equal to any of these five pooled strings is left as typed; other text is
            // parsed, and text that fails to parse leaves num at 0 and is replaced by that 0.
            if (this.textbox.Text != StringPool.Get(7004) && this.textbox.Text != StringPool.Get(3638) && this.textbox.Text != StringPool.Get(53522) && this.textbox.Text != StringPool.Get(53530) && this.textbox.Text != StringPool.Get(53538))
            {
                if (decimal.TryParse(this.textbox.Text, out num))
                {
                    if (NumType == Type.Decimal || NumType == Type.UDecimal)
                    {
                    }
                    else
                    {
                        // For Int and UInt, an integer part longer than NumberLength resets to 0;
                        // otherwise the value is rounded half away from zero, e.g. 2.5 becomes 3
                        // and -2.5 becomes -3.
                        if (num.ToString().Split('.')[0].Length > this.NumberLength)
                        {
                            num = 0;
                        }
                        else
                        {
                            num = Math.Round(num, 0, MidpointRounding.AwayFromZero);
                        }
                    }
                }
                // When the rewritten text differs in length from what was typed, the caret moves
                // to its end, e.g. 007 becomes 7 with the caret after the 7.
                if (Math.Abs(Start - num.ToString().Length) > 0)
                {
                    this.textbox.Text = num.ToString();
                    this.textbox.CaretIndex = num.ToString().Length;
                }
                else
                {
                    this.textbox.Text = num.ToString();
                }
            }
            // For unsigned kinds, text still holding pooled string 7004 is replaced by the
            // absolute value of num.
            if ((NumType == Type.UDecimal || NumType == Type.UInt) && textbox.Text.Contains(StringPool.Get(7004)))
            {
                textbox.Text = Math.Abs(num).ToString();
            }
            // For integer kinds, text still holding pooled string 3638 is replaced by num reparsed
            // as an int.
            if ((NumType == Type.UInt || NumType == Type.Int) && textbox.Text.Contains(StringPool.Get(3638)))
            {
                textbox.Text = int.Parse(num.ToString()).ToString();
            }

            // Assigning Value writes the text again and raises OnValueChanged, so that event fires
            // for every edit whose final text parses.
            decimal val = 0;
            if (decimal.TryParse(textbox.Text, out val))
            {
                Value = val;
            }
        }

        /// <summary>
        /// Runs before the key changes the text: setting e.Handled to true drops the keystroke, and
        /// every check below works on the text as it was before the key.
        /// </summary>
        private void textbox_KeyDown(object sender, KeyEventArgs e)
        {

            string oldText = textbox.Text;
            int SelectionStart = textbox.CaretIndex;

            // OnEnter is raised before any filtering and processing continues, so the switch below
            // still decides whether Enter itself is handled.
            if (e.Key == Key.Enter)
            {
                if (OnEnter != null)
                {
                    OnEnter(this);
                }
            }


            // With a fraction present, typing into the fraction is blocked once it already holds
            // PointLenth digits, unless text is selected or the key is Back or Delete.
            if (oldText.Contains(StringPool.Get(3638)))
            {
                if (oldText.Split('.')[1].Length >= this.PointLenth && SelectionStart > oldText.Split('.')[0].Length && textbox.SelectionLength == 0 && e.Key != Key.Back && e.Key != Key.Delete)
                {
                    e.Handled = true;
                    return;
                }
                // Once the integer part is full, any key with the caret inside that part is
                // blocked, Back and Delete included.
                if (oldText.Split('.')[0].Length >= this.NumberLength && !(SelectionStart > oldText.Split('.')[0].Length))
                {
                    e.Handled = true;
                    return;
                }
            }
            else
            if (oldText.Length == this.NumberLength)
            {
                // Text without a fraction that has reached NumberLength accepts only point keys,
                // Back, Delete, or typing over a selection; e.g. with NumberLength 13, a
                // fourteenth digit is dropped.
                if (!(e.Key == Key.Decimal || e.Key == Key.OemPeriod || e.Key == Key.Back || e.Key == Key.Delete || textbox.SelectionLength > 0))
                {
                    e.Handled = true;
                    return;
                }
            }

            // Records the pressed key as pooled string 3638, pooled string 7004 or empty in the
            // val field.
            if (e.Key == Key.Decimal || e.Key == Key.OemPeriod)
            {
                val = StringPool.Get(3638);
            }
            else
            if (e.Key == Key.Subtract || e.Key == Key.OemMinus)
            {
                val = StringPool.Get(7004);
            }
            else
            {
                val = "";
            }


            // Each branch sets e.Handled for every key. In the WPF Key enumeration, 34 to 43 are
            // D0 to D9 and 74 to 83 are NumPad0 to NumPad9, and a key whose name equals pooled
            // string 15182 is also let through.
            switch (this.NumType)
            {
                case Type.UInt:
                    {
                        if (((int)e.Key >= 74 && (int)e.Key <= 83) || e.Key.ToString() == StringPool.Get(15182)) //如果按的是小键盘数字键或退格键
                        {
                            e.Handled = false;
                        }
                        else
                        if (((int)e.Key >= 34 && (int)e.Key <= 43)) //如果按的字母数字
                        {
                            // Compared for equality, so only Shift on its own blocks the top-row
                            // digits; Shift together with another modifier passes.
                            if (e.KeyboardDevice.Modifiers == ModifierKeys.Shift)
                            {
                                e.Handled = true;
                            }
                            else
                            {
                                e.Handled = false;
                            }
                        }
                        else
                        {
                            e.Handled = true;
                        }
                    }
                    break;
                case Type.Int:
                    {
                        if (((int)e.Key >= 74 && (int)e.Key <= 83) || e.Key == Key.Subtract || e.Key.ToString() == StringPool.Get(15182)) //如果按的是小键盘数字键或减号或Backspace
                        {
                            // A minus key is blocked once the text contains pooled string 7004 or
                            // the caret is not at the start, except when the old text equals
                            // pooled string 12582.
                            if ((oldText.Contains(StringPool.Get(7004)) || textbox.CaretIndex != 0) && oldText != StringPool.Get(12582) && e.Key == Key.Subtract)
                            {
                                e.Handled = true;
                            }
                            else
                            {
                                e.Handled = false;
                            }
                        }
                        else
                        if (((int)e.Key >= 34 && (int)e.Key <= 43) || e.Key == Key.OemMinus) //如果按的字母数字或-号
                        {

                            if (e.KeyboardDevice.Modifiers == ModifierKeys.Shift)
                            {
                                e.Handled = true;
                            }
                            else
                            {
                                if ((oldText.Contains(StringPool.Get(7004)) || textbox.CaretIndex != 0) && oldText != StringPool.Get(12582) && e.Key == Key.OemMinus)
                                {
                                    e.Handled = true;
                                }
                                else
                                {
                                    e.Handled = false;
                                }

                            }

                        }
                        else
                        {
                            e.Handled = true;
                        }
                    }
                    break;
                case Type.Decimal:
                    {
                        if (((int)e.Key >= 74 && (int)e.Key <= 83) || e.Key == Key.Decimal || e.Key == Key.Subtract || e.Key.ToString() == StringPool.Get(15182)) //如果按的是小键盘数字键或.号或减号或Backspace
                        {
                            // A second numpad point is blocked once the text contains pooled
                            // string 3638; the minus rule matches the Int branch.
                            if (oldText.Contains(StringPool.Get(3638)) && e.Key == Key.Decimal)
                            {
                                e.Handled = true;
                            }
                            else
                            if ((oldText.Contains(StringPool.Get(7004)) || textbox.CaretIndex != 0) && oldText != StringPool.Get(12582) && e.Key == Key.Subtract)
                            {
                                e.Handled = true;
                            }
                            else
                            {
                                e.Handled = false;
                            }

                        }
                        else
                        if (((int)e.Key >= 34 && (int)e.Key <= 43) || e.Key == Key.OemPeriod || e.Key == Key.OemMinus) //如果按的字母数字或。号或-号
                        {

                            if (e.KeyboardDevice.Modifiers == ModifierKeys.Shift)
                            {
                                e.Handled = true;
                            }
                            else
                            {
                                if (oldText.Contains(StringPool.Get(3638)) && e.Key == Key.OemPeriod)
                                {
                                    e.Handled = true;
                                }
                                else
                                if ((oldText.Contains(StringPool.Get(7004)) || textbox.CaretIndex != 0) && oldText != StringPool.Get(12582) && e.Key == Key.OemMinus)
                                {
                                    e.Handled = true;
                                }
                                else
                                {
                                    e.Handled = false;
                                }

                            }

                        }
                        else
                        {
                            e.Handled = true;
                        }
                    }
                    break;
                // Reached for UDecimal: the Decimal rules without any minus key.
                default:
                    {
                        if (((int)e.Key >= 74 && (int)e.Key <= 83) || e.Key == Key.Decimal || e.Key.ToString() == StringPool.Get(15182)) //如果按的是小键盘数字键或.号或Backspace
                        {
                            if (oldText.Contains(StringPool.Get(3638)) && e.Key == Key.Decimal)
                            {
                                e.Handled = true;
                            }
                            else
                            {
                                e.Handled = false;
                            }

                        }
                        else
                        if (((int)e.Key >= 34 && (int)e.Key <= 43) || e.Key == Key.OemPeriod) //如果按的字母数字或。号
                        {

                            if (e.KeyboardDevice.Modifiers == ModifierKeys.Shift)
                            {
                                e.Handled = true;
                            }
                            else
                            {
                                if (oldText.Contains(StringPool.Get(3638)) && e.Key == Key.OemPeriod)
                                {
                                    e.Handled = true;
                                }
                                else
                                {
                                    e.Handled = false;
                                }

                            }

                        }
                        else
                        {
                            e.Handled = true;
                        }
                    }
                    break;

            }
        }

        /// <summary>
        /// Detaching the mouse hook while focused lets later clicks place the caret instead of
        /// reselecting the whole text.
        /// </summary>
        private void textbox_GotFocus(object sender, RoutedEventArgs e)
        {
            textbox.SelectAll();
            textbox.PreviewMouseDown -= Textbox_PreviewMouseDown;
        }

        private void textbox_LostFocus(object sender, RoutedEventArgs e)
        {
            // Clamps parsed text into range. Empty text becomes pooled string 12582, and any other
            // unparseable text becomes 0, since a failed TryParse leaves val at 0.
            decimal val = 0;
            if (decimal.TryParse(textbox.Text, out val))
            {
                if (val < MinValue)
                {
                    val = MinValue;
                    textbox.Text = val.ToString();
                }
                else
                if (val > MaxValue)
                {
                    val = MaxValue;
                    textbox.Text = val.ToString();
                }
            }
            else
            {
                if (string.IsNullOrEmpty(textbox.Text))
                {
                    this.textbox.Text = StringPool.Get(12582);
                }
                else
                {
                    textbox.Text = val.ToString();
                }
            }
            // Reattached so the next click into the unfocused box focuses it and selects
            // everything through selectText.
            textbox.PreviewMouseDown += Textbox_PreviewMouseDown;
        }

        private void Textbox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            selectText();
        }

        private void sub_Click(object sender, RoutedEventArgs e)
        {
            // Steps by 0.1 when PointLenth is positive, else by 1. The stepped value is written
            // unclamped, then read back through the clamping getter and written again; e.g. with
            // MaxValue 10 and value 10, add writes 11 and the rewrite shows 10.
            if (PointLenth > 0)
            {
                Value -= (decimal)0.1;
            }
            else
            {
                Value -= 1;
            }
            this.textbox.Text = Value.ToString();
            // Raised after every step, so listeners treat a button press like Enter.
            if (OnEnter != null)
            {
                OnEnter(this);
            }
        }
        private void add_Click(object sender, RoutedEventArgs e)
        {
            if (PointLenth > 0)
            {
                Value += (decimal)0.1;
            }
            else
            {
                Value += 1;
            }
            this.textbox.Text = Value.ToString();
            if (OnEnter != null)
            {
                OnEnter(this);
            }
        }

        /// <summary>
        /// Shared by the mouse hook and both button release handlers, to put focus back in the text
        /// box with all of its text selected.
        /// </summary>
        private void selectText()
        {
            textbox.Focus();
            textbox.SelectAll();
        }

        /// <summary>
        /// Returning focus after a button release keeps keyboard input going to the text box, with
        /// its text selected for overtyping.
        /// </summary>
        private void add_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            selectText();
        }

        private void sub_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            selectText();
        }
    }
}
