/*
 * Wraps a compilation-unit node of an ANTLR tree. It reads and rewrites the file description, the
 * using names, the utf entries and the namespace, each kept in its own child subtree. Getters
 * build fresh strings, lists or walkers from the current nodes on every call, so a returned list
 * must be assigned back for its changes to reach the tree. The FileDescription, Usings and Utfs
 * setters call SortSubTree after adding nodes, so the children follow the order listed in the
 * attribute. The Namespace setter hands the replacement to ReplaceSubTree.
 */
using System.Collections.Generic;
using System.Linq;

using Antlr.Runtime.Tree;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const;

namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser
{
    [RootTreeNode("TN_COMPILATION_UNIT")]
    [SubTreeNodeSortOrder("TN_NAME", "TN_FILE_DESCRIPTION", "TN_USINGS", "TN_UTFS", "TN_ATTRIBUTES", "TN_COMMENTS", "TN_DOC_COMMENTS", "TN_NAMESPACE")]
    [LanguageElementType(LanguageElementType.COMPILATION_UNIT)]
    public class CompilationUnitTreeWalker : TreeWalker, ICompilationUnitTreeWalker, ITreeWalkerNameProperty, ITreeWalkerAttributesProperty, 
        ITreeWalkerCommentsProperty, ITreeWalkerDocCommentsProperty
    {
        public CompilationUnitTreeWalker(ITree tree, ILanguage language) : base(tree, language)
        {
        }


        public string FileDescription
        {
            get
            {
                var fileDescriptionTree = GetSubTree(Tree, Language, "TN_FILE_DESCRIPTION");
                // Reads the text of the first child of TN_FILE_DESCRIPTION, and returns null when
                // that node is missing.
                return fileDescriptionTree == null ? null : fileDescriptionTree.GetChild(0).Text;
            }
            set
            {
                // Null or empty removes the node rather than storing empty text. Any other value
                // is written along the TN_FILE_DESCRIPTION then TN_STRING path, and the children
                // are re-sorted.
                if (!string.IsNullOrEmpty(value))
                {
                    SetText(Tree, new[] { "TN_FILE_DESCRIPTION", "TN_STRING" }, new[] { "TN_FILE_DESCRIPTION", "TN_STRING" }, value, Language);
                    // sort subtree
                    SortSubTree(this);
                }
                else
                    RemoveSubTree(Tree, Language, "TN_FILE_DESCRIPTION", false);
            }
        }


        public IList<string> Usings 
        {
            get 
            {
                var usingsTree = GetSubTree(Tree, Language, "TN_USINGS");
                var usings = new List<string>();
                if (usingsTree != null)
                {                  
                    for (var i = 0; i < usingsTree.ChildCount; i++)
                    {                                                    
                        // Each TN_USING child holds the name as the text of its own first child.
                        usings.Add(usingsTree.GetChild(i).GetChild(0).Text);
                    }
                }
                // Repeated names are reported once; for example, System, System.Linq, System gives
                // System and System.Linq.
                return usings.Distinct().ToList();
            }
            set
            {
                // The old list is always dropped first. Assigning null therefore just clears the
                // usings, while an empty list still creates a TN_USINGS node.
                if (GetSubTree(Tree, Language, "TN_USINGS") != null)
                    RemoveSubTree(Tree, Language, "TN_USINGS", false);
                if (value != null)
                {
                    // create new basic ~usings tree~
                    var usingsTree = CreateTree("TN_USINGS", Language, Tree);

                    // Only distinct name usings tree
                    foreach (var item in value.Distinct())
                    {
                        // Each distinct name becomes a TN_USING node with one TN_STRING child
                        // carrying the text, which is the shape the getter reads.
                        var usingTree = CreateTree("TN_USING", Language, usingsTree);
                        CreateTree("TN_STRING", item, Language, usingTree);
                    }
                    SortSubTree(this);
                }
            }
        }


        public IList<UtfTreeWalker> Utfs
        {
            get
            {
                var items = new List<UtfTreeWalker>();
                var utfsTree = GetSubTree(Tree, Language, "TN_UTFS");
                if (utfsTree != null)
                {
                    for (var i = 0; i < utfsTree.ChildCount; i++)
                    {
                        // Each child is wrapped as a UtfTreeWalker without checking its node type.
                        items.Add(new UtfTreeWalker(utfsTree.GetChild(i), Language));
                    }
                }
                return items;
            }
            set 
            {
                // Reuses or creates TN_UTFS, then empties it from the last child backwards so that
                // indexes below stay put. The value must not be null, because the foreach runs
                // after the node has been cleared.
                var utfsTree = GetSubTree(Tree, Language, "TN_UTFS") ?? CreateTree("TN_UTFS", Language, Tree);
                while (utfsTree.ChildCount > 0)
                {
                    utfsTree.DeleteChild(utfsTree.ChildCount - 1);
                }

                foreach (var item in value)
                {
                    utfsTree.AddChild(item.Tree);
                }
                SortSubTree(this);
            }
        }


        public NamespaceTreeWalker Namespace 
        {
            // Each read builds a new walker. The setter reads value.Tree, so it needs a non-null
            // value.
            get { return new NamespaceTreeWalker(GetSubTree(Tree, Language, "TN_NAMESPACE"), Language); }
            set { ReplaceSubTree(this, "TN_NAMESPACE", value.Tree); }
        }
    }
}
