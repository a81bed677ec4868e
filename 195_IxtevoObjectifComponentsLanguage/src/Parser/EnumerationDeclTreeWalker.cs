/*
 * Binds the TN_ENUMERATION_DECL node kind to a walker with no members of its own. Its attributes
 * order name, modifiers and supertypes children, with one property interface for each.
 */
using Antlr.Runtime.Tree;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const;

namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser
{
    [RootTreeNode("TN_ENUMERATION_DECL")]
    [SubTreeNodeSortOrder("TN_NAME", "TN_MODIFIERS", "TN_SUPERTYPES")]
    [LanguageElementTypeAttribute(LanguageElementType.ENUMERATION_DECLARATION)]
    public class EnumerationDeclTreeWalker : TreeWalker, IEnumerationDeclTreeWalker, ITreeWalkerNameProperty, ITreeWalkerModifiersProperty,
        ITreeWalkerSupertypesProperty
    {
        public EnumerationDeclTreeWalker(ITree tree, ILanguage language) : base(tree, language)
        {
        }
    }
}
