/*
 * Binds the TN_DELEGATE_DECL node kind to a walker with no members of its own. Its attributes
 * order name, type parameters, return type, modifiers, parameters and constraints, with one
 * property interface for each.
 */
using Antlr.Runtime.Tree;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const;

namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser
{
    [RootTreeNode("TN_DELEGATE_DECL")]
    [SubTreeNodeSortOrder("TN_NAME", "TN_TYPE_PARAMS", "TN_RETURN_TYPE", "TN_MODIFIERS", "TN_PARAMS", "TN_CONSTRAINTS")]
    [LanguageElementTypeAttribute(LanguageElementType.DELEGATE_DECLARATION)]
    public class DelegateDeclTreeWalker : TreeWalker, IDelegateDeclTreeWalker, ITreeWalkerNameProperty, ITreeWalkerTypeParametersProperty, 
        ITreeWalkerReturnTypeProperty, ITreeWalkerModifiersProperty, ITreeWalkerParametersProperty, ITreeWalkerConstraintsProperty
    {
        public DelegateDeclTreeWalker(ITree tree, ILanguage language) : base(tree, language)
        {
        }
    }
}
