/*
 * Binds the TN_DESTRUCTOR_DECL node kind to a walker with no members of its own. Its attributes
 * order a name child before a modifiers child.
 */
using Antlr.Runtime.Tree;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const;

namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser
{
    [RootTreeNode("TN_DESTRUCTOR_DECL")]
    [SubTreeNodeSortOrder("TN_NAME", "TN_MODIFIERS")]
    [LanguageElementTypeAttribute(LanguageElementType.DESTRUCTOR_DECLARATION)]
    public class DestructorDeclTreeWalker : TreeWalker, IDestructorDeclTreeWalker, ITreeWalkerNameProperty, ITreeWalkerModifiersProperty
    {
        public DestructorDeclTreeWalker(ITree tree, ILanguage language) : base(tree, language)
        {
        }
    }
}
