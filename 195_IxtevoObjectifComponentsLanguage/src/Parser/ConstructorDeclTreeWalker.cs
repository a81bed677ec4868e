/*
 * Binds the TN_CONSTRUCTOR_DECL node kind to a walker with no members of its own. Its attributes
 * order name, modifiers, parameters and init children, with one property interface for each.
 */
using Antlr.Runtime.Tree;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const;

namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser
{
    [RootTreeNode("TN_CONSTRUCTOR_DECL")]
    [SubTreeNodeSortOrder("TN_NAME", "TN_MODIFIERS", "TN_PARAMS", "TN_INIT")]
    [LanguageElementTypeAttribute(LanguageElementType.CONSTRUCTOR_DECLARATION)]
    public class ConstructorDeclTreeWalker : TreeWalker, IConstructorDeclTreeWalker, ITreeWalkerNameProperty, ITreeWalkerModifiersProperty,
        ITreeWalkerParametersProperty, ITreeWalkerInitProperty
    {
        public ConstructorDeclTreeWalker(ITree tree, ILanguage language) : base(tree, language)
        {
        }
    }
}
