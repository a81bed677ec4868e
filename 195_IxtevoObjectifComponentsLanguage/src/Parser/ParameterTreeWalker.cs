/*
 * Wraps a TN_PARAM node whose attributes, comments, name, type, modifiers and initializer come
 * through the listed property interfaces, and marks parameters as carrying no visibility.
 */
using Antlr.Runtime.Tree;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const;

namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser
{
	[RootTreeNode("TN_PARAM")]
	[SubTreeNodeSortOrder(
		"TN_ATTRIBUTES",
		"TN_COMMENTS", 
		"TN_DOC_COMMENTS", 
		"TN_NAME", 
		"TN_TYPE", 
		"TN_MODIFIERS", 
		"TN_INIT")]
	[LanguageElementType(LanguageElementType.PARAMETER_DECLARATION)]
	public class ParameterTreeWalker
		: TreeWalker
		, IParameterTreeWalker
		, ITreeWalkerAttributesProperty
		, ITreeWalkerCommentsProperty
		, ITreeWalkerDocCommentsProperty
		, ITreeWalkerNameProperty
		, ITreeWalkerTypeProperty
		, ITreeWalkerModifiersProperty
		, ITreeWalkerInitProperty
	{
		public ParameterTreeWalker(ITree tree, ILanguage language)
			: base(tree, language)
		{
		}

		/// <summary>
		/// Parameters never carry a visibility, so this always reports false.
		/// </summary>
		public override bool HasVisibilities
		{
			get
			{
				return false;
			}
		}
	}
}
