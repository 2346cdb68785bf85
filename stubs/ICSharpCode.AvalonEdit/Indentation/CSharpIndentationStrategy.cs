// Replaces IIndentationStrategy and CSharpIndentationStrategy of AvalonEdit (ICSharpCode.AvalonEdit.Indentation):
// the indentation a new line gets.
using ICSharpCode.AvalonEdit.Document;

namespace ICSharpCode.AvalonEdit.Indentation
{
    public interface IIndentationStrategy
    {
        string GetIndentation(TextDocument document, int offset);
    }
}

namespace ICSharpCode.AvalonEdit.Indentation.CSharp
{
    // A new line keeps the indentation of the line it breaks, one level deeper after an opening brace.
    public class CSharpIndentationStrategy : IIndentationStrategy
    {
        private readonly TextEditorOptions options;

        public CSharpIndentationStrategy(TextEditorOptions options)
        {
            this.options = options;
        }

        public string GetIndentation(TextDocument document, int offset)
        {
            string text = document.Text;
            int lineStart = offset == 0 ? 0 : text.LastIndexOf('\n', offset - 1) + 1;
            int end = lineStart;
            while (end < offset && (text[end] == ' ' || text[end] == '\t')) end++;
            string indentation = text.Substring(lineStart, end - lineStart);
            string before = text.Substring(lineStart, offset - lineStart).TrimEnd();
            return before.EndsWith("{") ? indentation + options.IndentationString : indentation;
        }
    }
}
