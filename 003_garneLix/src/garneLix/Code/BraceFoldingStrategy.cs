/*
 * Computes code folds for an AvalonEdit document by matching configurable opening and closing
 * brace characters. A single pass pushes each opener's offset onto a stack and pops it at each
 * closer. A fold is created only when the pair spans a line break, and the results are sorted by
 * start offset.
 */
using System;
using System.Collections.Generic;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Folding;

namespace GarneLix
{
    public class BraceFoldingStrategy : AbstractFoldingStrategy
    {
        /// <summary>
        /// 开始符和结束符
        /// </summary>
        public char OpeningBrace { get; set; } = '{';

        public char ClosingBrace { get; set; } = '}';

        /// <summary>
        /// 创建新的折叠
        /// </summary>
        /// <param name="document">TextDocument类型，表示要折叠的新内容。</param>
        /// <param name="firstErrorOffset">表示在解析文档中的位置发生的第一个语法错误。</param>
        /// <returns>返回创建的新折叠。</returns>
        public override IEnumerable<NewFolding> CreateNewFoldings(TextDocument document, out int firstErrorOffset)
        {
            // -1 reports that no syntax error was found.
            firstErrorOffset = -1;
            return this.CreateNewFoldings((ITextSource)document);
        }

        public IEnumerable<NewFolding> CreateNewFoldings(ITextSource document)
        {
            List<NewFolding> list = new List<NewFolding>();
            var stack = new Stack<int>();
            var lastNewLineOffset = 0;
            char openingBrace = this.OpeningBrace;
            char closingBrace = this.ClosingBrace;
            for (int i = 0; i < document.TextLength; i++)
            {
                char c = document.GetCharAt(i);
                if (c == openingBrace)
                {
                    stack.Push(i);
                }
                else if (c == closingBrace && stack.Count > 0)
                {
                    int num = stack.Pop();
                    // The pair is kept only if a newline came after the opener. For "{\n}" the
                    // opener at 0 precedes lastNewLineOffset 2, giving a fold from 0 to 3, while
                    // "{a}" gives none.
                    if (num < lastNewLineOffset)
                    {
                        list.Add(new NewFolding(num, i + 1));
                    }
                }
                else if (c == '\n' || c == '\r')
                {
                    lastNewLineOffset = i + 1;
                }
            }
            // Inner pairs close first and are added before outer ones, so sorting restores start
            // order.
            list.Sort((NewFolding a, NewFolding b) => a.StartOffset.CompareTo(b.StartOffset));
            return list;
        }
    }
}
