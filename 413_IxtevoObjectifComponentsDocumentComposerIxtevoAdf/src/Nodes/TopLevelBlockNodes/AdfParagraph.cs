/*
 * A paragraph node, typed "paragraph" through the base constructor, which starts with an empty
 * content list ready to be filled.
 */
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoAdf.Nodes.TopLevelBlockNodes
{
    public class AdfParagraph : AdfNode
    {
        public AdfParagraph() : base("paragraph")
        {
            Content = new List<AdfNode>();
        }
    }
}
