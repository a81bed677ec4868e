/*
 * Formats of a large text, such as RTF, XML, HTML, Markdown or diff; Undefined is 0.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum LargeTextFormat
    {
        Undefined,
        RTF,
        XML,
        PlainText,
        Xhtml,
        SingleLine,
        MultiLine,
        MarkdownOrPlainText,
        Html,
        Diff,
        ExternalTextSource
    }
}
