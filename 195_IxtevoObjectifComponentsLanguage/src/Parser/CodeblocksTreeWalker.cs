/*
 * Wraps a TN_CODEBLOCKS node and exposes its direct children as CodeblockTreeWalker objects. The
 * setter collects the given blocks under a newly created node and places that node under this one.
 */
using System.Collections.Generic;
using Antlr.Runtime.Tree;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const;

namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser
{
    [RootTreeNode("TN_CODEBLOCKS")]
    public class CodeblocksTreeWalker : TreeWalker
    {
        public CodeblocksTreeWalker(ITree tree, ILanguage language) : base(tree, language)
        {
        }


        public IList<CodeblockTreeWalker> Codeblocks 
        {
            get
            {
                var items = new List<CodeblockTreeWalker>();
                // A walker over no node yields an empty list. Each child is wrapped without
                // checking its node type.
                if (Tree != null)
                {
                    for (var i = 0; i < Tree.ChildCount; i++)
                    {
                        items.Add(new CodeblockTreeWalker(Tree.GetChild(i), Language));
                    }                       
                }
                return items;
            }
            set
            {
                var codeblocks = CreateRootTree();
                foreach (var item in value)
                {
                    codeblocks.AddChild(item.Tree);
                }

                // ReplaceChildren needs a valid index range, so a childless node gets the new node
                // appended instead. Unlike the getter, this setter needs Tree to be non-null.
                if (Tree.ChildCount > 0)
                    Tree.ReplaceChildren(0, Tree.ChildCount - 1, codeblocks);
                else
                    Tree.AddChild(codeblocks);
            }
        }
    }
}
