/*
 * Fills code-block tree walkers from view data. The list extension creates one new block walker
 * without a tree for each entry, copies that entry's name and code into it, and replaces the
 * target walker's block list with the result.
 */
namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageClient.ParserExtensions
{
    using System.Collections.Generic;
    using LanguageCommon.Parser;

    public static class TreeWalkerBuildFromViewModelExtensions
    {
        public static CodeblocksTreeWalker BuildFromViewData(this CodeblocksTreeWalker walker, INamedCodeViewDataList namedCodes)
        {
            IList<CodeblockTreeWalker> blocks = new List<CodeblockTreeWalker>();

            // Blocks keep the list's enumeration order, and an empty list leaves the walker with
            // no blocks.
            foreach (INamedCodeViewData namedCode in namedCodes.GetEnumerator())
            {
                CodeblockTreeWalker block = new CodeblockTreeWalker(null, walker.Language);
                block.BuildFromViewData(namedCode);
                blocks.Add(block);
            }
            walker.Codeblocks = blocks;
            return walker;
        }

        public static CodeblockTreeWalker BuildFromViewData(this CodeblockTreeWalker walker, INamedCodeViewData namedCode)
        {
            walker.Name = namedCode.Name;
            walker.Code = namedCode.String;
            return walker;
        }
    }
}
