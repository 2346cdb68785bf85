// Replaces TextDocument, ITextSource and ISegment of AvalonEdit (ICSharpCode.AvalonEdit.Document): the text being edited.
using System;

namespace ICSharpCode.AvalonEdit.Document
{
    public interface ITextSource
    {
        int TextLength { get; }

        char GetCharAt(int offset);
    }

    public interface ISegment
    {
        int Offset { get; }

        int Length { get; }
    }

    public sealed class TextDocument : ITextSource
    {
        private string text = "";

        public event EventHandler TextChanged;

        public string Text
        {
            get => text;
            set
            {
                value = value ?? "";
                if (text == value) return;
                text = value;
                TextChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public int TextLength => text.Length;

        public char GetCharAt(int offset) => text[offset];

        public void Replace(ISegment segment, string newText)
        {
            Text = text.Remove(segment.Offset, segment.Length).Insert(segment.Offset, newText ?? "");
        }
    }
}
