// Replaces ICSharpCode.AvalonEdit.TextEditor and TextEditorOptions of AvalonEdit: an editor control around a TextArea,
// usable in XAML under AvalonEdit's XML namespace.
using System;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Markup;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;
using ICSharpCode.AvalonEdit.Highlighting;

[assembly: XmlnsDefinition("http://icsharpcode.net/sharpdevelop/avalonedit", "ICSharpCode.AvalonEdit")]

namespace ICSharpCode.AvalonEdit
{
    public class TextEditor : ContentControl
    {
        public TextEditor()
        {
            Content = TextArea = new TextArea();
            Document.TextChanged += (s, e) => TextChanged?.Invoke(this, e);
        }

        public event EventHandler TextChanged;

        public TextArea TextArea { get; }

        public TextDocument Document => TextArea.Document;

        public TextEditorOptions Options => TextArea.Options;

        public string Text
        {
            get => Document.Text;
            set => Document.Text = value;
        }

        public void Select(int start, int length) => TextArea.Select(start, length);

        // AvalonEdit counts lines from 1, the text box from 0.
        public void ScrollToLine(int line) => TextArea.ScrollToLine(line - 1);

        // Held for the XAML that sets them; the plain text box draws neither line numbers nor colours.
        public bool ShowLineNumbers { get; set; }

        [TypeConverter(typeof(HighlightingDefinitionTypeConverter))]
        public IHighlightingDefinition SyntaxHighlighting { get; set; }
    }

    public class TextEditorOptions
    {
        public int IndentationSize { get; set; } = 4;

        public bool ConvertTabsToSpaces { get; set; }

        public string IndentationString => ConvertTabsToSpaces ? new string(' ', IndentationSize) : "\t";
    }
}
