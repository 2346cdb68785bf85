/*
 * Adapts a DScriptComplete entry to an AvalonEdit completion list item, showing its text, an icon
 * chosen by its type and its message as the description.
 */
using ICSharpCode.AvalonEdit.CodeCompletion;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;
using System;
using System.Windows.Media;

namespace GarneLix.window
{
    public class MyCompletionData : ICompletionData
    {
        DScriptComplete data;
        string _text;
        public MyCompletionData(DScriptComplete dc)
        {
            data = dc;
            Text = data.text;
        }
        public ImageSource Image
        {
            get
            {
                // The icon file name is built from the numeric type; for example, type 2 loads
                // image_script_2.png.
                return Root.RF.CacheLoadApp("image_script_" + data.type + ".png");
            }
        }
        public string Text
        {
            get { return _text; }
            private set => _text = value;
        }
        public object Content
        {
            get { return this.Text; }
        }
        public object Description
        {
            get { return data.msg; }
        }
        public double Priority
        {
            get { return 0; }
        }
        public void Complete(TextArea textArea, ISegment completionSegment,
            EventArgs insertionRequestEventArgs)
        {
            // Accepting the item overwrites the typed segment with the full entry text.
            textArea.Document.Replace(completionSegment, Text);
        }
    }

    /// <summary>
    /// Plain data for one completion entry; MyCompletionData reads text, type and msg.
    /// </summary>
    public class DScriptComplete
    {
        public int id;
        public string text;
        public int type;
        public int priority;
        public string msg;
    }
}
