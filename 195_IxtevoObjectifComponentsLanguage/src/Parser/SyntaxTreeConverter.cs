/*
 * Flattens an ANTLR tree into a list of plain values and rebuilds a tree from such a list.
 * SyntaxTreeToList writes a leading 0, then each node's type, text and child count in pre-order.
 * ListToSyntaxTree reads that layout back and returns null for a null list, an empty list or a
 * list whose first value is not 0.
 */
using Antlr.Runtime;
using Antlr.Runtime.Tree;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser
{
	public static class SyntaxTreeConverter
	{
		public static IList<object> SyntaxTreeToList(ITree tree)
		{
			if (tree == null)
			{
				return null;
			}

			IList<object> list = new List<object>();

			int indicator = 0;
			list.Add(indicator);

			Stack<ITree> stack = new Stack<ITree>();
			stack.Push(tree);

			ITree current = null;

			while (stack.Count > 0)
			{
				current = stack.Pop();

				int type = current.Type;
				list.Add(type);

				string text = current.Text;
				list.Add(text);

				int childCount = current.ChildCount;
				list.Add(childCount);

				// Children are pushed in reverse so they pop left to right; a root A with leaves B
				// and C gives [0, typeA, "A", 2, typeB, "B", 0, typeC, "C", 0].
				for (int index = current.ChildCount - 1; index >= 0; --index)
				{
					stack.Push(current.GetChild(index));
				}
			}

			return list;
		}

		public static ITree ListToSyntaxTree(IList<object> list)
		{
			if (list == null || list.Count < 1)
			{
				return null;
			}

			int index = 0;

			if ((int)list[index++] != 0)
			{
				return null;
			}

			ITree leadingTree = null;

			ITree tree = null;				// serves as container for all read trees

			// Each stack entry counts the children still to read for an open node; popping 0
			// closes that node and moves tree back to its parent.
			Stack<int> stack = new Stack<int>();
			stack.Push(1);

			while (stack.Count > 0)
			{
				int state = stack.Pop();

				if (state > 0)
				{
					stack.Push(state - 1);

					int type = (int)list[index++];

					string text = (string)list[index++];

					int childCount = (int)list[index++];
					stack.Push(childCount);

					ITree tempTree = new CommonTree(new CommonToken(type, text));

					if (tree != null)
					{
						tree.AddChild(tempTree);
					}
					tree = tempTree;
					
					if (leadingTree == null)
					{
						leadingTree = tempTree;
					}
				}
				else
				{
					if (tree != null)
					{
						tree = tree.Parent;
					}
				}
			}

			return leadingTree;
		}
	}
}
