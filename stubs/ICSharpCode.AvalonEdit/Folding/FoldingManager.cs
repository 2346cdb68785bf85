// Replaces FoldingManager and NewFolding of AvalonEdit (ICSharpCode.AvalonEdit.Folding): the foldings of a text area,
// held as data (the plain text box does not draw fold markers).
using System.Collections.Generic;
using System.Linq;
using ICSharpCode.AvalonEdit.Editing;

namespace ICSharpCode.AvalonEdit.Folding
{
    public class NewFolding
    {
        public NewFolding(int start, int end)
        {
            StartOffset = start;
            EndOffset = end;
        }

        public int StartOffset { get; set; }

        public int EndOffset { get; set; }
    }

    public class FoldingManager
    {
        private List<NewFolding> foldings = new List<NewFolding>();

        public static FoldingManager Install(TextArea textArea) => new FoldingManager();

        public IEnumerable<NewFolding> AllFoldings => foldings;

        // Past the first syntax error (firstErrorOffset >= 0) the new foldings are not sure, so the old ones stay there.
        public void UpdateFoldings(IEnumerable<NewFolding> newFoldings, int firstErrorOffset)
        {
            if (firstErrorOffset < 0)
                foldings = newFoldings.ToList();
            else
                foldings = newFoldings.Where(f => f.StartOffset < firstErrorOffset)
                    .Concat(foldings.Where(f => f.StartOffset >= firstErrorOffset)).ToList();
        }
    }
}
