/*
 * Wraps an ANTLR syntax tree for one language element and exposes its parts as properties that
 * read from and write to named child nodes. Each subclass declares its root node name, the order
 * its children must keep and, optionally, its element kind, all through attributes read by
 * reflection. The getters look up the first direct child with a given token type, and the setters
 * create any missing path of nodes, set the token text and then reorder the children. Static
 * factories choose the subclass either from a map of element kinds built once per process or by
 * scanning the assembly for a matching root node name.
 */
using Antlr.Runtime;
using Antlr.Runtime.Tree;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser
{
    /// <summary>
    /// Base for every walker. A subclass needs a RootTreeNodeAttribute, because the constructor
    /// throws without one. It also needs a public (ITree, ILanguage) constructor so that Activator
    /// can build it.
    /// </summary>
    public abstract class TreeWalker
    {
        /// <summary>
        /// Built once by the static constructor and only read afterwards. When two types carry the
        /// same element kind, the type met later in the assembly's type order overwrites the
        /// earlier one.
        /// </summary>
        private static readonly ConcurrentDictionary<LanguageElementType, Type> TreeWalkerTypes = new ConcurrentDictionary<LanguageElementType, Type>();

        private ITree tree;
        public ITree Tree
        {
            get
            {
                return this.tree;
            }
            protected set
            {
                tree = value;
            }
        }

        public ILanguage Language
        {
            get;
            protected set;
        }

        /// <summary>
        /// Parser token types in the order the root's children must keep, resolved from the names
        /// in SubTreeNodeSortOrderAttribute. SortSubTree reads this array, so a walker whose
        /// setters sort needs that attribute.
        /// </summary>
        public int[] SubTreeNodeTypeSortOrder
        {
            get;
            protected set;
        }

        public bool RepresentsTransientElement
        {
            get;
            set;
        } = false;

        public bool IsValid
        {
            get;
            set;
        } = true;

        /// <summary>
        /// Looked up by reflection on every access, not cached. The inherit flag also searches base
        /// classes, and a type whose chain has no such attribute throws here.
        /// </summary>
        public LanguageElementType LanguageElementType
        {
            get
            {
                LanguageElementTypeAttribute attribute = (LanguageElementTypeAttribute)GetType().GetCustomAttributes(typeof(LanguageElementTypeAttribute), true).FirstOrDefault();

                if (attribute is null)
                {
                    throw new Exception("No LanguageElementTypeAttribute found.");
                }

                return attribute.Value;
            }
        }

        /// <summary>
        /// The tree may be null, in which case a detached root node is built from the
        /// RootTreeNodeAttribute. The language must not be null because every node lookup resolves
        /// token type names through it.
        /// </summary>
        public TreeWalker(ITree tree, ILanguage language)
        {
            if (language is null)
            {
                throw new ArgumentNullException("TreeWalker: language must not be null!");
            }

            Tree = tree;
            Language = language;

            // This attribute is read even when a tree is passed in, so a subclass without it
            // cannot be built at all.
            RootTreeNodeAttribute attribute = (RootTreeNodeAttribute)GetType().GetCustomAttributes(typeof(RootTreeNodeAttribute), true).FirstOrDefault();

            if (attribute is null)
            {
                throw new Exception("No RootTreeNodeAttribute found");
            }

            // Create tree if not given.
            if (Tree is null && Language is not null)
            {
                // The new node uses the root name both as its token type name and as its text.
                // This lets CreateTreeWalkerByRootTreeNode(tree, language) find the same walker
                // type again from tree.Text.
                Tree = CreateTree(attribute.TreeNodeName, attribute.TreeNodeName, Language, null);
            }

            SubTreeNodeSortOrderAttribute order = (SubTreeNodeSortOrderAttribute)GetType().GetCustomAttributes(typeof(SubTreeNodeSortOrderAttribute), true).FirstOrDefault();

            if (order is not null)
            {
                // Names the language does not know are skipped silently. For example, with names
                // NAME, X, CODE and an unknown X, the array holds only the two known token types.
                IList<int> originalSortOrder = new List<int>();
                foreach (string nodeName in order.TreeNodeNames)
                {
                    if (Language.KnowsParserTokenType(nodeName))
                    {
                        originalSortOrder.Add(Language.GetParserTokenType(nodeName));
                    }
                }

                // This array stays null when the type has no SubTreeNodeSortOrderAttribute.
                SubTreeNodeTypeSortOrder = originalSortOrder.ToArray();
            }
        }

        /// <summary>
        /// Renders the tree depth first, one node per line, indented by one tab per level. Nil
        /// nodes print as ROOT and the others print as "(type)&lt;tab&gt;text". For example, a nil
        /// root with children A of type 5 and B of type 7 gives "ROOT", "\t(5)\tA" and "\t(7)\tB",
        /// each line ending in CRLF.
        /// </summary>
        public static string TreeToString(ITree tree)
        {

            string treeString = string.Empty;
            // An explicit stack of (node, depth) pairs replaces recursion, so deep trees cannot
            // overflow the call stack.
            Stack<KeyValuePair<ITree, int>> toBeProcessedList = new Stack<KeyValuePair<ITree, int>>();
            toBeProcessedList.Push(new KeyValuePair<ITree, int>(tree, 0));

            while (toBeProcessedList.Count > 0)
            {
                KeyValuePair<ITree, int> next = toBeProcessedList.Pop();
                string prefix = string.Empty;

                for (int i = 0; i < next.Value; i++)
                {
                    prefix += "\t";
                }

                treeString += prefix;
                if (!next.Key.IsNil)
                {
                    treeString += "(" + next.Key.Type + ")\t" + next.Key.Text;
                }
                else
                {
                    treeString += "ROOT";
                }

                treeString += "\r\n";

                // Children are pushed last to first so that the first child is popped next, which
                // keeps the output in left-to-right order.
                for (int i = next.Key.ChildCount - 1; i >= 0; i--)
                {
                    toBeProcessedList.Push(new KeyValuePair<ITree, int>(next.Key.GetChild(i), next.Value + 1));
                }
            }

            return treeString;
        }

        /// <summary>
        /// Returns null for null input. Without includeSubTrees the result is a single node with no
        /// children.
        /// </summary>
        public static ITree CloneTree(ITree tree, bool includeSubTrees)
        {
            if (tree is null)
            {
                return null;
            }

            // The cast assumes every node is a CommonTree, and any other ITree implementation
            // throws InvalidCastException.
            ITree clone = new CommonTree((CommonTree)tree);

            if (includeSubTrees)
            {
                for (int i = 0; i < tree.ChildCount; i++)
                {
                    // Each child is cloned recursively and attached to the new node, so the copy
                    // mirrors the original's shape.
                    clone.AddChild(CloneTree(tree.GetChild(i), includeSubTrees));
                }
            }

            return clone;
        }

        /// <summary>
        /// Reorders the walker's direct children by their position in SubTreeNodeTypeSortOrder,
        /// using an exchange sort that is quadratic in the child count. A child type missing from
        /// the order gets IndexOf -1, so it moves ahead of every listed type. For example, with
        /// order [NAME, CODE] and children [CODE, NAME], the indices 1 and 0 compare greater and
        /// the two children are swapped.
        /// </summary>
        protected static void SortSubTree(TreeWalker walker)
        {
            IList<int> originalSortOrder = walker.SubTreeNodeTypeSortOrder.ToList();
            IList<int> sortOrder = new List<int>();

            // The child types are kept in a parallel list so that comparisons do not re-read the
            // tree. This list must be swapped in step with the tree below, or later comparisons
            // would use stale types.
            for (int index = 0; index < walker.Tree.ChildCount; index++)
            {
                sortOrder.Add(walker.Tree.GetChild(index).Type);
            }

            for (int index = 0; index < sortOrder.Count; index++)
            {
                for (int innerIndex = index + 1; innerIndex < sortOrder.Count; innerIndex++)
                {
                    int originalIndexFirst = originalSortOrder.IndexOf(sortOrder[index]);
                    int originalIndexSecond = originalSortOrder.IndexOf(sortOrder[innerIndex]);

                    // Swaps if first sub tree belongs after second.
                    if (originalIndexFirst > originalIndexSecond)
                    {
                        // SwapSubTrees is used here rather than removal and insertion so that each
                        // child keeps the same slot count and the loop indices stay valid.
                        SwapSubTrees(walker.Tree, index, innerIndex);
                        int temp = sortOrder[index];
                        sortOrder[index] = sortOrder[innerIndex];
                        sortOrder[innerIndex] = temp;
                    }
                }
            }
        }

        /// <summary>
        /// Exchanges two direct children in place. Equal or out-of-range indices do nothing instead
        /// of throwing.
        /// </summary>
        public static void SwapSubTrees(ITree tree, int subTree1, int subTree2)
        {
            // subTree1 and subTree2 must not be equal, must not be negative and must be less than ChildCount.
            if (subTree1 == subTree2 || subTree1 < 0 || subTree1 >= tree.ChildCount || subTree2 < 0 || subTree2 >= tree.ChildCount)
            {
                return;
            }

            // The first child is held before it is overwritten, because after the first
            // ReplaceChildren call it is no longer reachable from the tree.
            ITree subTree1Children = tree.GetChild(subTree1);

            // Replace child at index subTree1 with child of subTree2.
            tree.ReplaceChildren(subTree1, subTree1, tree.GetChild(subTree2));

            // Replace child at index subTree2 with child of subTree1.
            tree.ReplaceChildren(subTree2, subTree2, subTree1Children);
        }

        /// <summary>
        /// Returns the first direct child whose token type matches nodeName, or null. Only one
        /// level is searched and grandchildren are never inspected.
        /// </summary>
        public static ITree GetSubTree(ITree tree, ILanguage language, string nodeName)
        {
            return GetSubTree(tree, language, nodeName, out int index);
        }

        /// <summary>
        /// The index is -1 both when the name is unknown to the language and when no child matches.
        /// Callers use that value to choose between replacing and appending.
        /// </summary>
        protected static ITree GetSubTree(ITree tree, ILanguage language, string parserTokenTypeName, out int index)
        {
            index = -1;

            if (!language.KnowsParserTokenType(parserTokenTypeName))
            {
                return null;
            }

            int tokenType = language.GetParserTokenType(parserTokenTypeName);

            for (int i = 0; i < tree.ChildCount; i++)
            {
                ITree child = tree.GetChild(i);
                if (child.Type == tokenType)
                {
                    index = i;
                    return child;
                }
            }

            return null;
        }

        /// <summary>
        /// This overload appends when no child of the token type exists. It does not sort, so the
        /// appended child stays last.
        /// </summary>
        protected static void ReplaceSubTree(ITree tree, ILanguage language, string tokenName, ITree newSubTree)
        {
            GetSubTree(tree, language, tokenName, out int index);

            if (index > -1)
            {
                tree.ReplaceChildren(index, index, newSubTree);
            }
            else
            {
                tree.AddChild(newSubTree);
            }
        }

        /// <summary>
        /// A null newSubTree removes the existing child. A new child is appended and then sorted
        /// into place, while a replaced child keeps its old slot and so needs no sort.
        /// </summary>
        protected static void ReplaceSubTree(TreeWalker walker, string tokenName, ITree newSubTree)
        {
            GetSubTree(walker.Tree, walker.Language, tokenName, out int index);

            if (index > -1)
            {
                if (newSubTree != null)
                {
                    walker.Tree.ReplaceChildren(index, index, newSubTree);
                }
                else
                {
                    walker.Tree.DeleteChild(index);
                }
            }
            else
            {
                walker.Tree.AddChild(newSubTree);
                SortSubTree(walker);
            }
        }

        /// <summary>
        /// Deletes only the first matching direct child. A missing child is ignored unless the
        /// caller asks for an exception.
        /// </summary>
        protected static void RemoveSubTree(ITree tree, ILanguage language, string tokenName, bool throwExceptionIfSubTreeDoesNotExist)
        {
            GetSubTree(tree, language, tokenName, out int index);

            if (index > -1)
            {
                tree.DeleteChild(index);
            }
            else
            {
                if (throwExceptionIfSubTreeDoesNotExist)
                {
                    throw new Exception(string.Format("SubTree '{0}' not found", tokenName));
                }
            }
        }

        /// <summary>
        /// Shorthand for a node whose text equals its token type name, as used for marker nodes
        /// such as TN_PARAMS.
        /// </summary>
        protected static ITree CreateTree(string tokenTypeName, ILanguage language, ITree parentTree)
        {
            return CreateTree(tokenTypeName, tokenTypeName, language, parentTree);
        }

        /// <summary>
        /// Builds one node with the parser token type for tokenTypeName and the text tokenName.
        /// When a parent is given the node is attached as its last child, with no sorting.
        /// </summary>
        protected static ITree CreateTree(string tokenTypeName, string tokenName, ILanguage language, ITree parentTree)
        {
            IToken token = new CommonToken(language.GetParserTokenType(tokenTypeName), tokenName);
            // Do not add tree information, it is not available in most used cases (adding/updating members).

            ITree commonTree = new CommonTree(token);

            if (parentTree is not null)
            {
                parentTree.AddChild(commonTree);
            }

            return commonTree;
        }

        /// <summary>
        /// A CommonTree without a token is a nil node. ANTLR's AddChild and ReplaceChildren splice
        /// the children of a nil node in place of the node itself, so it serves as a temporary list
        /// holder.
        /// </summary>
        protected static ITree CreateRootTree()
        {
            return new CommonTree();
        }

        /// <summary>
        /// Changes the token's text directly, so every tree that shares this token sees the new
        /// text.
        /// </summary>
        protected static void SetText(ITree tree, string text)
        {
            ((CommonTree)tree).Token.Text = text;
        }

        /// <summary>
        /// Walks the path one level at a time, creating any missing node, and then writes the text
        /// into the last node. For example, the path TN_NAME then TN_STRING finds or creates
        /// TN_NAME under the root, then TN_STRING under it, and sets that node's text. The two
        /// arrays are parallel: the names are used for the lookup and the type names when a node is
        /// created.
        /// </summary>
        protected static void SetText(ITree tree, string[] tokenNames, string[] tokenTypeNames, string text, ILanguage language)
        {
            if (tokenNames.Length != tokenTypeNames.Length)
            {
                throw new ArgumentException("Length of token names list must match length of token type names list.");
            }
            if (language is null)
            {
                throw new ArgumentException("Language must not be null.");
            }

            ITree subTree = tree;

            for (int index = 0; index < tokenNames.Length; index++)
            {
                // The lookup passes the token name as a parser token type name. In every call
                // shown here both arrays hold the same names, so lookup and creation agree.
                ITree retSubTree = GetSubTree(subTree, language, tokenNames[index]);

                // Create token back to front.
                if (retSubTree is null)
                {
                    retSubTree = CreateTree(tokenTypeNames[index], tokenNames[index], language, subTree);
                }

                subTree = retSubTree;
            }

            ((CommonTree)subTree).Token.Text = text;
        }

        private static int CalculateContentIndex(string content, int line, int charPositionInLine)
        {
            string[] enumerizedLines = content.Split('\n');
            int index = 0;
            // One extra character is added per preceding line for the removed '\n' separator.
            for (int j = 0; j < line - 1; j++)
            {
                index += enumerizedLines[j].Length + 1;
            }
            index += charPositionInLine;

            return index;
        }

        /// <summary>
        /// Locates the first child of the named subtree in the source text by its line and column,
        /// and overwrites exactly that child's text length with replaceWith.
        /// </summary>
        private static void ReplaceContent(ITree tree, ILanguage language, string nodeName, ref string content, string replaceWith)
        {
            ITree subtree = GetSubTree(tree, language, nodeName);
            if (subtree is not null)
            {
                int nameIndex = CalculateContentIndex(content, subtree.GetChild(0).Line, subtree.GetChild(0).CharPositionInLine);
                ReplaceContent(ref content, nameIndex, subtree.GetChild(0).Text.Length, replaceWith);
            }
        }

        /// <summary>
        /// Splices replaceWith over [index, index + length). For example, "class Foo {" with index
        /// 6 and length 3 replaced by "Bar" becomes "class Bar {".
        /// </summary>
        private static void ReplaceContent(ref string content, int index, int length, string replaceWith)
        {
            content = content.Substring(0, index) + replaceWith + content.Substring(index + length, content.Length - index - length);
        }

        /// <summary>
        /// Runs once before first use of TreeWalker and scans only the assembly that contains this
        /// code. Walker types defined elsewhere are never registered in the map.
        /// </summary>
        static TreeWalker()
        {
            Type[] types = Assembly.GetExecutingAssembly().GetTypes();

            for (int i = 0; i < types.Length; i++)
            {
                Type type = types[i];
                LanguageElementTypeAttribute attribute = (LanguageElementTypeAttribute)type.GetCustomAttributes(typeof(LanguageElementTypeAttribute), true).FirstOrDefault();

                if (attribute is not null)
                {
                    // AddOrUpdate lets a later type with the same element kind replace an earlier
                    // one instead of throwing on a duplicate key.
                    TreeWalkerTypes.AddOrUpdate(attribute.Value, type, (key, oldValue) => type);
                }
            }
        }

        /// <summary>
        /// Looks the walker type up in the prebuilt map after masking away flags that do not select
        /// a walker. Masking the PROCEDURE bits not shared with METHOD leaves their common bits, so
        /// a procedure resolves to the method walker.
        /// </summary>
        public static TreeWalker CreateTreeWalkerByLanguageElementType(LanguageElementType languageElementType, ITree tree, ILanguage language)
        {
            Type type = null;

            // IGNORE_ERRORS only tells parser and merger how to treat errors; the walker is the
            // one of the kind without it. A procedure is walked as a method.
            if (!TreeWalkerTypes.TryGetValue(languageElementType & ~(LanguageElementType.IGNORE_ERRORS | (LanguageElementType.PROCEDURE & ~LanguageElementType.METHOD)), out type))
            {
                throw new ArgumentException(string.Format("No TreeWalker found for LanguageElementType '{0}'.", languageElementType.ToString()));
            }

            // Activator passes (tree, language) positionally, so the registered type needs a
            // matching public constructor, or creation fails at run time.
            return (TreeWalker)Activator.CreateInstance(type, tree, language);
        }

        public static TreeWalker CreateTreeWalkerByLanguageElementType(LanguageElementType languageElementType, string declaration, ILanguage language)
        {
            // The language must also implement ILanguageInternal, because the cast below throws
            // otherwise. A parse failure is reported as ArgumentException carrying the declaration
            // text.
            ITree tree = null;
            // Parse mdd.
            if (!((ILanguageInternal)language).Parse(languageElementType, declaration, out tree))
            {
                throw new ArgumentException(string.Format("Cannot parse '{0}'.", declaration));
            }

            return CreateTreeWalkerByLanguageElementType(languageElementType, tree, language);
        }

        /// <summary>
        /// Uses the root node's text as the lookup key. This works for trees built by the base
        /// constructor, whose root text equals the root node name.
        /// </summary>
        public static TreeWalker CreateTreeWalkerByRootTreeNode(ITree tree, ILanguage language)
        {
            return CreateTreeWalkerByRootTreeNode(tree.Text, tree, language);
        }

        public static TreeWalker CreateTreeWalkerByRootTreeNode(string rootTreeNodeName, ITree tree, ILanguage language)
        {
            // Unlike the element-kind map, this rescans every type of the assembly on each call
            // and returns the first type in reflection order whose root node name matches.
            Type[] types = Assembly.GetExecutingAssembly().GetTypes();

            for (int i = 0; i < types.Length; i++)
            {
                Type type = types[i];
                RootTreeNodeAttribute attribute = (RootTreeNodeAttribute)type.GetCustomAttributes(typeof(RootTreeNodeAttribute), true).FirstOrDefault();

                if (attribute is not null)
                {
                    if (attribute.TreeNodeName == rootTreeNodeName)
                    {
                        return (TreeWalker)Activator.CreateInstance(type, tree, language);
                    }
                }
            }

            throw new ArgumentException(string.Format("No TreeWalker found for RootTreeNode '{0}'.", rootTreeNodeName));
        }

        /// <summary>
        /// Reads the text of the first child of TN_ATTRIBUTES and returns null when that node is
        /// absent. The setter creates TN_ATTRIBUTES and TN_STRING as needed and then restores the
        /// child order.
        /// </summary>
        public virtual string Attributes
        {
            get
            {
                ITree child = GetSubTree(Tree, Language, "TN_ATTRIBUTES");
                if (child is null)
                {
                    return null;
                }
                else
                {
                    return child.GetChild(0).Text;
                }
            }
            set
            {
                SetText(Tree, new string[] { "TN_ATTRIBUTES", "TN_STRING" }, new string[] { "TN_ATTRIBUTES", "TN_STRING" }, value, Language);

                SortSubTree(this);
            }
        }

        /// <summary>
        /// The prefix properties return an empty string here. They are virtual so that subclasses
        /// can supply language-specific text.
        /// </summary>
        public virtual string AttributesPrefix
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Unlike the other text properties, a missing TN_CODE node yields an empty string rather
        /// than null.
        /// </summary>
        public virtual string Code
        {
            get
            {
                ITree child = GetSubTree(Tree, Language, "TN_CODE");
                if (child is null)
                {
                    return string.Empty;
                }
                else
                {
                    return child.GetChild(0).Text;
                }
            }
            set
            {
                SetText(Tree, new string[] { "TN_CODE", "TN_STRING" }, new string[] { "TN_CODE", "TN_STRING" }, value, Language);

                SortSubTree(this);
            }
        }

        public virtual string Comments
        {
            get
            {
                ITree child = GetSubTree(Tree, Language, "TN_COMMENTS");
                if (child is null)
                {
                    return null;
                }
                else
                {
                    return child.GetChild(0).Text;
                }
            }
            set
            {
                SetText(Tree, new string[] { "TN_COMMENTS", "TN_STRING" }, new string[] { "TN_COMMENTS", "TN_STRING" }, value, Language);

                SortSubTree(this);
            }
        }

        public virtual string CommentsPrefix
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Works only when the language defines TN_CONSTRAINTS. Otherwise the getter returns null
        /// and the setter does nothing.
        /// </summary>
        public virtual string Constraints
        {
            get
            {
                if (Language.KnowsParserTokenType("TN_CONSTRAINTS"))
                {
                    ITree child = GetSubTree(Tree, Language, "TN_CONSTRAINTS");
                    if (child is null)
                    {
                        return null;
                    }
                    else
                    {
                        return child.GetChild(0).Text;
                    }
                }
                return null;
            }
            set
            {
                if (Language.KnowsParserTokenType("TN_CONSTRAINTS"))
                {
                    // A null or empty value deletes the constraints node instead of storing empty
                    // text, so the node exists only when it has content.
                    if (!string.IsNullOrEmpty(value))
                    {
                        SetText(Tree, new string[] { "TN_CONSTRAINTS", "TN_STRING" }, new string[] { "TN_CONSTRAINTS", "TN_STRING" }, value, Language);
                        SortSubTree(this);
                    }
                    else
                    {
                        RemoveSubTree(Tree, Language, "TN_CONSTRAINTS", false);
                    }
                }
            }
        }

        public virtual string DocComments
        {
            get
            {
                ITree child = GetSubTree(Tree, Language, "TN_DOC_COMMENTS");
                if (child is null)
                {
                    return null;
                }
                else
                {
                    return child.GetChild(0).Text;
                }
            }
            set
            {
                SetText(Tree, new string[] { "TN_DOC_COMMENTS", "TN_STRING" }, new string[] { "TN_DOC_COMMENTS", "TN_STRING" }, value, Language);

                SortSubTree(this);
            }
        }

        public virtual string DocCommentsPrefix
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// The id lives two levels below TN_MDD, in TN_MDD, then TN_ID, then TN_STRING.
        /// </summary>
        public virtual string Id
        {
            get
            {
                ITree child = GetSubTree(Tree, Language, "TN_MDD");
                if (child is null)
                {
                    return null;
                }
                else
                {
                    // The getter takes the first child of the first child and does not check its
                    // token type, so it depends on TN_ID being the only or leading child of
                    // TN_MDD.
                    return child.GetChild(0).GetChild(0).Text;
                }
            }
            set
            {
                SetText(Tree, new string[] { "TN_MDD", "TN_ID", "TN_STRING" }, new string[] { "TN_MDD", "TN_ID", "TN_STRING" }, value, Language);

                SortSubTree(this);
            }
        }

        /// <summary>
        /// Setting null or an empty string removes TN_INIT, so the getter then returns null rather
        /// than an empty string.
        /// </summary>
        public virtual string Init
        {
            get
            {
                ITree child = GetSubTree(Tree, Language, "TN_INIT");
                if (child is null)
                {
                    return null;
                }
                else
                {
                    return child.GetChild(0).Text;
                }
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    SetText(Tree, new string[] { "TN_INIT", "TN_STRING" }, new string[] { "TN_INIT", "TN_STRING" }, value, Language);
                    SortSubTree(this);
                }
                else
                {
                    RemoveSubTree(Tree, Language, "TN_INIT", false);
                }
            }
        }

        /// <summary>
        /// A marker node whose presence alone means true. Setting the current value again changes
        /// nothing.
        /// </summary>
        public virtual bool IsAutoImplemented
        {
            get
            {
                ITree subTree = GetSubTree(Tree, Language, "TN_IS_AUTO_IMPLEMENTED");
                return subTree != null;
            }
            set
            {
                ITree subTree = GetSubTree(Tree, Language, "TN_IS_AUTO_IMPLEMENTED");
                if (value && subTree is null)
                {
                    CreateTree("TN_IS_AUTO_IMPLEMENTED", Language, Tree);
                    SortSubTree(this);
                }
                else
                {
                    // The subtree is known to exist at this point, so asking RemoveSubTree to
                    // throw when it is missing can never trigger.
                    if (!value && subTree is not null)
                    {
                        RemoveSubTree(Tree, Language, "TN_IS_AUTO_IMPLEMENTED", true);
                    }
                }
            }
        }

        /// <summary>
        /// Same marker pattern as IsAutoImplemented, using a TN_IS_PARTIAL node.
        /// </summary>
        public virtual bool IsPartial
        {
            get
            {
                ITree subTree = GetSubTree(Tree, Language, "TN_IS_PARTIAL");
                return subTree != null;
            }
            set
            {
                ITree subTree = GetSubTree(Tree, Language, "TN_IS_PARTIAL");
                if (value && subTree is null)
                {
                    CreateTree("TN_IS_PARTIAL", Language, Tree);
                    SortSubTree(this);
                }
                else
                {
                    if (!value && subTree is not null)
                    {
                        RemoveSubTree(Tree, Language, "TN_IS_PARTIAL", true);
                    }
                }
            }
        }

        /// <summary>
        /// Setting null or an empty string removes TN_NAME instead of writing empty text.
        /// </summary>
        public virtual string Name
        {
            get
            {
                ITree child = GetSubTree(Tree, Language, "TN_NAME");
                if (child is null)
                {
                    return null;
                }
                else
                {
                    return child.GetChild(0).Text;
                }
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    SetText(Tree, new string[] { "TN_NAME", "TN_STRING" }, new string[] { "TN_NAME", "TN_STRING" }, value, Language);

                    SortSubTree(this);
                }
                else
                {
                    RemoveSubTree(Tree, Language, "TN_NAME", false);
                }
            }
        }

        /// <summary>
        /// The getter returns a new list of the child texts, so changing that list does not touch
        /// the tree. Assign a list to the setter to apply changes.
        /// </summary>
        public virtual IList<string> Modifiers
        {
            get
            {
                IList<string> modifiers = new List<string>();

                ITree subTree = GetSubTree(Tree, Language, "TN_MODIFIERS");
                if (subTree is not null)
                {
                    for (int i = 0; i < subTree.ChildCount; i++)
                    {
                        modifiers.Add(subTree.GetChild(i).Text);
                    }
                }

                return modifiers;
            }
            // Null removes the whole TN_MODIFIERS node. Any other list rebuilds all its children
            // as TN_STRING nodes whose text is each non-empty modifier, and null or empty entries
            // are dropped.
            set
            {
                if (value is null)
                {
                    RemoveSubTree(Tree, Language, "TN_MODIFIERS", false);
                }
                else
                {
                    ITree modifiersTree = GetSubTree(Tree, Language, "TN_MODIFIERS");

                    if (modifiersTree is null)
                    {
                        modifiersTree = CreateTree("TN_MODIFIERS", "TN_MODIFIERS", Language, Tree);
                    }

                    // The nil holder lets ReplaceChildren or AddChild insert all new modifier
                    // nodes in one call, because a nil node is spliced as its children.
                    ITree modifiersListTree = CreateRootTree();
                    foreach (string modifier in value.Where(s => !string.IsNullOrEmpty(s)))
                    {
                        CreateTree("TN_STRING", modifier, Language, modifiersListTree);
                    }

                    // Replaces the whole child range 0 to ChildCount - 1 at once. An empty input
                    // list leaves TN_MODIFIERS present but with no children.
                    if (modifiersTree.ChildCount > 0)
                    {
                        modifiersTree.ReplaceChildren(0, modifiersTree.ChildCount - 1, modifiersListTree);
                    }
                    else
                    {
                        modifiersTree.AddChild(modifiersListTree);
                    }

                    SortSubTree(this);
                }
            }
        }

        /// <summary>
        /// Both flags default to true. TypeParameterTreeWalker overrides HasVisibilities to false.
        /// </summary>
        public virtual bool HasVisibilities
        {
            get
            {
                return true;
            }
        }

        public virtual bool HasSpecifiers
        {
            get
            {
                return true;
            }
        }

        public virtual string ModifiersPrefix
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Each child of TN_PARAMS is wrapped in a ParameterTreeWalker that is handed the child
        /// node itself, so edits through a wrapper change this tree directly.
        /// </summary>
        public virtual IList<ParameterTreeWalker> Parameters
        {
            get
            {
                IList<ParameterTreeWalker> parameters = new List<ParameterTreeWalker>();

                ITree subTree = GetSubTree(Tree, Language, "TN_PARAMS");
                if (subTree is not null)
                {
                    for (int i = 0; i < subTree.ChildCount; i++)
                    {
                        parameters.Add(new ParameterTreeWalker(subTree.GetChild(i), Language));
                    }
                }

                return parameters;
            }
            set
            {
                ITree subTree = GetSubTree(Tree, Language, "TN_PARAMS");

                if (subTree is null)
                {
                    subTree = CreateTree("TN_PARAMS", Language, Tree);
                }

                // Children are deleted from the end so the remaining indices stay valid during the
                // loop.
                while (subTree.ChildCount > 0)
                {
                    subTree.DeleteChild(subTree.ChildCount - 1);
                }

                // The given walkers' trees are attached as they are. An empty list leaves an empty
                // TN_PARAMS node in place, unlike TypeParameters, which removes the node.
                foreach (ParameterTreeWalker param in value)
                {
                    subTree.AddChild(param.Tree);
                }

                SortSubTree(this);
            }
        }

        public virtual ReturnTypeTreeWalker ReturnType
        {
            get
            {
                // When TN_RETURN_TYPE is missing, the walker is given null and its constructor
                // builds a new detached node. Changes to that walker reach this tree only after it
                // is assigned back through the setter.
                return new ReturnTypeTreeWalker(GetSubTree(Tree, Language, "TN_RETURN_TYPE"), Language);
            }
            set
            {
                // Goes through the walker overload of ReplaceSubTree, so a new return type is
                // sorted into place and an existing one keeps its slot.
                ReplaceSubTree(this, "TN_RETURN_TYPE", value.Tree);
            }
        }

        /// <summary>
        /// Same read-and-rebuild pattern as Parameters, applied to TN_SUPERTYPES with
        /// TypeTreeWalker wrappers.
        /// </summary>
        public virtual IList<TypeTreeWalker> Supertypes
        {
            get
            {
                IList<TypeTreeWalker> types = new List<TypeTreeWalker>();

                ITree subTree = GetSubTree(Tree, Language, "TN_SUPERTYPES");
                if (subTree is not null)
                {
                    for (int i = 0; i < subTree.ChildCount; i++)
                    {
                        types.Add(new TypeTreeWalker(subTree.GetChild(i), Language));
                    }
                }

                return types;
            }
            set
            {
                ITree subTree = GetSubTree(Tree, Language, "TN_SUPERTYPES");

                if (subTree is null)
                {
                    subTree = CreateTree("TN_SUPERTYPES", Language, Tree);
                }

                while (subTree.ChildCount > 0)
                {
                    subTree.DeleteChild(subTree.ChildCount - 1);
                }

                foreach (TypeTreeWalker type in value)
                {
                    subTree.AddChild(type.Tree);
                }

                SortSubTree(this);
            }
        }

        public virtual TypeTreeWalker Type
        {
            get
            {
                // As with ReturnType, a missing TN_TYPE produces a walker over a new detached
                // TN_TYPE node. Use HasType to tell whether the type really exists.
                return new TypeTreeWalker(GetSubTree(Tree, Language, "TN_TYPE"), Language);
            }
            set
            {
                // Null removes TN_TYPE. Otherwise the new subtree replaces the old one in place or
                // is appended and sorted.
                if (value is not null)
                {
                    ReplaceSubTree(this, "TN_TYPE", value.Tree);
                }
                else
                {
                    RemoveSubTree(Tree, Language, "TN_TYPE", false);
                }
            }
        }

        /// <summary>
        /// Not virtual, unlike its neighbours. Setting null or an empty string removes
        /// TN_RANK_SPECIFIERS.
        /// </summary>
        public string RankSpecifiers
        {
            get
            {
                ITree child = GetSubTree(Tree, Language, "TN_RANK_SPECIFIERS");
                if (child is null)
                {
                    return null;
                }
                else
                {
                    return child.GetChild(0).Text;
                }
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    SetText(Tree, new string[] { "TN_RANK_SPECIFIERS", "TN_STRING" }, new string[] { "TN_RANK_SPECIFIERS", "TN_STRING" }, value, Language);

                    SortSubTree(this);
                }
                else
                {
                    RemoveSubTree(Tree, Language, "TN_RANK_SPECIFIERS", false);
                }
            }
        }

        /// <summary>
        /// A presence check that does not build the detached tree the Type getter would create.
        /// </summary>
        public virtual bool HasType
        {
            get
            {
                return GetSubTree(Tree, Language, "TN_TYPE") != null;
            }
        }

        /// <summary>
        /// Same pattern as Supertypes. An empty list keeps an empty TN_TYPE_ARGUMENTS node.
        /// </summary>
        public virtual IList<TypeTreeWalker> TypeArguments
        {
            get
            {
                IList<TypeTreeWalker> types = new List<TypeTreeWalker>();

                ITree subTree = GetSubTree(Tree, Language, "TN_TYPE_ARGUMENTS");
                if (subTree is not null)
                {
                    for (int i = 0; i < subTree.ChildCount; i++)
                    {
                        types.Add(new TypeTreeWalker(subTree.GetChild(i), Language));
                    }
                }

                return types;
            }
            set
            {
                ITree subTree = GetSubTree(Tree, Language, "TN_TYPE_ARGUMENTS");

                if (subTree is null)
                {
                    subTree = CreateTree("TN_TYPE_ARGUMENTS", Language, Tree);
                }

                while (subTree.ChildCount > 0)
                {
                    subTree.DeleteChild(subTree.ChildCount - 1);
                }

                foreach (TypeTreeWalker type in value)
                {
                    subTree.AddChild(type.Tree);
                }

                SortSubTree(this);
            }
        }

        /// <summary>
        /// Read through wrappers over the live child nodes, the same way as Parameters.
        /// </summary>
        public virtual IList<TypeParameterTreeWalker> TypeParameters
        {
            get
            {
                IList<TypeParameterTreeWalker> typeParameters = new List<TypeParameterTreeWalker>();

                ITree subTree = GetSubTree(Tree, Language, "TN_TYPE_PARAMS");
                if (subTree is not null)
                {
                    for (int i = 0; i < subTree.ChildCount; i++)
                    {
                        typeParameters.Add(new TypeParameterTreeWalker(subTree.GetChild(i), Language));
                    }
                }

                return typeParameters;
            }
            set
            {
                // Null and empty lists are treated alike and remove TN_TYPE_PARAMS entirely, so no
                // empty type parameter node remains.
                if (value is null || value.Count == 0)
                {
                    RemoveSubTree(Tree, Language, "TN_TYPE_PARAMS", false);
                }
                else
                {
                    ITree subTree = GetSubTree(Tree, Language, "TN_TYPE_PARAMS");

                    if (subTree is null)
                    {
                        subTree = CreateTree("TN_TYPE_PARAMS", Language, Tree);
                    }

                    while (subTree.ChildCount > 0)
                    {
                        subTree.DeleteChild(subTree.ChildCount - 1);
                    }

                    foreach (TypeParameterTreeWalker type in value)
                    {
                        subTree.AddChild(type.Tree);
                    }

                    SortSubTree(this);
                }
            }
        }
    }

    /// <summary>
    /// Walks a TN_TYPE_PARAM node and keeps its name before its modifiers. It is registered in the
    /// element-kind map under TYPE_PARAMETER.
    /// </summary>
    [RootTreeNode("TN_TYPE_PARAM")]
    [SubTreeNodeSortOrder("TN_NAME", "TN_MODIFIERS")]
    [LanguageElementType(LanguageElementType.TYPE_PARAMETER)]
    public class TypeParameterTreeWalker : TreeWalker, ITypeParameterTreeWalker, ITreeWalkerNameProperty, ITreeWalkerModifiersProperty
    {
        public TypeParameterTreeWalker(ITree tree, ILanguage language)
            : base(tree, language)
        {
        }

        /// <summary>
        /// Type parameters have no visibility, so callers that check this flag skip visibility
        /// handling.
        /// </summary>
        public override bool HasVisibilities
        {
            get
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Walks a TN_TYPE node, which may hold a nested TN_TYPE acting as its qualifier, kept after
    /// the name and type arguments. No LanguageElementTypeAttribute is declared on this class, so
    /// it is not placed in the element-kind map from this declaration.
    /// </summary>
    [RootTreeNode("TN_TYPE")]
    [SubTreeNodeSortOrder("TN_NAME", "TN_TYPE_ARGUMENTS", "TN_TYPE")]
    public class TypeTreeWalker : TreeWalker, ITypeTreeWalker, ITreeWalkerNameProperty, ITreeWalkerTypeArgumentsProperty, ITreeWalkerTypeProperty
    {
        public TypeTreeWalker(ITree tree, ILanguage language)
            : base(tree, language)
        {
        }

        /// <summary>
        /// Builds a dotted name by recursing into the nested qualifier and ignoring type arguments.
        /// For example, List qualified by Generic, which is qualified by System, yields
        /// "System.Generic.List". The recursion stops at the first level without a TN_TYPE child.
        /// </summary>
        public string AsStringWithoutTypeArguments
        {
            get
            {
                if (!HasType)
                {
                    return Name;
                }

                // The qualifier's name comes first, so the outermost node's Name ends the string.
                return Type.AsStringWithoutTypeArguments + "." + Name;
            }
        }
    }

    /// <summary>
    /// Walks a TN_UTF node that holds a name followed by a code block, sorted in that order. Its
    /// member behaviour comes from MemberTreeWalker.
    /// </summary>
    [RootTreeNode("TN_UTF")]
    [SubTreeNodeSortOrder("TN_NAME", "TN_CODE")]
    public class UtfTreeWalker : MemberTreeWalker, IUtfTreeWalker, ITreeWalkerNameProperty, ITreeWalkerCodeProperty
    {
        public UtfTreeWalker(ITree tree, ILanguage language)
            : base(tree, language)
        {
        }
    }
}
