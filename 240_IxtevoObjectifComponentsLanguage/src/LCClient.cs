using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageClient.ParserExtensions;
using System;
using System.Collections.Generic;
using System.Linq;
using Antlr.Runtime.Tree;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const;

namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageClient
{
    /// <summary>
    /// Static class containing methods to build CodeblocksTreeWalker's and for parsing code in trees.
    /// </summary>
    public static class LCClient
    {
        public static string BuildCodeForEditor(INamedCodeViewDataList namedCodes, ILanguage language, string prefix = null)
        {
            CodeblocksTreeWalker walker = new CodeblocksTreeWalker(null, language);

            walker.BuildFromViewData(namedCodes);

            if (!String.IsNullOrEmpty(prefix))
            {
                // Retrieve all Codeblocks from walker.
                IList<CodeblockTreeWalker> allCodeblocks = walker.Codeblocks;

                // For Codeblocks with a name that starts with the prefix we remove the prefix.

                foreach (var codeblock in allCodeblocks)
                {
                    // Only names that start with the prefix lose it. For prefix "X_", "X_Body"
                    // becomes "Body", while "Body" and null names stay as they are. StartsWith
                    // here compares by culture.
                    if (null != codeblock.Name && codeblock.Name.StartsWith(prefix))
                    {
                        codeblock.Name = codeblock.Name.Substring(prefix.Length);
                    }
                }
            }

            // This runs after the prefix is removed, so names such as prefix + "Body" are already
            // plain "Body" when the body blocks are ordered and unnamed.
            ScanCodeblocksFromRepositoryForBodies(walker);

            string codeString = String.Empty;

            ((ILanguageInternal)language).Generate(LanguageElementType.CODE, walker.Tree, out codeString);

            return codeString;
        }

        public static void BuildNamedCodesFromEditorCode(string codeFromEditor, ILanguage language, string prefix, INamedCodeViewDataList namedCodes)
        {
            ITree tree = null;

            if (!((ILanguageInternal)language).Parse(LanguageCommon.Const.LanguageElementType.CODE, codeFromEditor, out tree))
            {
                throw new ArgumentException("Cannot parse code from editor!");
            }

            var walker = new CodeblocksTreeWalker(tree, language);

            var allCodeblocks = walker.Codeblocks;

            // A single codeblock is always named 'Body', whatever name it came with.
            if (1 == allCodeblocks.Count)
            {
                // If the stream contains exactly one codeblock then decorate it with name 'Body'
                allCodeblocks[0].Name = "Body";
            }
            else if (allCodeblocks.Count >= 2 && allCodeblocks.Count <= 3)
            {
                // If the stream contains two or three codeblocks, then one of them should be 'Body' and the
                // surrounding blocks decorated with 'BeforeBody' and 'AfterBody' respectively.

                CodeblockTreeWalker body = allCodeblocks.FirstOrDefault(cb => "Body".Equals(cb.Name, StringComparison.OrdinalIgnoreCase));

                if (null == body)
                {
                    throw new Exception(String.Format("Code does not contain a '{0}'-block!", "Body"));
                }

                int indexBody = allCodeblocks.IndexOf(body);

                // With three blocks, 'Body' has to be the middle one. With two it may be first or
                // second, and the other block becomes 'AfterBody' or 'BeforeBody'.
                if (3 == allCodeblocks.Count && 1 != indexBody)
                {
                    throw new Exception(String.Format("'{0}'-block is not in the right position!", "Body"));
                }

                if (1 == indexBody)
                {
                    allCodeblocks[0].Name = "BeforeBody";
                    if (3 == allCodeblocks.Count)
                    {
                        allCodeblocks[2].Name = "AfterBody";
                    }
                }

                if (0 == indexBody)
                {
                    allCodeblocks[1].Name = "AfterBody";
                }
            }
            // Else, do nothing, meaning we add the codeblocks to namedCodes as they are.

            for (int i = 0; i < allCodeblocks.Count; ++i)
            {
                var codeblock = allCodeblocks[i];

                // A null prefix is treated as empty. The position i becomes the order of each
                // named code.
                namedCodes.AddNew((prefix ?? string.Empty) + codeblock.Name, codeblock.Code, i, false);
            }
        }

        /// <summary>
        /// Names the body blocks and the anonymous blocks of all Codeblocks in a syntax tree built from a file on disk.
        /// </summary>
        public static IList<object> ScanTreeFromDiskForBodies(IList<object> treeToBeScanned, ILanguage language)
        {
            ITree tree = SyntaxTreeConverter.ListToSyntaxTree(treeToBeScanned);

            var stack = new Stack<ITree>();

            stack.Push(tree);

            while (0 < stack.Count)
            {
                var currTree = stack.Pop();

                // The stack walks the tree depth first, and pushing children in reverse visits
                // them left to right. Every Codeblocks node, including nested ones, gets its names
                // set in place, before the tree is turned back into a list.
                if (currTree.Type == language.GetParserTokenType("TN_CODEBLOCKS"))
                {
                    var walker = new CodeblocksTreeWalker(currTree, language);

                    // Just scan one Codeblocks tree.
                    ScanCodeblocksFromDiskForBodies(walker);

                    // A new walker is made here, so the anonymous scan sees the names the body
                    // scan has just set.
                    ScanCodeblocksFromDiskForAnonymousBlocks(new CodeblocksTreeWalker(currTree, language));
                }

                for (int i = currTree.ChildCount - 1; i >= 0; i--)
                {
                    stack.Push(currTree.GetChild(i));
                }
            }
            return SyntaxTreeConverter.SyntaxTreeToList(tree);
        }

        private static void ScanCodeblocksFromDiskForBodies(CodeblocksTreeWalker walker)
        {
            IList<CodeblockTreeWalker> codeblocks = walker.Codeblocks;
            // Check if we have only one codeblock in the Codeblocks
            if (1 == codeblocks.Count && string.IsNullOrEmpty(codeblocks[0].Name))
            {
                // Set code name to body
                codeblocks[0].Name = "Body";
            }
            else if (codeblocks.Count>=2 && codeblocks.Count<=3)
            {
                // If the stream contains two or three codeblocks, then one of them should be 'Body' and the
                // surrounding blocks decorated with 'BeforeBody' and 'AfterBody' respectively.
                if (null != codeblocks.FirstOrDefault(c => c.Name == "Body"))
                {
                    CodeblockTreeWalker body = codeblocks.FirstOrDefault(cb => "Body".Equals(cb.Name, StringComparison.OrdinalIgnoreCase));

                    int indexBody = codeblocks.IndexOf(body);

                    if (3 == codeblocks.Count && 1 != indexBody)
                    {
                        throw new Exception(String.Format("'{0}'-block is not in the right position!", "Body"));
                    }

                    if (1 == indexBody)
                    {
                        codeblocks[0].Name = "BeforeBody";
                        if (3 == codeblocks.Count)
                        {
                            codeblocks[2].Name = "AfterBody";
                        }
                    }

                    if (0 == indexBody)
                    {
                        codeblocks[1].Name = "AfterBody";
                    }
                }
            }
        }

        // Set the name as anonymous codeblock for Syntax block without name
        public static void ScanCodeblocksFromDiskForAnonymousBlocks(CodeblocksTreeWalker walker)
        {
            // Numbering starts at 1 and counts only unnamed blocks, so with blocks [Body, null,
            // null] the names become Anonymous_1 and Anonymous_2.
            int anonymCount = 1;
            IList<CodeblockTreeWalker> codeblocks = walker.Codeblocks;
            foreach (var cb in walker.Codeblocks)
            {
                if (string.IsNullOrEmpty(cb.Name))
                {
                    cb.Name = "Anonymous_" + anonymCount;
                    anonymCount++;
                }
            }
        }


        /// <summary>
        /// Restores the default names of the body blocks and the anonymous blocks of all Codeblocks in a syntax tree built from the repository.
        /// </summary>
        public static IList<object> ScanTreeFromRepositoryForBodies(IList<object> treeToBeScanned, ILanguage language)
        {
            ITree tree = SyntaxTreeConverter.ListToSyntaxTree(treeToBeScanned);

            var stack = new Stack<ITree>();

            stack.Push(tree);

            while (0 < stack.Count)
            {
                var currTree = stack.Pop();

                if (currTree.Type == language.GetParserTokenType("TN_CODEBLOCKS"))
                {
                    var walker = new CodeblocksTreeWalker(currTree, language);
                    // Just scan one Codeblocks tree.
                    ScanCodeblocksFromRepositoryForBodies(walker);
                    // Scan Anonymous codeblock
                    ScanCodeblocksFromRepositoryForAnonymousBlocks(new CodeblocksTreeWalker(currTree, language));

                }

                for (int i = currTree.ChildCount - 1; i >= 0; i--)
                {
                    stack.Push(currTree.GetChild(i));
                }
            }
            return SyntaxTreeConverter.SyntaxTreeToList(tree);
        }

        /// <summary>
        /// Repository trees store 'Body', 'BeforeBody' and 'AfterBody' in any order, and the
        /// default blocks may be unnamed. The three swaps put them in the order BeforeBody, Body,
        /// AfterBody; each swap reloads the lists because SwapSubTrees changes the tree and the old
        /// indexes no longer hold.
        /// </summary>
        private static void ScanCodeblocksFromRepositoryForBodies(CodeblocksTreeWalker walker)
        {
            // We check three pairs of codeblocks: 'BeforeBody' and 'Body', 'BeforeBody' and 'AfterBody',
            // 'Body' and 'AfterBody'. If both codeblocks of a pair exist and are in the wrong order,
            // we need to swap the codeblocks.

            var codeblocks = walker.Codeblocks;

            var body = codeblocks.FirstOrDefault(cb => cb.Name == "Body");

            var beforeBody = codeblocks.FirstOrDefault(cb => cb.Name == "BeforeBody");

            var afterBody = codeblocks.FirstOrDefault(cb => cb.Name == "AfterBody");

            if (null != body && null != beforeBody)
            {
                int indexBody = codeblocks.IndexOf(body);

                int indexBeforeBody = codeblocks.IndexOf(beforeBody);

                if (indexBeforeBody > indexBody)
                {
                    // Ok, we can't have this, swap the codeblocks.

                    TreeWalker.SwapSubTrees(walker.Tree, indexBody, indexBeforeBody);

                    // Re-evaluate the variables.
                    codeblocks = walker.Codeblocks;

                    body = codeblocks.FirstOrDefault(cb => cb.Name == "Body");

                    beforeBody = codeblocks.FirstOrDefault(cb => cb.Name == "BeforeBody");

                    afterBody = codeblocks.FirstOrDefault(cb => cb.Name == "AfterBody");
                }
            }
            if (null != beforeBody && null != afterBody)
            {
                int indexBeforeBody = codeblocks.IndexOf(beforeBody);

                int indexAfterBody = codeblocks.IndexOf(afterBody);

                if (indexBeforeBody > indexAfterBody)
                {
                    // Ok, we can't have this, swap the codeblocks.

                    TreeWalker.SwapSubTrees(walker.Tree, indexBeforeBody, indexAfterBody);

                    // Re-evaluate the variables.
                    codeblocks = walker.Codeblocks;

                    body = codeblocks.FirstOrDefault(cb => cb.Name == "Body");

                    beforeBody = codeblocks.FirstOrDefault(cb => cb.Name == "BeforeBody");

                    afterBody = codeblocks.FirstOrDefault(cb => cb.Name == "AfterBody");
                }
            }
            if (null != body && null != afterBody)
            {
                int indexBody = codeblocks.IndexOf(body);

                int indexAfterBody = codeblocks.IndexOf(afterBody);

                if (indexBody > indexAfterBody)
                {
                    // Ok, we can't have this, swap the codeblocks.

                    TreeWalker.SwapSubTrees(walker.Tree, indexBody, indexAfterBody);

                    // Re-evaluate the variables.
                    codeblocks = walker.Codeblocks;

                    body = codeblocks.FirstOrDefault(cb => cb.Name == "Body");

                    beforeBody = codeblocks.FirstOrDefault(cb => cb.Name == "BeforeBody");

                    afterBody = codeblocks.FirstOrDefault(cb => cb.Name == "AfterBody");
                }
            }

            // Additional manipulation, if we can only find 'BeforeBody' and/or 'AfterBody', we need to add a 'Body'.
            // If we can't find a 'Body', then we can not save the code in the right way.  If the stream is empty however,
            // we don't need to add the extra 'Body'.

            if (0 < walker.Codeblocks.Count && null == body)
            {
                if (null != beforeBody || null != afterBody)
                {
                    CodeblockTreeWalker newCodeblock = new CodeblockTreeWalker(null, walker.Language);

                    newCodeblock.Name = "Body";

                    newCodeblock.Code = String.Empty;

                    IList<CodeblockTreeWalker> newCodeblocks = walker.Codeblocks;

                    newCodeblocks.Insert(null != beforeBody ? 1 : 0, newCodeblock);

                    // Codeblocks is assigned back so the inserted block reaches the tree; the list
                    // inserted into is only a read of the walker.
                    walker.Codeblocks = newCodeblocks;
                }
            }

            // A final check, if one left the names as is in one or more of the 'BeforeBody'- and/or 'AfterBody'-codeblocks,
            // then replace those names with an empty name, the default name.

            foreach (var codeblock in walker.Codeblocks)
            {
                // The names are cleared to null, not to an empty string, and matched ignoring
                // case, so 'beforebody' is cleared as well.
                if ("BeforeBody".Equals(codeblock.Name, StringComparison.OrdinalIgnoreCase) ||
                    "AfterBody".Equals(codeblock.Name, StringComparison.OrdinalIgnoreCase))
                {
                    codeblock.Name = null;
                }
            }

            // The 'Body' is the default, so empty that one as well.

            if (1 == walker.Codeblocks.Count && "Body" == walker.Codeblocks[0].Name)
            {
                walker.Codeblocks[0].Name = null;
            }
        }

        public static void ScanCodeblocksFromRepositoryForAnonymousBlocks(CodeblocksTreeWalker walker)
        {
            IList<CodeblockTreeWalker> codeblocks = walker.Codeblocks;
            foreach (var cb in walker.Codeblocks)
            {
                string name = cb.Name;
                // Any name that starts with "Anonymous_" is cleared, whether the disk scan gave it
                // or someone typed it.
                if (null != name && name.StartsWith("Anonymous_"))
                {
                    cb.Name = null;
                }
            }
        }

        private static IList<object> BuildTreeFromViewDataAsList(INamedCodeViewDataList namedCodes, ILanguage language)
        {
            if (null == namedCodes)
            {
                throw new ArgumentNullException("namedCodes is null");
            }

            if (null == language)
            {
                throw new ArgumentNullException("language is null");
            }

            ITree syntaxTree = null;

            // BuildFromViewData returns the walker, so its Tree is read from the same instance.
            syntaxTree = new CodeblocksTreeWalker(null, language).BuildFromViewData(namedCodes).Tree;

            // A null tree gives null, not an empty list.
            if (null == syntaxTree)
            {
                return null;
            }

            IList<object> tree = SyntaxTreeConverter.SyntaxTreeToList(syntaxTree);

            return tree;
        }

        public static string GetCompilationUnitName(IList<object> tree, ILanguage language)
        {
            var walker = new CompilationUnitTreeWalker(SyntaxTreeConverter.ListToSyntaxTree(tree), language);

            return walker.Name;
        }

        public static IList<object> SetCompilationUnitName(IList<object> tree, ILanguage language, string compilationUnitName)
        {
            // The name is set through the walker, which edits the converted tree; the list passed
            // in is not changed.
            var walker = new CompilationUnitTreeWalker(SyntaxTreeConverter.ListToSyntaxTree(tree), language) { Name = compilationUnitName };

            return SyntaxTreeConverter.SyntaxTreeToList(walker.Tree);
        }
        public static IList<object> MergeForward(LanguageElementType languageElementType, IList<object> treeFromRepositoryAsList, IList<object> treeFromDiskAsList, ILanguage language)
        {
            ITree treeFromRepository = Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser.SyntaxTreeConverter.ListToSyntaxTree(treeFromRepositoryAsList);
            ITree treeFromDisk = Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser.SyntaxTreeConverter.ListToSyntaxTree(treeFromDiskAsList);
            // Repository and disk trees are merged with class sort order. On conflicts, local MDD
            // elements win and non-MDD elements are renamed, and nothing is dropped.
            ITree mergedTree = Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser.SyntaxTreeMerger.MergeSyntaxTrees(languageElementType, language, treeFromRepository, treeFromDisk,
                SyntaxTreeSortOrder.FirstTreeOrder, SyntaxTreeMddWinner.SecondTree, SyntaxTreeNonMddWinner.SecondTree, SyntaxTreeDropOptions.None, SyntaxTreeFurtherOptions.None, null);
            return Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser.SyntaxTreeConverter.SyntaxTreeToList(mergedTree);
        }

    }
}
