/*
 * Common base for walkers that the namespace, interface and struct member lists cast their
 * children to.
 */
using Antlr.Runtime.Tree;

namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser
{
	public abstract class MemberTreeWalker
		: TreeWalker
	{
		public MemberTreeWalker(ITree tree, ILanguage language)
			: base(tree, language)
		{
		}
	}
}
