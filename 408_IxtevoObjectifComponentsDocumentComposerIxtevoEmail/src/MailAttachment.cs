using System.IO;

namespace Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoEmail
{
    /// <summary>
    /// A file to attach to a mail or a calendar entry: its file name and its content.
    /// </summary>
    public class MailAttachment
    {
        public MailAttachment(string name, Stream content)
        {
            Name = name;
            Content = content;
        }

        public string Name { get; }
        public Stream Content { get; }
    }
}
