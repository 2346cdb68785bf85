// Replaces ICSharpCode.AvalonEdit.Editing.TextArea of AvalonEdit: the editing surface, here a plain TextBox
// kept equal to its TextDocument, with the Tab and Enter handling that the options and the indentation strategy ask for.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Indentation;

namespace ICSharpCode.AvalonEdit.Editing
{
    public class TextArea : TextBox
    {
        public TextArea()
        {
            AcceptsReturn = true;
            AcceptsTab = true;
            TextWrapping = TextWrapping.NoWrap;
            HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            FontFamily = new FontFamily("Consolas");
            Document.TextChanged += Document_TextChanged;
        }

        public TextDocument Document { get; } = new TextDocument();

        public IIndentationStrategy IndentationStrategy { get; set; }

        internal TextEditorOptions Options { get; } = new TextEditorOptions();

        private void Document_TextChanged(object sender, EventArgs e)
        {
            if (Text == Document.Text) return;
            int caret = CaretIndex;
            Text = Document.Text;
            CaretIndex = Math.Min(caret, Text.Length);
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            Document.Text = Text;
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Tab && Keyboard.Modifiers == ModifierKeys.None && Options.ConvertTabsToSpaces)
            {
                Insert(Options.IndentationString);
                e.Handled = true;
            }
            else if (e.Key == Key.Enter && Keyboard.Modifiers == ModifierKeys.None && IndentationStrategy != null)
            {
                Insert(Environment.NewLine + IndentationStrategy.GetIndentation(Document, SelectionStart));
                e.Handled = true;
            }
            base.OnPreviewKeyDown(e);
        }

        private void Insert(string s)
        {
            SelectedText = s;
            Select(SelectionStart + s.Length, 0);
        }
    }
}
