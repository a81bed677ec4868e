/*
 * Wraps a class node of an ANTLR tree and gives access to its declaration subtree and to its
 * members as typed walkers. Members are rebuilt on each read: a walker is chosen from each child
 * node's text. Assigning a list rewrites the TN_CLASS_MEMBERS children and then re-sorts the class
 * node. Edits to a returned list reach the tree only when the list is assigned back.
 */
using System.Collections.Generic;
using Antlr.Runtime.Tree;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const;

namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser
{
    [RootTreeNode("TN_CLASS")]
    [SubTreeNodeSortOrder("TN_MDD", "TN_ATTRIBUTES", "TN_COMMENTS", "TN_DOC_COMMENTS", "TN_CLASS_DECL", "TN_CLASS_MEMBERS")]
    [LanguageElementTypeAttribute(LanguageElementType.CLASS)]
    public class ClassTreeWalker : MemberTreeWalker, IClassTreeWalker, ITreeWalkerIdProperty, ITreeWalkerAttributesProperty, 
        ITreeWalkerCommentsProperty, ITreeWalkerDocCommentsProperty
    {
        public ClassTreeWalker(ITree tree, ILanguage language) : base(tree, language)
        {
        }


        /// <summary>
        /// Each read builds a new walker over the current TN_CLASS_DECL node. Assigning passes
        /// value.Tree to ReplaceSubTree, so the value must not be null.
        /// </summary>
        public ClassDeclTreeWalker ClassDecl
        {
            get { return new ClassDeclTreeWalker(GetSubTree(Tree, Language, "TN_CLASS_DECL"), Language); }
            set { ReplaceSubTree(this, "TN_CLASS_DECL", value.Tree); }
        }


        public IList<MemberTreeWalker> ClassMembers
        {
            get
            {
                // A class node without TN_CLASS_MEMBERS yields an empty list rather than null.
                var classMembers = new List<MemberTreeWalker>();

                var classMembersTree = GetSubTree(Tree, Language, "TN_CLASS_MEMBERS");
                if (classMembersTree != null)
                {
                    ITree classMemberTree = null;
                    for (var i = 0; i < classMembersTree.ChildCount; i++)
                    {
                        classMemberTree = classMembersTree.GetChild(i);
                        // The walker type is picked from the child node's text. A result that is
                        // not a MemberTreeWalker fails this cast with InvalidCastException.
                        classMembers.Add((MemberTreeWalker)CreateTreeWalkerByRootTreeNode(classMemberTree.Text, classMemberTree, Language));
                    }
                }
                return classMembers;
            }
            set
            {
                // Reuses or creates TN_CLASS_MEMBERS, then deletes children from the last index
                // down so that no index shifts while deleting. An empty list leaves the node in
                // place with no children.
                var classMembersTree = GetSubTree(Tree, Language, "TN_CLASS_MEMBERS") ?? CreateTree("TN_CLASS_MEMBERS", Language, Tree);
                while (classMembersTree.ChildCount > 0)
                {
                    classMembersTree.DeleteChild(classMembersTree.ChildCount - 1);
                }

                foreach (var item in value)
                {
                    classMembersTree.AddChild(item.Tree);
                }
                SortSubTree(this);
            }
        }
    }
}
