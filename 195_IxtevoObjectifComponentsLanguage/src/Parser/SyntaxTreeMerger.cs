/*
 * Merges two syntax trees of the same language element. MergeSyntaxTrees returns the non-null tree
 * if either input is missing and strips error nodes when asked. It then builds a SyntaxTreeMerger
 * holding a context with every option and the tree-to-database-object map, and passes both walkers
 * and that context to LC.InvokeExtensionMethod under the name Merge. CreateMergedTree picks which
 * of two matched subtrees to keep from the winner and sort order options, and returns a clone of
 * it.
 */
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const;
using Antlr.Runtime;
using Antlr.Runtime.Tree;
using System;
using System.Collections;
using System.Collections.Generic;


namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser
{
	public static class SyntaxTreeOptionsExtensions
	{
		/// <summary>
		/// This is a bitwise flag test: options 3 and option 2 give 3 &amp; 2 = 2, so the result is
		/// true. An option of 0 is always included.
		/// </summary>
		public static bool Includes(this SyntaxTreeDropOptions options, SyntaxTreeDropOptions option)
		{
			return (Convert.ToInt32(options) & Convert.ToInt32(option)) == Convert.ToInt32(option);
		}

		public static bool Includes(this SyntaxTreeFurtherOptions options, SyntaxTreeFurtherOptions option)
		{
			return (Convert.ToInt32(options) & Convert.ToInt32(option)) == Convert.ToInt32(option);
		}
	}

	/// <summary>
	/// Carries the merge inputs. Only this assembly can build it, and its properties cannot be
	/// reassigned from outside, though the map's contents change through ExchangeKey.
	/// </summary>
	public class SyntaxTreeMergerContext
	{
		internal SyntaxTreeMergerContext(ITree firstTree, ITree secondTree, ILanguage language, SyntaxTreeSortOrder sortOrder, 
		                                SyntaxTreeMddWinner mddWinner, SyntaxTreeNonMddWinner nonMddWinner, SyntaxTreeDropOptions dropOptions, SyntaxTreeFurtherOptions furtherOptions, 
		                                IDictionary<ITree, object> syntaxTreeToDatabaseObject)
		{
			FirstTree = firstTree;
			SecondTree = secondTree;
			Language = language;

			SortOrder = sortOrder;
			MddWinner = mddWinner;
			NonMddWinner = nonMddWinner;
			DropOptions = dropOptions;
			FurtherOptions = furtherOptions;

			SyntaxTreeToDatabaseObject = syntaxTreeToDatabaseObject;
		}

		public ITree FirstTree
		{
			get;
			private set;
		}

		public ITree SecondTree
		{
			get;
			private set;
		}

		public ILanguage Language
		{
			get;
			private set;
		}

		public SyntaxTreeSortOrder SortOrder
		{
			get;
			private set;
		}

		public SyntaxTreeMddWinner MddWinner
		{
			get;
			private set;
		}

		public SyntaxTreeNonMddWinner NonMddWinner
		{
			get;
			private set;
		}

		public SyntaxTreeDropOptions DropOptions
		{
			get;
			private set;
		}

		public SyntaxTreeFurtherOptions FurtherOptions
		{
			get;
			private set;
		}

		public IDictionary<ITree, object> SyntaxTreeToDatabaseObject
		{
			get;
			private set;
		}		

		/// <summary>
		/// Exchanges the <see cref="ITree"/> key <paramref name="oldKey"/> from the 
		/// <see cref="SyntaxTreeToDatabaseObject"/> dictionary with the key <paramref name="newKey"/>.<br/>
		/// </summary>
		/// <param name="oldKey">Old <see cref="ITree"/> key contained in the 
		/// <see cref="SyntaxTreeToDatabaseObject"/> dictionary. Can be <c>null</c>.</param>
		/// <param name="newKey">New <see cref="ITree"/> key added to the 
		/// <see cref="SyntaxTreeToDatabaseObject"/> dictionary (if <paramref name="oldKey"/> was contained; is directly associated with the value the old key was associated to). Can be <c>null</c>.</param>
		/// <remarks>
		/// If <paramref name="oldKey"/> is not contained in the <see cref="SyntaxTreeToDatabaseObject"/> dictionary no exchangement happens.
		/// </remarks>
		public void ExchangeKey(ITree oldKey, ITree newKey)
		{
			if (SyntaxTreeToDatabaseObject == null || oldKey == null)
			{
				return;
			}
			object value = null;
			// Removal comes before Add, so a newKey equal to oldKey is re-added cleanly; a newKey
			// already mapped to another value makes Dictionary.Add throw.
			if (SyntaxTreeToDatabaseObject.TryGetValue(oldKey, out value)) 
			{
				SyntaxTreeToDatabaseObject.Remove(oldKey);
				if (newKey != null) 
				{
					SyntaxTreeToDatabaseObject.Add(newKey, value);
				}
			}
		}
	}

	public class SyntaxTreeMerger
	{
		public static ITree MergeSyntaxTrees(LanguageElementType languageElementType, ILanguage language, ITree firstTree, 
		                                     ITree secondTree, SyntaxTreeSortOrder sortOrder, SyntaxTreeMddWinner mddWinner,
		                                     SyntaxTreeNonMddWinner nonMddWinner, SyntaxTreeDropOptions dropOptions, SyntaxTreeFurtherOptions furtherOptions, 
		                                     IDictionary<ITree, object> syntaxTreeToDatabaseObject)
		{
			// When one tree is null the other is returned untouched, and when both are null the
			// result is null; no options are applied in either case.
			if (firstTree == null || secondTree == null)
			{
				return firstTree ?? secondTree;
			}

			// Error nodes are taken out in place, so the nodes keyed in syntaxTreeToDatabaseObject
			// stay the same.
			if (furtherOptions.Includes(SyntaxTreeFurtherOptions.IgnoreErrorNodes) || furtherOptions.Includes(SyntaxTreeFurtherOptions.DropErrorNodes))
			{
				// Callers that keep using these trees will see the invalid-token nodes gone from
				// them.
				RemoveErrorNodes(firstTree);
				RemoveErrorNodes(secondTree);
			}
			
			var merger = new SyntaxTreeMerger(languageElementType, new SyntaxTreeMergerContext(firstTree, secondTree, language, sortOrder, mddWinner, nonMddWinner, dropOptions, furtherOptions, syntaxTreeToDatabaseObject));
			return merger.Merge();
		}

		private static void RemoveErrorNodes(ITree tree)
		{
			// Walking backwards keeps the indices of unvisited children valid after a delete, and
			// the subtrees of deleted nodes are not visited.
			for (int i = tree.ChildCount - 1; i >= 0; i--)
			{
				if (tree.GetChild(i).Type == TokenTypes.Invalid)
				{
					tree.DeleteChild(i);
				}
				else
				{
					RemoveErrorNodes(tree.GetChild(i));
				}
			}
		}

		/// <summary>
		/// The element type selects how each input tree is wrapped into a walker.
		/// </summary>
		private LanguageElementType LanguageElementType 
		{ 
			get;
			set;
		}	

		private SyntaxTreeMergerContext Context 
		{ 
			get;
			set;
		}

		/// <summary>
		/// The constructor is private, so instances exist only inside MergeSyntaxTrees, one per
		/// merge.
		/// </summary>
		private SyntaxTreeMerger(LanguageElementType languageElementType, SyntaxTreeMergerContext context)
		{
			LanguageElementType = languageElementType;
			Context = context;
		}

		private ITree Merge()
		{
			TreeWalker leadingTreeWalker;
			TreeWalker otherTreeWalker;

			// Both trees are wrapped using the same element type and language.
			var firstTreeWalker = TreeWalker.CreateTreeWalkerByLanguageElementType(LanguageElementType, Context.FirstTree, Context.Language);
			var secondTreeWalker = TreeWalker.CreateTreeWalkerByLanguageElementType(LanguageElementType, Context.SecondTree, Context.Language);
			
			switch (Context.SortOrder) // based on this decide which tree walker leads the sorting algorithm
			{
				case SyntaxTreeSortOrder.FirstTreeOrder:
					leadingTreeWalker = firstTreeWalker;
					otherTreeWalker = secondTreeWalker;
					break;
				case SyntaxTreeSortOrder.SecondTreeOrder:
					leadingTreeWalker = secondTreeWalker;
					otherTreeWalker = firstTreeWalker;
					break;
				default:
					throw new ArgumentException("unknown sort order");
			}

			// The method name, the leading walker's runtime type, both walkers and the context are
			// passed on. The result must be an ITree or null, or the cast throws
			// InvalidCastException.
			return (ITree)LC.InvokeExtensionMethod("Merge", leadingTreeWalker.GetType(), leadingTreeWalker, otherTreeWalker, Context);
		}

		/// <summary>
		/// Called for two subtrees already found to match. includeSubTrees is passed straight to
		/// CloneTree, and the caller gets a clone rather than either input node.
		/// </summary>
		public static ITree CreateMergedTree(ITree leadingTree, ITree otherTree, SyntaxTreeMergerContext context, 
		                                     TreeWalkerCompareValue compareValue, bool includeSubTrees)
		{
		    ITree appendedTree = null;
			switch (compareValue)
			{
				case TreeWalkerCompareValue.Equal:
					// The leading tree is the first under FirstTreeOrder and the second under
					// SecondTreeOrder, so it wins when the non-MDD winner names the same side. For
					// example, NonMddWinner SecondTree with FirstTreeOrder makes the first tree
					// leading, so otherTree is kept.
					if (context.NonMddWinner == SyntaxTreeNonMddWinner.FirstTree && context.SortOrder == SyntaxTreeSortOrder.FirstTreeOrder ||
					    context.NonMddWinner == SyntaxTreeNonMddWinner.SecondTree && context.SortOrder == SyntaxTreeSortOrder.SecondTreeOrder)
					{
						appendedTree = leadingTree;
					}				
					else if (context.NonMddWinner == SyntaxTreeNonMddWinner.FirstTree && context.SortOrder == SyntaxTreeSortOrder.SecondTreeOrder ||
					         context.NonMddWinner == SyntaxTreeNonMddWinner.SecondTree && context.SortOrder == SyntaxTreeSortOrder.FirstTreeOrder)
					{
						appendedTree = otherTree;
					}
					break;
				
				case TreeWalkerCompareValue.EqualByMdd:
					// The same rule applies to MDD matches, using MddWinner instead.
					if (context.MddWinner == SyntaxTreeMddWinner.FirstTree && context.SortOrder == SyntaxTreeSortOrder.FirstTreeOrder ||
					    context.MddWinner == SyntaxTreeMddWinner.SecondTree && context.SortOrder == SyntaxTreeSortOrder.SecondTreeOrder)
					{
						appendedTree = leadingTree;
					}				
					else if (context.MddWinner == SyntaxTreeMddWinner.FirstTree && context.SortOrder == SyntaxTreeSortOrder.SecondTreeOrder ||
					         context.MddWinner == SyntaxTreeMddWinner.SecondTree && context.SortOrder == SyntaxTreeSortOrder.FirstTreeOrder)
					{
						appendedTree = otherTree;
					}
					break;
				
				default:
					// Only the two equal outcomes can be merged, and every other compare value is
					// rejected.
					throw new ArgumentException("Invalid compare value. Cannot merge non-equal trees.");
			}

            return TreeWalker.CloneTree(appendedTree, includeSubTrees);
		}
	}
}
