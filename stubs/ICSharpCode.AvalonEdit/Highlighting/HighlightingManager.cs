// Replaces IHighlightingDefinition, HighlightingManager and the XAML converter of AvalonEdit (ICSharpCode.AvalonEdit.Highlighting),
// and the syntax definition of ICSharpCode.AvalonEdit.Highlighting.Xshd: the definitions known by name, held as data
// (the plain text box does not colour).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using ICSharpCode.AvalonEdit.Highlighting.Xshd;

namespace ICSharpCode.AvalonEdit.Highlighting
{
    public interface IHighlightingDefinition
    {
        string Name { get; }
    }

    public class HighlightingManager
    {
        private readonly Dictionary<string, IHighlightingDefinition> definitions = new Dictionary<string, IHighlightingDefinition>();

        public static HighlightingManager Instance { get; } = new HighlightingManager();

        private HighlightingManager()
        {
            definitions["C#"] = new XshdSyntaxDefinition { Name = "C#" };
        }

        public IHighlightingDefinition GetDefinition(string name) =>
            definitions.TryGetValue(name, out var d) ? d : null;
    }

    // Turns SyntaxHighlighting="C#" of the XAML into the definition of that name.
    public class HighlightingDefinitionTypeConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) =>
            sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) =>
            value is string name ? HighlightingManager.Instance.GetDefinition(name) : base.ConvertFrom(context, culture, value);
    }
}

namespace ICSharpCode.AvalonEdit.Highlighting.Xshd
{
    public class XshdSyntaxDefinition : IHighlightingDefinition
    {
        public string Name { get; set; }
    }
}
