/*
 * Binds the TN_CLASS_DECL node kind to a walker with no members of its own. Its attributes list
 * the expected child order (name, type parameters, modifiers, partial flag, supertypes,
 * constraints), and it implements one property interface for each of those child kinds.
 */
using Antlr.Runtime.Tree;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const;

namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser
{
    [RootTreeNode("TN_CLASS_DECL")]
    [SubTreeNodeSortOrder("TN_NAME", "TN_TYPE_PARAMS", "TN_MODIFIERS", "TN_IS_PARTIAL", "TN_SUPERTYPES", "TN_CONSTRAINTS")]
    [LanguageElementTypeAttribute(LanguageElementType.CLASS_DECLARATION)]
    public class ClassDeclTreeWalker : TreeWalker, IClassDeclTreeWalker, ITreeWalkerNameProperty, ITreeWalkerTypeParametersProperty,
        ITreeWalkerModifiersProperty, ITreeWalkerIsPartialProperty, ITreeWalkerSupertypesProperty, ITreeWalkerConstraintsProperty
    {
        public ClassDeclTreeWalker(ITree tree, ILanguage language) : base(tree, language)
        {
        }
    }
}
