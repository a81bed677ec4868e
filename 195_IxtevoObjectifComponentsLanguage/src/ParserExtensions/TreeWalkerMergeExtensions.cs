/*
 * Merges two parsed syntax trees of the same kind into one new ANTLR ITree. Each public Merge
 * overload handles one tree-walker kind and usually proceeds the same way: it compares the two
 * walkers, has MergeStandardTrees build the root with its shared parts, then appends the
 * kind-specific children in a fixed order. Composite kinds recurse. Classes, structs, interfaces,
 * namespaces and enumerations interleave their member lists in source order and dispatch each
 * matched pair to the Merge overload for its runtime type. Bodies go through the Codeblocks
 * overload. Declaration and accessor kinds simply clone the first tree. Every overload finishes by
 * calling context.ExchangeKey for both input trees with the merged tree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Antlr.Runtime;
using Antlr.Runtime.Tree;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser;

namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.ParserExtensions
{
    /// <summary>
    /// Holds extension methods, one Merge overload per tree-walker type. The walker a method is
    /// called on is treated as the first (leading) side and otherWalker as the second. Each
    /// overload returns a newly built tree and leaves both input walkers' trees as they were, apart
    /// from subtrees that some branches append to the result directly without cloning.
    /// </summary>
    public static class TreeWalkerMergeExtensions
    {
        /// <summary>
        /// Merges two class walkers. Class members are interleaved in source order, and unmatched
        /// members are kept or dropped according to SortOrder and DropOptions. Throws
        /// ArgumentException when the two classes compare Different.
        /// </summary>
        public static ITree Merge(this ClassTreeWalker walker, ClassTreeWalker otherWalker, SyntaxTreeMergerContext context)
        {
            // This comparison result is computed once and passed to every CreateMergedTree call
            // below, so the root, the declaration and the members container are all merged under
            // the same verdict.
            TreeWalkerCompareValue compareValue = walker.CompareTo(otherWalker, context.SyntaxTreeToDatabaseObject);

            if (compareValue == TreeWalkerCompareValue.Different)
                throw new ArgumentException("Tree walkers must be equal in any way.");

            ITree newTree;
            // MergeStandardTrees creates the root and appends the shared parts first. The
            // declaration and the members container are appended after them, which fixes the child
            // order of the result.
            MergeStandardTrees(out newTree, walker, otherWalker, compareValue, context);

            newTree.AddChild(SyntaxTreeMerger.CreateMergedTree(
                walker.ClassDecl.Tree, otherWalker.ClassDecl.Tree, context, compareValue, true));

            // The members container is created with false as its last argument and is filled by
            // the loop below. It receives one child per merged pair and one per kept unmatched
            // member of either side.
            ITree classMembersTree = SyntaxTreeMerger.CreateMergedTree(
                TreeWalker.GetSubTree(walker.Tree, walker.Language, "TN_CLASS_MEMBERS"),
                TreeWalker.GetSubTree(otherWalker.Tree, otherWalker.Language, "TN_CLASS_MEMBERS"),
                context, compareValue, false);
            newTree.AddChild(classMembersTree);
            
            // otherMembers holds walker's members and is indexed by thisMembersCur. thisMembers
            // holds otherWalker's members and is indexed by otherMembersCur. The two cursors only
            // move forward, so each side is consumed in its own source order.
            IList<MemberTreeWalker> otherMembers = walker.ClassMembers;
            IList<MemberTreeWalker> thisMembers = otherWalker.ClassMembers;

            int thisMembersCur = 0;
            int otherMembersCur = 0;
            // This is the index in thisMembers of the latest match found for a first-side member.
            // The starting value of -1 never reaches a cursor, so the first iteration always takes
            // from the first side.
            int otherFoundNdx = -1;

            // Example: the first side holds [x, y] and the second [z, y'], where only y matches
            // y'. x is unmatched and is handled first. y's match sits at index 1, which is at or
            // past the second cursor (0), so y waits. z is then emitted and y' is skipped on the
            // second side. Once the second cursor reaches 2, y is merged with y'. The result is x,
            // z, merged y. If both lists are empty, the container stays childless.
            while (thisMembersCur < otherMembers.Count || otherMembersCur < thisMembers.Count)
            {
                bool useThis = true;

                // The second side is taken when the first side is exhausted, or when the pending
                // match index has not yet been passed by the second cursor. In that second case,
                // the second-side members that come before the match are emitted first.
                if (thisMembersCur >= otherMembers.Count)
                    useThis = false;
                else if (otherMembersCur < thisMembers.Count && otherFoundNdx >= otherMembersCur)
                    useThis = false;

                if (useThis)
                {
                    MemberTreeWalker thisMember = otherMembers[thisMembersCur];

                    // FirstOrDefault returns the earliest second-side member that is not
                    // Different. If two first-side members match the same second-side member, each
                    // of them is merged with it.
                    MemberTreeWalker otherMember = thisMembers.FirstOrDefault(m =>
                        m.CompareTo(thisMember, context.SyntaxTreeToDatabaseObject)
                        != TreeWalkerCompareValue.Different);

                    if (otherMember != null)
                    {
                        otherFoundNdx = thisMembers.IndexOf(otherMember);

                        // continue leaves thisMembersCur unchanged, so the same first-side member
                        // is retried. This repeats until otherMembersCur has moved past
                        // otherFoundNdx. The loop always ends, because each second-side step
                        // increments otherMembersCur.
                        if (otherFoundNdx >= otherMembersCur)
                            continue;

                        // Reached only once the matched second-side member has been passed. The
                        // name "Merge", the runtime type of the first-side member, both members
                        // and the context are passed to LC.InvokeExtensionMethod, and the result
                        // is cast to ITree and appended.
                        classMembersTree.AddChild(
                            (ITree)LC.InvokeExtensionMethod(
                                "Merge", thisMember.GetType(), thisMember, otherMember, context));
                    }
                    else if (context.SortOrder == SyntaxTreeSortOrder.FirstTreeOrder &&
                        !context.DropOptions.Includes(SyntaxTreeDropOptions.FromFirst) ||
                        context.SortOrder == SyntaxTreeSortOrder.SecondTreeOrder &&
                        !context.DropOptions.Includes(SyntaxTreeDropOptions.FromSecond))
                    {
                        // An unmatched first-side member is kept unless dropped. Under
                        // FirstTreeOrder it is dropped by FromFirst, and under SecondTreeOrder by
                        // FromSecond, so walker counts as the second tree under SecondTreeOrder.
                        // && binds tighter than ||, so each order is paired with its own drop
                        // flag.
                        classMembersTree.AddChild(TreeWalker.CloneTree(thisMember.Tree, true));
                    }

                    // This advances past the first-side member whether it was merged, kept or
                    // dropped.
                    ++thisMembersCur;
                }
                else
                {
                    MemberTreeWalker otherMember = thisMembers[otherMembersCur];

                    // A second-side member that has a match on the first side adds nothing here.
                    // It is merged when the first-side cursor reaches its partner.
                    MemberTreeWalker thisMember = otherMembers.FirstOrDefault(m =>
                        m.CompareTo(otherMember, context.SyntaxTreeToDatabaseObject)
                        != TreeWalkerCompareValue.Different);

                    if (thisMember == null)
                    {
                        // This mirrors the first-side rule. Under FirstTreeOrder, unmatched
                        // otherWalker members are dropped by FromSecond, and under SecondTreeOrder
                        // by FromFirst.
                        if (context.SortOrder == SyntaxTreeSortOrder.FirstTreeOrder &&
                            !context.DropOptions.Includes(SyntaxTreeDropOptions.FromSecond) ||
                            context.SortOrder == SyntaxTreeSortOrder.SecondTreeOrder &&
                            !context.DropOptions.Includes(SyntaxTreeDropOptions.FromFirst))
                        {
                            classMembersTree.AddChild(TreeWalker.CloneTree(otherMember.Tree, true));
                        }
                    }

                    ++otherMembersCur;
                }
            }

            // Both source trees are handed to the context together with the finished merged tree.
            // This is done only after all children are appended, as in every overload here.
            context.ExchangeKey(walker.Tree, newTree);
            context.ExchangeKey(otherWalker.Tree, newTree);

            return newTree;
        }
        
        /// <summary>
        /// Merges declaration nodes by keeping the first tree as a whole; the second tree's content
        /// is not copied into the result.
        /// </summary>
        public static ITree Merge(this ClassDeclTreeWalker walker, ClassDeclTreeWalker otherWalker, SyntaxTreeMergerContext context)
        {
            // Declarations are never combined field by field, so this copy-the-first approach is
            // only accepted when the caller has opted into EqualByDefault. Otherwise a plain
            // Exception is thrown.
            if (!context.FurtherOptions.Includes(SyntaxTreeFurtherOptions.EqualByDefault))
                throw new Exception("ClassDecl can only be merged with EqualByDefault option turned on.");

            // The result is a clone of walker's tree, so later changes to the merged tree do not
            // touch the source.
            ITree newTree = TreeWalker.CloneTree(walker.Tree, true);

            context.ExchangeKey(walker.Tree, newTree);
            context.ExchangeKey(otherWalker.Tree, newTree);

            return newTree;
        }

        /// <summary>
        /// Merges two code-block lists. It uses the same two-cursor interleave as the member
        /// merges, but unmatched blocks are buffered instead of being appended at once. An
        /// unmatched block on each side, both directly before the same matched block, is merged
        /// together as Equal. Matched blocks go straight to CreateMergedTree instead of a typed
        /// Merge overload.
        /// </summary>
        public static ITree Merge(this CodeblocksTreeWalker walker, CodeblocksTreeWalker otherWalker, SyntaxTreeMergerContext context)
        {
            // The root is cloned with false, unlike the true used for whole-subtree copies here,
            // and all block children are appended by this method.
            ITree newTree = TreeWalker.CloneTree(walker.Tree, false);

            // As in the member merges, otherMembers is walker's list, walked by thisMembersCur,
            // and thisMembers is otherWalker's list, walked by otherMembersCur.
            IList<CodeblockTreeWalker> otherMembers = walker.Codeblocks;
            IList<CodeblockTreeWalker> thisMembers = otherWalker.Codeblocks;

            int thisMembersCur = 0;
            int otherMembersCur = 0;
            int otherFoundNdx = -1;

            // thisCb and otherCb each buffer at most one pending unmatched block, from the first
            // and the second side respectively. They are cloned copies wrapped in new
            // CodeblockTreeWalker instances, and stay null while nothing is pending.
            CodeblockTreeWalker thisCb = null;
            CodeblockTreeWalker otherCb = null;

            // Example: the first side holds [p, Body] and the second [q, Body'], where p and q are
            // unmatched. p is buffered in thisCb, and Body waits because its match is at index 1.
            // q is buffered in otherCb, and Body' is skipped. Body is then reached again: p and q
            // are merged as Equal, followed by the merge of Body with Body'.
            while (thisMembersCur < otherMembers.Count || otherMembersCur < thisMembers.Count)
            {
                bool useThis = true;

                if (thisMembersCur >= otherMembers.Count)
                    useThis = false;
                else if (otherMembersCur < thisMembers.Count && otherFoundNdx >= otherMembersCur)
                    useThis = false;

                if (useThis)
                {
                    CodeblockTreeWalker thisMember = otherMembers[thisMembersCur];

                    CodeblockTreeWalker otherMember = thisMembers.FirstOrDefault(m =>
                        m.CompareTo(thisMember, context.SyntaxTreeToDatabaseObject)
                        != TreeWalkerCompareValue.Different);

                    if (otherMember != null)
                    {
                        otherFoundNdx = thisMembers.IndexOf(otherMember);

                        // As in the member merges, the current first-side block waits until
                        // otherMembersCur has passed its match, so that the unmatched second-side
                        // blocks before it are buffered first.
                        if (otherFoundNdx >= otherMembersCur)
                            continue;

                        // Before a matched pair is written, the buffers are flushed. Two pending
                        // blocks are merged as Equal whatever their real comparison; a single
                        // pending block is appended alone.
                        if (thisCb != null && otherCb != null)
                        {
                            newTree.AddChild(SyntaxTreeMerger.CreateMergedTree(
                                thisCb.Tree, otherCb.Tree, context, TreeWalkerCompareValue.Equal, true));
                        }
                        else if (thisCb != null)
                        {
                            newTree.AddChild(thisCb.Tree);
                        }
                        else if (otherCb != null)
                        {
                            newTree.AddChild(otherCb.Tree);
                        }

                        // Clearing both buffers makes sure each pending block is flushed exactly
                        // once and never pairs with a block after the next match.
                        thisCb = null;
                        otherCb = null;

                        // The verdict is computed per matched pair and not for the whole list, so
                        // one block can be Equal while another is only EqualByMdd.
                        TreeWalkerCompareValue compareValue = otherMember.CompareTo(thisMember, context.SyntaxTreeToDatabaseObject);

                        // For a block named "Body" that compares EqualByMdd, the verdict is raised
                        // to Equal when the Compatibility_oF_70 option is set. Other names and
                        // other verdicts are passed on unchanged.
                        if (thisMember.Name == "Body" && compareValue == TreeWalkerCompareValue.EqualByMdd && context.FurtherOptions.Includes(SyntaxTreeFurtherOptions.Compatibility_oF_70))
                            compareValue = TreeWalkerCompareValue.Equal;

                        newTree.AddChild(SyntaxTreeMerger.CreateMergedTree(
                            thisMember.Tree, otherMember.Tree, context, compareValue, true));
                    }
                    else
                    {
                        // A newer unmatched first-side block replaces the buffered one. The older
                        // block is appended alone first, so in a run of unmatched blocks only the
                        // last one can be paired.
                        if (thisCb != null)
                            newTree.AddChild(thisCb.Tree);

                        // The buffer holds a clone, so later flushing appends an independent copy
                        // and not a subtree of walker's tree.
                        thisCb = new CodeblockTreeWalker(TreeWalker.CloneTree(thisMember.Tree, true), thisMember.Language);
                    }

                    ++thisMembersCur;
                }
                else
                {
                    CodeblockTreeWalker otherMember = thisMembers[otherMembersCur];

                    // A second-side block that has a first-side match is skipped here. It is
                    // merged when the first-side loop reaches its partner.
                    CodeblockTreeWalker thisMember = otherMembers.FirstOrDefault(m =>
                        m.CompareTo(otherMember, context.SyntaxTreeToDatabaseObject)
                        != TreeWalkerCompareValue.Different);

                    if (thisMember == null)
                    {
                        // The same replacement rule as on the first side applies: an already
                        // buffered second-side block is written alone before the new one takes its
                        // place.
                        if (otherCb != null)
                            newTree.AddChild(otherCb.Tree);

                        otherCb = new CodeblockTreeWalker(TreeWalker.CloneTree(otherMember.Tree, true), otherMember.Language);
                    }

                    ++otherMembersCur;
                }
            }

            // Blocks still buffered after the last match are flushed here with the same rule, so
            // trailing unmatched blocks from both sides are merged as Equal.
            if (thisCb != null && otherCb != null)
            {
                newTree.AddChild(SyntaxTreeMerger.CreateMergedTree(
                    thisCb.Tree, otherCb.Tree, context, TreeWalkerCompareValue.Equal, true));
            }
            else if (thisCb != null)
            {
                newTree.AddChild(thisCb.Tree);
            }
            else if (otherCb != null)
            {
                newTree.AddChild(otherCb.Tree);
            }

            // Both input lists are mapped to the merged list in the context once all blocks have
            // been appended.
            context.ExchangeKey(walker.Tree, newTree);
            context.ExchangeKey(otherWalker.Tree, newTree);

            return newTree;
        }

        /// <summary>
        /// Merges whole files. After the shared parts it adds file description, usings, UTF
        /// sections and doc comments, each merged under the file-level comparison result. The
        /// namespace comes last.
        /// </summary>
        public static ITree Merge(this CompilationUnitTreeWalker walker, CompilationUnitTreeWalker otherWalker, SyntaxTreeMergerContext context)
        {
            TreeWalkerCompareValue compareValue = walker.CompareTo(otherWalker, context.SyntaxTreeToDatabaseObject);

            if (compareValue == TreeWalkerCompareValue.Different)
                throw new ArgumentException("Tree walkers must be equal in any way.");

            ITree newTree;
            MergeStandardTrees(out newTree, walker, otherWalker, compareValue, context);
            
            // GetSubTree looks up each named part by token name in the walker's language. The four
            // calls run in a fixed order, and that order becomes the child order of the merged
            // file.
            newTree.AddChild(SyntaxTreeMerger.CreateMergedTree(
                TreeWalker.GetSubTree(walker.Tree, walker.Language, "TN_FILE_DESCRIPTION"),
                TreeWalker.GetSubTree(otherWalker.Tree, otherWalker.Language, "TN_FILE_DESCRIPTION"),
                context, compareValue, true));

            newTree.AddChild(SyntaxTreeMerger.CreateMergedTree(
                TreeWalker.GetSubTree(walker.Tree, walker.Language, "TN_USINGS"),
                TreeWalker.GetSubTree(otherWalker.Tree, otherWalker.Language, "TN_USINGS"),
                context, compareValue, true));

            newTree.AddChild(SyntaxTreeMerger.CreateMergedTree(
                TreeWalker.GetSubTree(walker.Tree, walker.Language, "TN_UTFS"),
                TreeWalker.GetSubTree(otherWalker.Tree, otherWalker.Language, "TN_UTFS"),
                context, compareValue, true));

            newTree.AddChild(SyntaxTreeMerger.CreateMergedTree(
                TreeWalker.GetSubTree(walker.Tree, walker.Language, "TN_DOC_COMMENTS"),
                TreeWalker.GetSubTree(otherWalker.Tree, otherWalker.Language, "TN_DOC_COMMENTS"),
                context, compareValue, true));

            // The namespace is merged through the NamespaceTreeWalker overload, which always
            // merges as Equal and does its own member interleaving.
            newTree.AddChild(walker.Namespace.Merge(otherWalker.Namespace, context));

            context.ExchangeKey(walker.Tree, newTree);
            context.ExchangeKey(otherWalker.Tree, newTree);

            return newTree;
        }

        /// <summary>
        /// Merges constants: the shared parts plus the merged constant declaration.
        /// </summary>
        public static ITree Merge(this ConstantTreeWalker walker, ConstantTreeWalker otherWalker, SyntaxTreeMergerContext context)
        {
            TreeWalkerCompareValue compareValue = walker.CompareTo(otherWalker, context.SyntaxTreeToDatabaseObject);

            if (compareValue == TreeWalkerCompareValue.Different)
                throw new ArgumentException("Tree walkers must be equal in any way.");

            ITree newTree;
            MergeStandardTrees(out newTree, walker, otherWalker, compareValue, context);
            
            // The declaration is merged under the constant's comparison result. If it reaches
            // ConstantDecl merging, EqualByDefault must be set or that step throws.
            newTree.AddChild(SyntaxTreeMerger.CreateMergedTree(
                walker.ConstantDecl.Tree, otherWalker.ConstantDecl.Tree, context, compareValue, true));

            context.ExchangeKey(walker.Tree, newTree);
            context.ExchangeKey(otherWalker.Tree, newTree);

            return newTree;
        }
        
        /// <summary>
        /// Keeps the first declaration as a clone and throws when EqualByDefault is not set, like
        /// the other declaration overloads.
        /// </summary>
        public static ITree Merge(this ConstantDeclTreeWalker walker, ConstantDeclTreeWalker otherWalker, SyntaxTreeMergerContext context)
        {
            if (!context.FurtherOptions.Includes(SyntaxTreeFurtherOptions.EqualByDefault))
                throw new Exception("ConstantDecl can only be merged with EqualByDefault option turned on.");

            ITree newTree = TreeWalker.CloneTree(walker.Tree, true);

            context.ExchangeKey(walker.Tree, newTree);
            context.ExchangeKey(otherWalker.Tree, newTree);

            return newTree;
        }

        /// <summary>
        /// Merges constructors: the shared parts, the declaration, then the bodies.
        /// </summary>
        public static ITree Merge(this ConstructorTreeWalker walker, ConstructorTreeWalker otherWalker, SyntaxTreeMergerContext context)
        {
            TreeWalkerCompareValue compareValue = walker.CompareTo(otherWalker, context.SyntaxTreeToDatabaseObject);

            if (compareValue == TreeWalkerCompareValue.Different)
                throw new ArgumentException("Tree walkers must be equal in any way.");

            ITree newTree;
            MergeStandardTrees(out newTree, walker, otherWalker, compareValue, context);
            
            newTree.AddChild(SyntaxTreeMerger.CreateMergedTree(
                walker.ConstructorDecl.Tree, otherWalker.ConstructorDecl.Tree, context, compareValue, true));

            // Bodies are merged by the Codeblocks overload, which pairs matched blocks and pairs
            // adjacent unmatched ones as Equal.
            newTree.AddChild(walker.Codeblocks.Merge(otherWalker.Codeblocks, context));

            context.ExchangeKey(walker.Tree, newTree);
            context.ExchangeKey(otherWalker.Tree, newTree);

            return newTree;
        }

        /// <summary>
        /// Keeps walker's constructor declaration whole; it requires EqualByDefault like every
        /// declaration overload here.
        /// </summary>
        public static ITree Merge(this ConstructorDeclTreeWalker walker, ConstructorDeclTreeWalker otherWalker, SyntaxTreeMergerContext context)
        {
            if (!context.FurtherOptions.Includes(SyntaxTreeFurtherOptions.EqualByDefault))
                throw new Exception("ConstructorDecl can only be merged with EqualByDefault option turned on.");

            ITree newTree = TreeWalker.CloneTree(walker.Tree, true);

            context.ExchangeKey(walker.Tree, newTree);
            context.ExchangeKey(otherWalker.Tree, newTree);

            return newTree;
        }

        /// <summary>
        /// Merges delegates, which have no body: the shared parts and the merged declaration make
        /// up the whole result.
        /// </summary>
        public static ITree Merge(this DelegateTreeWalker walker, DelegateTreeWalker otherWalker, SyntaxTreeMergerContext context)
        {
            TreeWalkerCompareValue compareValue = walker.CompareTo(otherWalker, context.SyntaxTreeToDatabaseObject);

            if (compareValue == TreeWalkerCompareValue.Different)
                throw new ArgumentException("Tree walkers must be equal in any way.");

            ITree newTree;
            MergeStandardTrees(out newTree, walker, otherWalker, compareValue, context);
            
            newTree.AddChild(SyntaxTreeMerger.CreateMergedTree(
                walker.DelegateDecl.Tree, otherWalker.DelegateDecl.Tree, context, compareValue, true));

            context.ExchangeKey(walker.Tree, newTree);
            context.ExchangeKey(otherWalker.Tree, newTree);

            return newTree;
        }
        
        /// <summary>
        /// Copies walker's delegate declaration and ignores the second one's content;
        /// EqualByDefault is required.
        /// </summary>
        public static ITree Merge(this DelegateDeclTreeWalker walker, DelegateDeclTreeWalker otherWalker, SyntaxTreeMergerContext context)
        {
            if (!context.FurtherOptions.Includes(SyntaxTreeFurtherOptions.EqualByDefault))
                throw new Exception("DelegateDecl can only be merged with EqualByDefault option turned on.");

            ITree newTree = TreeWalker.CloneTree(walker.Tree, true);

            context.ExchangeKey(walker.Tree, newTree);
            context.ExchangeKey(otherWalker.Tree, newTree);

            return newTree;
        }

        /// <summary>
        /// Merges destructors the same way as constructors: the shared parts, the declaration, then
        /// the Codeblocks merge of the bodies.
        /// </summary>
        public static ITree Merge(this DestructorTreeWalker walker, DestructorTreeWalker otherWalker, SyntaxTreeMergerContext context)
        {
            TreeWalkerCompareValue compareValue = walker.CompareTo(otherWalker, context.SyntaxTreeToDatabaseObject);

            if (compareValue == TreeWalkerCompareValue.Different)
                throw new ArgumentException("Tree walkers must be equal in any way.");

            ITree newTree;
            MergeStandardTrees(out newTree, walker, otherWalker, compareValue, context);

            newTree.AddChild(SyntaxTreeMerger.CreateMergedTree(
                walker.DestructorDecl.Tree, otherWalker.DestructorDecl.Tree, context, compareValue, true));

            newTree.AddChild(walker.Codeblocks.Merge(otherWalker.Codeblocks, context));

            context.ExchangeKey(walker.Tree, newTree);
            context.ExchangeKey(otherWalker.Tree, newTree);

            return newTree;
        }

        /// <summary>
        /// Keeps walker's destructor declaration; without EqualByDefault it throws before cloning.
        /// </summary>
        public static ITree Merge(this DestructorDeclTreeWalker walker, DestructorDeclTreeWalker otherWalker, SyntaxTreeMergerContext context)
        {
            if (!context.FurtherOptions.Includes(SyntaxTreeFurtherOptions.EqualByDefault))
                throw new Exception("DestructorDecl can only be merged with EqualByDefault option turned on.");

            ITree newTree = TreeWalker.CloneTree(walker.Tree, true);

            context.ExchangeKey(walker.Tree, newTree);
            context.ExchangeKey(otherWalker.Tree, newTree);

            return newTree;
        }

        /// <summary>
        /// Merges enumerations. The values are interleaved like class members, but every unmatched
        /// value from either side is kept; SortOrder and DropOptions are not consulted here.
        /// </summary>
        public static ITree Merge(this EnumerationTreeWalker walker, EnumerationTreeWalker otherWalker, SyntaxTreeMergerContext context)
        {
            TreeWalkerCompareValue compareValue = walker.CompareTo(otherWalker, context.SyntaxTreeToDatabaseObject);

            if (compareValue == TreeWalkerCompareValue.Different)
                throw new ArgumentException("Tree walkers must be equal in any way.");

            ITree newTree;
            MergeStandardTrees(out newTree, walker, otherWalker, compareValue, context);
            
            newTree.AddChild(SyntaxTreeMerger.CreateMergedTree(
                walker.EnumerationDecl.Tree, otherWalker.EnumerationDecl.Tree, context, compareValue, true));

            // The values container is created with false and filled by the loop below, one child
            // per merged or kept value.
            ITree enumerationValuesTree = SyntaxTreeMerger.CreateMergedTree(
                TreeWalker.GetSubTree(walker.Tree, walker.Language, "TN_ENUMERATION_VALUES"),
                TreeWalker.GetSubTree(otherWalker.Tree, otherWalker.Language, "TN_ENUMERATION_VALUES"),
                context, compareValue, false);
            newTree.AddChild(enumerationValuesTree);
            
            // otherMembers holds walker's values and thisMembers holds otherWalker's values, each
            // read in source order by its own cursor.
            IList<EnumerationValueTreeWalker> otherMembers = walker.EnumerationValues;
            IList<EnumerationValueTreeWalker> thisMembers = otherWalker.EnumerationValues;

            int thisMembersCur = 0;
            int otherMembersCur = 0;
            int otherFoundNdx = -1;

            // The same two-cursor walk as for class members: a first-side value waits while its
            // match lies at or after the second cursor.
            while (thisMembersCur < otherMembers.Count || otherMembersCur < thisMembers.Count)
            {
                bool useThis = true;

                if (thisMembersCur >= otherMembers.Count)
                    useThis = false;
                else if (otherMembersCur < thisMembers.Count && otherFoundNdx >= otherMembersCur)
                    useThis = false;
                    
                if (useThis)
                {
                    EnumerationValueTreeWalker thisMember = otherMembers[thisMembersCur];

                    EnumerationValueTreeWalker otherMember = thisMembers.FirstOrDefault(m =>
                        m.CompareTo(thisMember, context.SyntaxTreeToDatabaseObject)
                        != TreeWalkerCompareValue.Different);

                    if (otherMember != null)
                    {
                        otherFoundNdx = thisMembers.IndexOf(otherMember);

                        if (otherFoundNdx >= otherMembersCur)
                            continue;

                        // Matched values are dispatched by runtime type through the name "Merge",
                        // which reaches the EnumerationValue overload for ordinary values.
                        enumerationValuesTree.AddChild(
                            (ITree)LC.InvokeExtensionMethod(
                                "Merge", thisMember.GetType(), thisMember, otherMember, context));
                    }
                    else
                    {
                        // Unconditional: an unmatched first-side value is always copied into the
                        // result.
                        enumerationValuesTree.AddChild(TreeWalker.CloneTree(thisMember.Tree, true));
                    }

                    ++thisMembersCur;
                }
                else
                {
                    EnumerationValueTreeWalker otherMember = thisMembers[otherMembersCur];

                    EnumerationValueTreeWalker thisMember = otherMembers.FirstOrDefault(m =>
                        m.CompareTo(otherMember, context.SyntaxTreeToDatabaseObject)
                        != TreeWalkerCompareValue.Different);

                    if (thisMember == null)
                    {
                        // An unmatched second-side value is always copied; matched ones are left
                        // for the first-side branch.
                        enumerationValuesTree.AddChild(TreeWalker.CloneTree(otherMember.Tree, true));
                    }

                    ++otherMembersCur;
                }
            }

            context.ExchangeKey(walker.Tree, newTree);
            context.ExchangeKey(otherWalker.Tree, newTree);

            return newTree;
        }

        /// <summary>
        /// Keeps walker's enumeration declaration; EqualByDefault is required.
        /// </summary>
        public static ITree Merge(this EnumerationDeclTreeWalker walker, EnumerationDeclTreeWalker otherWalker, SyntaxTreeMergerContext context)
        {
            if (!context.FurtherOptions.Includes(SyntaxTreeFurtherOptions.EqualByDefault))
                throw new Exception("EnumerationDecl can only be merged with EqualByDefault option turned on.");

            ITree newTree = TreeWalker.CloneTree(walker.Tree, true);

            context.ExchangeKey(walker.Tree, newTree);
            context.ExchangeKey(otherWalker.Tree, newTree);

            return newTree;
        }

        /// <summary>
        /// Merges a single enumeration value: the shared parts plus its declaration, under the
        /// value's own comparison result.
        /// </summary>
        public static ITree Merge(this EnumerationValueTreeWalker walker, EnumerationValueTreeWalker otherWalker, SyntaxTreeMergerContext context)
        {
            TreeWalkerCompareValue compareValue = walker.CompareTo(otherWalker, context.SyntaxTreeToDatabaseObject);

            if (compareValue == TreeWalkerCompareValue.Different)
                throw new ArgumentException("Tree walkers must be equal in any way.");

            ITree newTree;
            MergeStandardTrees(out newTree, walker, otherWalker, compareValue, context);

            newTree.AddChild(SyntaxTreeMerger.CreateMergedTree(
                walker.EnumerationValueDecl.Tree, otherWalker.EnumerationValueDecl.Tree, context, compareValue, true));

            context.ExchangeKey(walker.Tree, newTree);
            context.ExchangeKey(otherWalker.Tree, newTree);

            return newTree;
        }
        
        /// <summary>
        /// Keeps walker's value declaration whole; EqualByDefault is required.
        /// </summary>
        public static ITree Merge(this EnumerationValueDeclTreeWalker walker, EnumerationValueDeclTreeWalker otherWalker, SyntaxTreeMergerContext context)
        {
            if (!context.FurtherOptions.Includes(SyntaxTreeFurtherOptions.EqualByDefault))
                throw new Exception("EnumerationValueDecl can only be merged with EqualByDefault option turned on.");

            ITree newTree = TreeWalker.CloneTree(walker.Tree, true);

            context.ExchangeKey(walker.Tree, newTree);
            context.ExchangeKey(otherWalker.Tree, newTree);

            return newTree;
        }

        /// <summary>
        /// Merges events: the shared parts, the declaration, then the add and remove accessors as
        /// two further children.
        /// </summary>
        public static ITree Merge(this EventTreeWalker walker, EventTreeWalker otherWalker, SyntaxTreeMergerContext context)
        {
            TreeWalkerCompareValue compareValue = walker.CompareTo(otherWalker, context.SyntaxTreeToDatabaseObject);

            if (compareValue == TreeWalkerCompareValue.Different)
                throw new ArgumentException("Tree walkers must be equal in any way.");

            ITree newTree;
            MergeStandardTrees(out newTree, walker, otherWalker, compareValue, context);

            newTree.AddChild(SyntaxTreeMerger.CreateMergedTree(
                walker.EventDecl.Tree, otherWalker.EventDecl.Tree, context, compareValue, true));

            // Each side supplies its accessor tree only when HasAddRemove is set and null
            // otherwise. Unlike the getter and setter branches of indexers and properties, this
            // call is made whatever the two flags are.
            newTree.AddChild(SyntaxTreeMerger.CreateMergedTree(
                walker.HasAddRemove ? walker.EventAdd.Tree : null,
                otherWalker.HasAddRemove ? otherWalker.EventAdd.Tree : null,
                context, compareValue, true));

            newTree.AddChild(SyntaxTreeMerger.CreateMergedTree(
                walker.HasAddRemove ? walker.EventRemove.Tree : null,
                otherWalker.HasAddRemove ? otherWalker.EventRemove.Tree : null,
                context, compareValue, true));

            context.ExchangeKey(walker.Tree, newTree);
            context.ExchangeKey(otherWalker.Tree, newTree);

            return newTree;
        }
        
        /// <summary>
        /// Keeps walker's event declaration; EqualByDefault is required.
        /// </summary>
        public static ITree Merge(this EventDeclTreeWalker walker, EventDeclTreeWalker otherWalker, SyntaxTreeMergerContext context)
        {
            if (!context.FurtherOptions.Includes(SyntaxTreeFurtherOptions.EqualByDefault))
                throw new Exception("EventDecl can only be merged with EqualByDefault option turned on.");

            ITree newTree = TreeWalker.CloneTree(walker.Tree, true);

            context.ExchangeKey(walker.Tree, newTree);
            context.ExchangeKey(otherWalker.Tree, newTree);

            return newTree;
        }
        
        /// <summary>
        /// Accessor bodies are not compared: the result is a clone of walker's add accessor, and no
        /// option is checked.
        /// </summary>
        public static ITree Merge(this EventAddTreeWalker walker, EventAddTreeWalker otherWalker, SyntaxTreeMergerContext context)
        {
            ITree newTree = TreeWalker.CloneTree(walker.Tree, true);

            context.ExchangeKey(walker.Tree, newTree);
            context.ExchangeKey(otherWalker.Tree, newTree);

            return newTree;
        }

        /// <summary>
        /// As with the add accessor, walker's remove accessor is cloned without any option check.
        /// </summary>
        public static ITree Merge(this EventRemoveTreeWalker walker, EventRemoveTreeWalker otherWalker, SyntaxTreeMergerContext context)
        {
            ITree newTree = TreeWalker.CloneTree(walker.Tree, true);

            context.ExchangeKey(walker.Tree, newTree);
            context.ExchangeKey(otherWalker.Tree, newTree);

            return newTree;
        }

        /// <summary>
        /// Merges fields: the shared parts plus the merged field declaration.
        /// </summary>
        public static ITree Merge(this FieldTreeWalker walker, FieldTreeWalker otherWalker, SyntaxTreeMergerContext context)
        {
            TreeWalkerCompareValue compareValue = walker.CompareTo(otherWalker, context.SyntaxTreeToDatabaseObject);

            if (compareValue == TreeWalkerCompareValue.Different)
                throw new ArgumentException("Tree walkers must be equal in any way.");

            ITree newTree;
            MergeStandardTrees(out newTree, walker, otherWalker, compareValue, context);

            newTree.AddChild(SyntaxTreeMerger.CreateMergedTree(
                walker.FieldDecl.Tree, otherWalker.FieldDecl.Tree, context, compareValue, true));

            context.ExchangeKey(walker.Tree, newTree);
            context.ExchangeKey(otherWalker.Tree, newTree);

            return newTree;
        }
        
        /// <summary>
        /// Keeps walker's field declaration whole; EqualByDefault is required.
        /// </summary>
        public static ITree Merge(this FieldDeclTreeWalker walker, FieldDeclTreeWalker otherWalker, SyntaxTreeMergerContext context)
        {
            if (!context.FurtherOptions.Includes(SyntaxTreeFurtherOptions.EqualByDefault))
                throw new Exception("FieldDecl can only be merged with EqualByDefault option turned on.");

            ITree newTree = TreeWalker.CloneTree(walker.Tree, true);

            context.ExchangeKey(walker.Tree, newTree);
            context.ExchangeKey(otherWalker.Tree, newTree);

            return newTree;
        }

        /// <summary>
        /// Merges indexers: the shared parts, the declaration, and then a getter and a setter only
        /// when at least one side has them.
        /// </summary>
        public static ITree Merge(this IndexerTreeWalker walker, IndexerTreeWalker otherWalker, SyntaxTreeMergerContext context)
        {
            TreeWalkerCompareValue compareValue = walker.CompareTo(otherWalker, context.SyntaxTreeToDatabaseObject);

            if (compareValue == TreeWalkerCompareValue.Different)
                throw new ArgumentException("Tree walkers must be equal in any way.");

            ITree newTree;
            MergeStandardTrees(out newTree, walker, otherWalker, compareValue, context);
            
            newTree.AddChild(SyntaxTreeMerger.CreateMergedTree(
                walker.IndexerDecl.Tree, otherWalker.IndexerDecl.Tree, context, compareValue, true));

            // A getter child is added only if either side has a getter. The side without one
            // passes null, so a getter present on one side only still reaches the result.
            if (walker.HasGetter || otherWalker.HasGetter)
            {
                newTree.AddChild(SyntaxTreeMerger.CreateMergedTree(
                    walker.HasGetter ? walker.IndexerGet.Tree : null,
                    otherWalker.HasGetter ? otherWalker.IndexerGet.Tree : null,
                    context, compareValue, true));
            }
            
            // The setter follows the same rule as the getter and always comes after it in the
            // child order.
            if (walker.HasSetter || otherWalker.HasSetter)
            {
                newTree.AddChild(SyntaxTreeMerger.CreateMergedTree(
                    walker.HasSetter ? walker.IndexerSet.Tree : null,
                    otherWalker.HasSetter ? otherWalker.IndexerSet.Tree : null,
                    context, compareValue, true));
            }

            context.ExchangeKey(walker.Tree, newTree);
            context.ExchangeKey(otherWalker.Tree, newTree);

            return newTree;
        }
        
        /// <summary>
        /// Keeps walker's indexer declaration; EqualByDefault is required.
        /// </summary>
        public static ITree Merge(this IndexerDeclTreeWalker walker, IndexerDeclTreeWalker otherWalker, SyntaxTreeMergerContext context)
        {
            if (!context.FurtherOptions.Includes(SyntaxTreeFurtherOptions.EqualByDefault))
                throw new Exception("IndexerDecl can only be merged with EqualByDefault option turned on.");

            ITree newTree = TreeWalker.CloneTree(walker.Tree, true);

            context.ExchangeKey(walker.Tree, newTree);
            context.ExchangeKey(otherWalker.Tree, newTree);

            return newTree;
        }

        /// <summary>
        /// Clones walker's indexer getter; the second getter is not compared or copied.
        /// </summary>
        public static ITree Merge(this IndexerGetTreeWalker walker, IndexerGetTreeWalker otherWalker, SyntaxTreeMergerContext context)
        {
            ITree newTree = TreeWalker.CloneTree(walker.Tree, true);

            context.ExchangeKey(walker.Tree, newTree);
            context.ExchangeKey(otherWalker.Tree, newTree);

            return newTree;
        }

        /// <summary>
        /// Clones walker's indexer setter; the second setter only takes part in ExchangeKey.
        /// </summary>
        public static ITree Merge(this IndexerSetTreeWalker walker, IndexerSetTreeWalker otherWalker, SyntaxTreeMergerContext context)
        {
            ITree newTree = TreeWalker.CloneTree(walker.Tree, true);

            context.ExchangeKey(walker.Tree, newTree);
            context.ExchangeKey(otherWalker.Tree, newTree);

            return newTree;
        }

        /// <summary>
        /// Merges interfaces: the shared parts, the declaration, and an interleaved member list in
        /// which all unmatched members are kept.
        /// </summary>
        public static ITree Merge(this InterfaceTreeWalker walker, InterfaceTreeWalker otherWalker, SyntaxTreeMergerContext context)
        {
            TreeWalkerCompareValue compareValue = walker.CompareTo(otherWalker, context.SyntaxTreeToDatabaseObject);

            if (compareValue == TreeWalkerCompareValue.Different)
                throw new ArgumentException("Tree walkers must be equal in any way.");

            ITree newTree;
            MergeStandardTrees(out newTree, walker, otherWalker, compareValue, context);
            
            newTree.AddChild(SyntaxTreeMerger.CreateMergedTree(
                walker.InterfaceDecl.Tree, otherWalker.InterfaceDecl.Tree, context, compareValue, true));

            // The interface members container is created with false and receives its children from
            // the loop below.
            ITree interfaceMembersTree = SyntaxTreeMerger.CreateMergedTree(
                TreeWalker.GetSubTree(walker.Tree, walker.Language, "TN_INTERFACE_MEMBERS"),
                TreeWalker.GetSubTree(otherWalker.Tree, otherWalker.Language, "TN_INTERFACE_MEMBERS"),
                context, compareValue, false);
            newTree.AddChild(interfaceMembersTree);
            
            // otherMembers is walker's member list and thisMembers is otherWalker's, read with
            // separate forward cursors.
            IList<MemberTreeWalker> otherMembers = walker.InterfaceMembers;
            IList<MemberTreeWalker> thisMembers = otherWalker.InterfaceMembers;

            int thisMembersCur = 0;
            int otherMembersCur = 0;
            int otherFoundNdx = -1;

            while (thisMembersCur < otherMembers.Count || otherMembersCur < thisMembers.Count)
            {
                bool useThis = true;

                if (thisMembersCur >= otherMembers.Count)
                    useThis = false;
                else if (otherMembersCur < thisMembers.Count && otherFoundNdx >= otherMembersCur)
                    useThis = false;

                if (useThis)
                {
                    MemberTreeWalker thisMember = otherMembers[thisMembersCur];

                    MemberTreeWalker otherMember = thisMembers.FirstOrDefault(m =>
                        m.CompareTo(thisMember, context.SyntaxTreeToDatabaseObject)
                        != TreeWalkerCompareValue.Different);

                    if (otherMember != null)
                    {
                        otherFoundNdx = thisMembers.IndexOf(otherMember);

                        if (otherFoundNdx >= otherMembersCur)
                            continue;

                        // Matched members go to the Merge overload that fits the first-side
                        // member's runtime type, such as the interface method, property, event or
                        // indexer overloads.
                        interfaceMembersTree.AddChild(
                            (ITree)LC.InvokeExtensionMethod(
                                "Merge", thisMember.GetType(), thisMember, otherMember, context));
                    }
                    else
                    {
                        // Here, unlike class members, an unmatched first-side member is kept
                        // without checking DropOptions.
                        interfaceMembersTree.AddChild(TreeWalker.CloneTree(thisMember.Tree, true));
                    }

                    ++thisMembersCur;
                }
                else
                {
                    MemberTreeWalker otherMember = thisMembers[otherMembersCur];

                    MemberTreeWalker thisMember = otherMembers.FirstOrDefault(m =>
                        m.CompareTo(otherMember, context.SyntaxTreeToDatabaseObject)
                        != TreeWalkerCompareValue.Different);

                    if (thisMember == null)
                    {
                        // An unmatched second-side member is likewise always kept.
                        interfaceMembersTree.AddChild(TreeWalker.CloneTree(otherMember.Tree, true));
                    }

                    ++otherMembersCur;
                }
            }

            context.ExchangeKey(walker.Tree, newTree);
            context.ExchangeKey(otherWalker.Tree, newTree);

            return newTree;
        }
        
        public static ITree Merge(this InterfaceDeclTreeWalker walker, InterfaceDeclTreeWalker otherWalker, SyntaxTreeMergerContext context)
        {
            if (!context.FurtherOptions.Includes(SyntaxTreeFurtherOptions.EqualByDefault))
                throw new Exception("InterfaceDecl can only be merged with EqualByDefault option turned on.");

            ITree newTree = TreeWalker.CloneTree(walker.Tree, true);

            context.ExchangeKey(walker.Tree, newTree);
            context.ExchangeKey(otherWalker.Tree, newTree);

            return newTree;
        }
        
        /// <summary>
        /// Merges interface events: the shared parts plus the declaration; no accessor children are
        /// added.
        /// </summary>
        public static ITree Merge(this InterfaceEventTreeWalker walker, InterfaceEventTreeWalker otherWalker, SyntaxTreeMergerContext context)
        {
            TreeWalkerCompareValue compareValue = walker.CompareTo(otherWalker, context.SyntaxTreeToDatabaseObject);

            if (compareValue == TreeWalkerCompareValue.Different)
                throw new ArgumentException("Tree walkers must be equal in any way.");

            ITree newTree;
            MergeStandardTrees(out newTree, walker, otherWalker, compareValue, context);

            newTree.AddChild(SyntaxTreeMerger.CreateMergedTree(
                walker.InterfaceEventDecl.Tree, otherWalker.InterfaceEventDecl.Tree, context, compareValue, true));

            context.ExchangeKey(walker.Tree, newTree);
            context.ExchangeKey(otherWalker.Tree, newTree);

            return newTree;
        }
        
        /// <summary>
        /// Keeps walker's interface event declaration; EqualByDefault is required.
        /// </summary>
        public static ITree Merge(this InterfaceEventDeclTreeWalker walker, InterfaceEventDeclTreeWalker otherWalker, SyntaxTreeMergerContext context)
        {
            if (!context.FurtherOptions.Includes(SyntaxTreeFurtherOptions.EqualByDefault))
                throw new Exception("InterfaceEventDecl can only be merged with EqualByDefault option turned on.");

            ITree newTree = TreeWalker.CloneTree(walker.Tree, true);

            context.ExchangeKey(walker.Tree, newTree);
            context.ExchangeKey(otherWalker.Tree, newTree);

            return newTree;
        }

        /// <summary>
        /// Merges interface indexers. The getter and setter children are added only when either
        /// side has them, with null standing in for the side that lacks one.
        /// </summary>
        public static ITree Merge(this InterfaceIndexerTreeWalker walker, InterfaceIndexerTreeWalker otherWalker, SyntaxTreeMergerContext context)
        {
            TreeWalkerCompareValue compareValue = walker.CompareTo(otherWalker, context.SyntaxTreeToDatabaseObject);

            if (compareValue == TreeWalkerCompareValue.Different)
                throw new ArgumentException("Tree walkers must be equal in any way.");

            ITree newTree;
            MergeStandardTrees(out newTree, walker, otherWalker, compareValue, context);

            newTree.AddChild(SyntaxTreeMerger.CreateMergedTree(
                walker.InterfaceIndexerDecl.Tree, otherWalker.InterfaceIndexerDecl.Tree, context, compareValue, true));

            if (walker.HasGetter || otherWalker.HasGetter)
            {
                newTree.AddChild(SyntaxTreeMerger.CreateMergedTree(
                    walker.HasGetter ? walker.InterfaceGet.Tree : null,
                    otherWalker.HasGetter ? otherWalker.InterfaceGet.Tree : null,
                    context, compareValue, true));
            }
            
            if (walker.HasSetter || otherWalker.HasSetter)
            {
                newTree.AddChild(SyntaxTreeMerger.CreateMergedTree(
                    walker.HasSetter ? walker.InterfaceSet.Tree : null,
                    otherWalker.HasSetter ? otherWalker.InterfaceSet.Tree : null,
                    context, compareValue, true));
            }

            context.ExchangeKey(walker.Tree, newTree);
            context.ExchangeKey(otherWalker.Tree, newTree);

            return newTree;
        }

        /// <summary>
        /// Keeps walker's interface indexer declaration; EqualByDefault is required.
        /// </summary>
        public static ITree Merge(this InterfaceIndexerDeclTreeWalker walker, InterfaceIndexerDeclTreeWalker otherWalker, SyntaxTreeMergerContext context)
        {
            if (!context.FurtherOptions.Includes(SyntaxTreeFurtherOptions.EqualByDefault))
                throw new Exception("InterfaceIndexerDecl can only be merged with EqualByDefault option turned on.");

            ITree newTree = TreeWalker.CloneTree(walker.Tree, true);

            context.ExchangeKey(walker.Tree, newTree);
            context.ExchangeKey(otherWalker.Tree, newTree);

            return newTree;
        }

        /// <summary>
        /// Merges interface methods, which have no bodies: the shared parts plus the declaration.
        /// </summary>
        public static ITree Merge(this InterfaceMethodTreeWalker walker, InterfaceMethodTreeWalker otherWalker, SyntaxTreeMergerContext context)
        {
            TreeWalkerCompareValue compareValue = walker.CompareTo(otherWalker, context.SyntaxTreeToDatabaseObject);

            if (compareValue == TreeWalkerCompareValue.Different)
                throw new ArgumentException("Tree walkers must be equal in any way.");

            ITree newTree;
            MergeStandardTrees(out newTree, walker, otherWalker, compareValue, context);

            newTree.AddChild(SyntaxTreeMerger.CreateMergedTree(
                walker.InterfaceMethodDecl.Tree, otherWalker.InterfaceMethodDecl.Tree, context, compareValue, true));

            context.ExchangeKey(walker.Tree, newTree);
            context.ExchangeKey(otherWalker.Tree, newTree);

            return newTree;
        }
        
        /// <summary>
        /// Keeps walker's interface method declaration; EqualByDefault is required.
        /// </summary>
        public static ITree Merge(this InterfaceMethodDeclTreeWalker walker, InterfaceMethodDeclTreeWalker otherWalker, SyntaxTreeMergerContext context)
        {
            if (!context.FurtherOptions.Includes(SyntaxTreeFurtherOptions.EqualByDefault))
                throw new Exception("InterfaceMethodDecl can only be merged with EqualByDefault option turned on.");

            ITree newTree = TreeWalker.CloneTree(walker.Tree, true);
            
            context.ExchangeKey(walker.Tree, newTree);
            context.ExchangeKey(otherWalker.Tree, newTree);

            return newTree;
        }

        /// <summary>
        /// Merges interface properties, with the same optional getter and setter handling as
        /// interface indexers.
        /// </summary>
        public static ITree Merge(this InterfacePropertyTreeWalker walker, InterfacePropertyTreeWalker otherWalker, SyntaxTreeMergerContext context)
        {
            TreeWalkerCompareValue compareValue = walker.CompareTo(otherWalker, context.SyntaxTreeToDatabaseObject);

            if (compareValue == TreeWalkerCompareValue.Different)
                throw new ArgumentException("Tree walkers must be equal in any way.");

            ITree newTree;
            MergeStandardTrees(out newTree, walker, otherWalker, compareValue, context);
            
            newTree.AddChild(SyntaxTreeMerger.CreateMergedTree(
                walker.InterfacePropertyDecl.Tree, otherWalker.InterfacePropertyDecl.Tree, context, compareValue, true));

            if (walker.HasGetter || otherWalker.HasGetter)
            {
                newTree.AddChild(SyntaxTreeMerger.CreateMergedTree(
                    walker.HasGetter ? walker.InterfaceGet.Tree : null,
                    otherWalker.HasGetter ? otherWalker.InterfaceGet.Tree : null,
                    context, compareValue, true));
            }
            
            if (walker.HasSetter || otherWalker.HasSetter)
            {
                newTree.AddChild(SyntaxTreeMerger.CreateMergedTree(
                    walker.HasSetter ? walker.InterfaceSet.Tree : null,
                    otherWalker.HasSetter ? otherWalker.InterfaceSet.Tree : null,
                    context, compareValue, true));
            }

            context.ExchangeKey(walker.Tree, newTree);
            context.ExchangeKey(otherWalker.Tree, newTree);

            return newTree;
        }

        /// <summary>
        /// Keeps walker's interface property declaration; EqualByDefault is required.
        /// </summary>
        public static ITree Merge(this InterfacePropertyDeclTreeWalker walker, InterfacePropertyDeclTreeWalker otherWalker, SyntaxTreeMergerContext context)
        {
            if (!context.FurtherOptions.Includes(SyntaxTreeFurtherOptions.EqualByDefault))
                throw new Exception("InterfacePropertyDecl can only be merged with EqualByDefault option turned on.");

            ITree newTree = TreeWalker.CloneTree(walker.Tree, true);
            
            context.ExchangeKey(walker.Tree, newTree);
            context.ExchangeKey(otherWalker.Tree, newTree);

            return newTree;
        }
        
        /// <summary>
        /// Merges methods: the shared parts, the declaration, then the bodies. A missing body on
        /// one side is resolved by NonMddWinner instead of by merging.
        /// </summary>
        public static ITree Merge(this MethodTreeWalker walker, MethodTreeWalker otherWalker, SyntaxTreeMergerContext context)
        {
            TreeWalkerCompareValue compareValue = walker.CompareTo(otherWalker, context.SyntaxTreeToDatabaseObject);

            if (compareValue == TreeWalkerCompareValue.Different)
                throw new ArgumentException("Tree walkers must be equal in any way.");

            ITree newTree;
            MergeStandardTrees(out newTree, walker, otherWalker, compareValue, context);

            newTree.AddChild(SyntaxTreeMerger.CreateMergedTree(
                walker.MethodDecl.Tree, otherWalker.MethodDecl.Tree, context, compareValue, true));

            // The Codeblocks merge needs both lists, so it runs only when both exist.
            if (walker.Codeblocks == null || otherWalker.Codeblocks == null)
            {
                // If one side lacks a body, only the NonMddWinner side's body is appended, and
                // only if that side has one. For example, with FirstTree as winner and only
                // otherWalker having a body, no body child is added. These trees are appended
                // without cloning.
                if (context.NonMddWinner == SyntaxTreeNonMddWinner.FirstTree && walker.Codeblocks != null)
                    newTree.AddChild(walker.Codeblocks.Tree);
                else if (context.NonMddWinner == SyntaxTreeNonMddWinner.SecondTree && otherWalker.Codeblocks != null)
                    newTree.AddChild(otherWalker.Codeblocks.Tree);
            }
            else
            {
                // With both bodies present, they go through the Codeblocks overload.
                newTree.AddChild(walker.Codeblocks.Merge(otherWalker.Codeblocks, context));
            }

            context.ExchangeKey(walker.Tree, newTree);
            context.ExchangeKey(otherWalker.Tree, newTree);

            return newTree;
        }
        
        /// <summary>
        /// Keeps walker's method declaration; EqualByDefault is required.
        /// </summary>
        public static ITree Merge(this MethodDeclTreeWalker walker, MethodDeclTreeWalker otherWalker, SyntaxTreeMergerContext context)
        {
            if (!context.FurtherOptions.Includes(SyntaxTreeFurtherOptions.EqualByDefault))
                throw new Exception("MethodDecl can only be merged with EqualByDefault option turned on.");

            ITree newTree = TreeWalker.CloneTree(walker.Tree, true);
            
            context.ExchangeKey(walker.Tree, newTree);
            context.ExchangeKey(otherWalker.Tree, newTree);

            return newTree;
        }
        
        /// <summary>
        /// Merges namespaces. No comparison is made: the namespace is always treated as Equal, and
        /// its members are interleaved with every unmatched member kept.
        /// </summary>
        public static ITree Merge(this NamespaceTreeWalker walker, NamespaceTreeWalker otherWalker, SyntaxTreeMergerContext context)
        {
            TreeWalkerCompareValue compareValue = TreeWalkerCompareValue.Equal;

            if (compareValue == TreeWalkerCompareValue.Different)
                throw new ArgumentException("Tree walkers must be equal in any way.");

            ITree newTree;
            MergeStandardTrees(out newTree, walker, otherWalker, compareValue, context);

            // The namespace members container is created with false; the loop below appends the
            // merged and kept members.
            ITree namespacemembersTree = SyntaxTreeMerger.CreateMergedTree(
                TreeWalker.GetSubTree(walker.Tree, walker.Language, "TN_NAMESPACE_MEMBERS"),
                TreeWalker.GetSubTree(otherWalker.Tree, otherWalker.Language, "TN_NAMESPACE_MEMBERS"),
                context, compareValue, false);
            newTree.AddChild(namespacemembersTree);
            
            // otherMembers is walker's member list and thisMembers is otherWalker's, each consumed
            // in source order.
            IList<MemberTreeWalker> otherMembers = walker.NamespaceMembers;
            IList<MemberTreeWalker> thisMembers = otherWalker.NamespaceMembers;

            int thisMembersCur = 0;
            int otherMembersCur = 0;
            int otherFoundNdx = -1;

            while (thisMembersCur < otherMembers.Count || otherMembersCur < thisMembers.Count)
            {
                bool useThis = true;

                if (thisMembersCur >= otherMembers.Count)
                    useThis = false;
                else if (otherMembersCur < thisMembers.Count && otherFoundNdx >= otherMembersCur)
                    useThis = false;

                if (useThis)
                {
                    MemberTreeWalker thisMember = otherMembers[thisMembersCur];

                    MemberTreeWalker otherMember = thisMembers.FirstOrDefault(m =>
                        m.CompareTo(thisMember, context.SyntaxTreeToDatabaseObject)
                        != TreeWalkerCompareValue.Different);

                    if (otherMember != null)
                    {
                        otherFoundNdx = thisMembers.IndexOf(otherMember);

                        if (otherFoundNdx >= otherMembersCur)
                            continue;

                        // Matched namespace members, such as classes, structs, interfaces,
                        // enumerations or delegates, go to the Merge overload for their runtime
                        // type.
                        namespacemembersTree.AddChild(
                            (ITree)LC.InvokeExtensionMethod(
                                "Merge", thisMember.GetType(), thisMember, otherMember, context));
                    }
                    else
                    {
                        // Unmatched first-side members are always kept.
                        namespacemembersTree.AddChild(TreeWalker.CloneTree(thisMember.Tree, true));
                    }

                    ++thisMembersCur;
                }
                else
                {
                    MemberTreeWalker otherMember = thisMembers[otherMembersCur];

                    MemberTreeWalker thisMember = otherMembers.FirstOrDefault(m =>
                        m.CompareTo(otherMember, context.SyntaxTreeToDatabaseObject)
                        != TreeWalkerCompareValue.Different);

                    if (thisMember == null)
                    {
                        // Unmatched second-side members are always kept; those with a first-side
                        // match are merged by the other branch.
                        namespacemembersTree.AddChild(TreeWalker.CloneTree(otherMember.Tree, true));
                    }

                    ++otherMembersCur;
                }
            }

            context.ExchangeKey(walker.Tree, newTree);
            context.ExchangeKey(otherWalker.Tree, newTree);

            return newTree;
        }

        /// <summary>
        /// Merges operators: the shared parts, the declaration, then the Codeblocks merge of the
        /// bodies.
        /// </summary>
        public static ITree Merge(this OperatorTreeWalker walker, OperatorTreeWalker otherWalker, SyntaxTreeMergerContext context)
        {
            TreeWalkerCompareValue compareValue = walker.CompareTo(otherWalker, context.SyntaxTreeToDatabaseObject);

            if (compareValue == TreeWalkerCompareValue.Different)
                throw new ArgumentException("Tree walkers must be equal in any way.");

            ITree newTree;
            MergeStandardTrees(out newTree, walker, otherWalker, compareValue, context);
            
            newTree.AddChild(SyntaxTreeMerger.CreateMergedTree(
                walker.OperatorDecl.Tree, otherWalker.OperatorDecl.Tree, context, compareValue, true));
            
            newTree.AddChild(walker.Codeblocks.Merge(otherWalker.Codeblocks, context));

            context.ExchangeKey(walker.Tree, newTree);
            context.ExchangeKey(otherWalker.Tree, newTree);

            return newTree;
        }
        
        /// <summary>
        /// Keeps walker's operator declaration; EqualByDefault is required.
        /// </summary>
        public static ITree Merge(this OperatorDeclTreeWalker walker, OperatorDeclTreeWalker otherWalker, SyntaxTreeMergerContext context)
        {
            if (!context.FurtherOptions.Includes(SyntaxTreeFurtherOptions.EqualByDefault))
                throw new Exception("OperatorDecl can only be merged with EqualByDefault option turned on.");

            ITree newTree = TreeWalker.CloneTree(walker.Tree, true);
            
            context.ExchangeKey(walker.Tree, newTree);
            context.ExchangeKey(otherWalker.Tree, newTree);

            return newTree;
        }

        /// <summary>
        /// Merges properties: the shared parts, the declaration, the auto-implemented marker, then
        /// an optional getter and setter.
        /// </summary>
        public static ITree Merge(this PropertyTreeWalker walker, PropertyTreeWalker otherWalker, SyntaxTreeMergerContext context)
        {
            TreeWalkerCompareValue compareValue = walker.CompareTo(otherWalker, context.SyntaxTreeToDatabaseObject);

            if (compareValue == TreeWalkerCompareValue.Different)
                throw new ArgumentException("Tree walkers must be equal in any way.");

            ITree newTree;
            MergeStandardTrees(out newTree, walker, otherWalker, compareValue, context);

            newTree.AddChild(SyntaxTreeMerger.CreateMergedTree(
                walker.PropertyDecl.Tree, otherWalker.PropertyDecl.Tree, context, compareValue, true));

            // The auto-implemented marker is merged with false as the last argument, like the
            // containers, and is added whether or not a getter or setter follows.
            newTree.AddChild(SyntaxTreeMerger.CreateMergedTree(
                TreeWalker.GetSubTree(walker.Tree, walker.Language, "TN_IS_AUTO_IMPLEMENTED"),
                TreeWalker.GetSubTree(otherWalker.Tree, otherWalker.Language, "TN_IS_AUTO_IMPLEMENTED"),
                context, compareValue, false));

            // A getter child is added only if either side has one; the side without a getter
            // contributes null.
            if (walker.HasGetter || otherWalker.HasGetter)
            {
                newTree.AddChild(SyntaxTreeMerger.CreateMergedTree(
                    walker.HasGetter ? walker.PropertyGet.Tree : null,
                    otherWalker.HasGetter ? otherWalker.PropertyGet.Tree : null,
                    context, compareValue, true));
            }
            
            // The setter is handled like the getter and is appended after it.
            if (walker.HasSetter || otherWalker.HasSetter)
            {
                newTree.AddChild(SyntaxTreeMerger.CreateMergedTree(
                    walker.HasSetter ? walker.PropertySet.Tree : null,
                    otherWalker.HasSetter ? otherWalker.PropertySet.Tree : null,
                    context, compareValue, true));
            }

            context.ExchangeKey(walker.Tree, newTree);
            context.ExchangeKey(otherWalker.Tree, newTree);

            return newTree;
        }
        
        /// <summary>
        /// Keeps walker's property declaration; EqualByDefault is required.
        /// </summary>
        public static ITree Merge(this PropertyDeclTreeWalker walker, PropertyDeclTreeWalker otherWalker, SyntaxTreeMergerContext context)
        {
            if (!context.FurtherOptions.Includes(SyntaxTreeFurtherOptions.EqualByDefault))
                throw new Exception("PropertyDecl can only be merged with EqualByDefault option turned on.");

            ITree newTree = TreeWalker.CloneTree(walker.Tree, true);

            context.ExchangeKey(walker.Tree, newTree);
            context.ExchangeKey(otherWalker.Tree, newTree);

            return newTree;
        }

        /// <summary>
        /// Clones walker's property getter; the other getter's content is not used.
        /// </summary>
        public static ITree Merge(this PropertyGetTreeWalker walker, PropertyGetTreeWalker otherWalker, SyntaxTreeMergerContext context)
        {
            ITree newTree = TreeWalker.CloneTree(walker.Tree, true);

            context.ExchangeKey(walker.Tree, newTree);
            context.ExchangeKey(otherWalker.Tree, newTree);

            return newTree;
        }

        /// <summary>
        /// Clones walker's property setter; the other setter's content is not used.
        /// </summary>
        public static ITree Merge(this PropertySetTreeWalker walker, PropertySetTreeWalker otherWalker, SyntaxTreeMergerContext context)
        {
            ITree newTree = TreeWalker.CloneTree(walker.Tree, true);

            context.ExchangeKey(walker.Tree, newTree);
            context.ExchangeKey(otherWalker.Tree, newTree);

            return newTree;
        }

        /// <summary>
        /// Merges structs like interfaces: the shared parts, the declaration, and an interleaved
        /// member list that keeps every unmatched member.
        /// </summary>
        public static ITree Merge(this StructTreeWalker walker, StructTreeWalker otherWalker, SyntaxTreeMergerContext context)
        {
            TreeWalkerCompareValue compareValue = walker.CompareTo(otherWalker, context.SyntaxTreeToDatabaseObject);

            if (compareValue == TreeWalkerCompareValue.Different)
                throw new ArgumentException("Tree walkers must be equal in any way.");

            ITree newTree;
            MergeStandardTrees(out newTree, walker, otherWalker, compareValue, context);
            
            newTree.AddChild(SyntaxTreeMerger.CreateMergedTree(
                walker.StructDecl.Tree, otherWalker.StructDecl.Tree, context, compareValue, true));

            // The variable name classMembersTree is reused here, but the container is the
            // TN_STRUCT_MEMBERS subtree, filled by the loop below.
            ITree classMembersTree = SyntaxTreeMerger.CreateMergedTree(
                TreeWalker.GetSubTree(walker.Tree, walker.Language, "TN_STRUCT_MEMBERS"),
                TreeWalker.GetSubTree(otherWalker.Tree, otherWalker.Language, "TN_STRUCT_MEMBERS"),
                context, compareValue, false);
            newTree.AddChild(classMembersTree);
           
            // otherMembers is walker's struct member list and thisMembers is otherWalker's.
            IList<MemberTreeWalker> otherMembers = walker.StructMembers;
            IList<MemberTreeWalker> thisMembers = otherWalker.StructMembers;

            int thisMembersCur = 0;
            int otherMembersCur = 0;
            int otherFoundNdx = -1;

            while (thisMembersCur < otherMembers.Count || otherMembersCur < thisMembers.Count)
            {
                bool useThis = true;

                if (thisMembersCur >= otherMembers.Count)
                    useThis = false;
                else if (otherMembersCur < thisMembers.Count && otherFoundNdx >= otherMembersCur)
                    useThis = false;

                if (useThis)
                {
                    MemberTreeWalker thisMember = otherMembers[thisMembersCur];

                    MemberTreeWalker otherMember = thisMembers.FirstOrDefault(m =>
                        m.CompareTo(thisMember, context.SyntaxTreeToDatabaseObject)
                        != TreeWalkerCompareValue.Different);

                    if (otherMember != null)
                    {
                        otherFoundNdx = thisMembers.IndexOf(otherMember);

                        if (otherFoundNdx >= otherMembersCur)
                            continue;

                        // Matched struct members are dispatched by runtime type to their own Merge
                        // overload.
                        classMembersTree.AddChild(
                            (ITree)LC.InvokeExtensionMethod(
                                "Merge", thisMember.GetType(), thisMember, otherMember, context));
                    }
                    else
                    {
                        // An unmatched first-side struct member is always kept.
                        classMembersTree.AddChild(TreeWalker.CloneTree(thisMember.Tree, true));
                    }

                    ++thisMembersCur;
                }
                else
                {
                    MemberTreeWalker otherMember = thisMembers[otherMembersCur];

                    MemberTreeWalker thisMember = otherMembers.FirstOrDefault(m =>
                        m.CompareTo(otherMember, context.SyntaxTreeToDatabaseObject)
                        != TreeWalkerCompareValue.Different);

                    if (thisMember == null)
                    {
                        // An unmatched second-side struct member is always kept.
                        classMembersTree.AddChild(TreeWalker.CloneTree(otherMember.Tree, true));
                    }

                    ++otherMembersCur;
                }
            }

            context.ExchangeKey(walker.Tree, newTree);
            context.ExchangeKey(otherWalker.Tree, newTree);

            return newTree;
        }

        /// <summary>
        /// Keeps walker's struct declaration; EqualByDefault is required.
        /// </summary>
        public static ITree Merge(this StructDeclTreeWalker walker, StructDeclTreeWalker otherWalker, SyntaxTreeMergerContext context)
        {
            if (!context.FurtherOptions.Includes(SyntaxTreeFurtherOptions.EqualByDefault))
                throw new Exception("StructDecl can only be merged with EqualByDefault option turned on.");

            ITree newTree = TreeWalker.CloneTree(walker.Tree, true);

            context.ExchangeKey(walker.Tree, newTree);
            context.ExchangeKey(otherWalker.Tree, newTree);

            return newTree;
        }

        /// <summary>
        /// Merges UTF sections: the shared parts plus the merged TN_CODE subtree.
        /// </summary>
        public static ITree Merge(this UtfTreeWalker walker, UtfTreeWalker otherWalker, SyntaxTreeMergerContext context)
        {
            TreeWalkerCompareValue compareValue = walker.CompareTo(otherWalker, context.SyntaxTreeToDatabaseObject);

            if (compareValue == TreeWalkerCompareValue.Different)
                throw new ArgumentException("Tree walkers must be equal in any way.");

            ITree newTree;
            MergeStandardTrees(out newTree, walker, otherWalker, compareValue, context);
            
            // The code subtree is merged under the section's comparison result and is the only
            // kind-specific child.
            newTree.AddChild(SyntaxTreeMerger.CreateMergedTree(
                TreeWalker.GetSubTree(walker.Tree, walker.Language, "TN_CODE"),
                TreeWalker.GetSubTree(otherWalker.Tree, otherWalker.Language, "TN_CODE"),
                context, compareValue, true));

            context.ExchangeKey(walker.Tree, newTree);
            context.ExchangeKey(otherWalker.Tree, newTree);

            return newTree;
        }



        /// <summary>
        /// Builds the root shared by all composite merges and appends the optional standard parts
        /// in a fixed order: MDD, attributes, comments, doc comments, constraints, name. Each part
        /// is added only if walker implements the matching interface; otherWalker's interfaces are
        /// not checked.
        /// </summary>
        private static void MergeStandardTrees(out ITree newTree, TreeWalker walker, TreeWalker otherWalker, TreeWalkerCompareValue compareValue, SyntaxTreeMergerContext context)
        {
            // The root is created with false, so the callers and the steps below supply all of its
            // children. newTree is an out parameter so that the caller can keep adding children
            // after this returns.
            newTree = SyntaxTreeMerger.CreateMergedTree(
                walker.Tree, otherWalker.Tree, context, compareValue, false);

            // MDD data is handled separately because the options can pick one side's copy instead
            // of merging both.
            if (walker is ITreeWalkerIdProperty)
                MergeMdd(newTree, compareValue, walker, otherWalker, context);
                
            // Each optional part is located in both trees by token name and merged under the
            // caller's comparison result.
            if (walker is ITreeWalkerAttributesProperty)
            {
                newTree.AddChild(SyntaxTreeMerger.CreateMergedTree(
                    TreeWalker.GetSubTree(walker.Tree, walker.Language, "TN_ATTRIBUTES"),
                    TreeWalker.GetSubTree(otherWalker.Tree, otherWalker.Language, "TN_ATTRIBUTES"),
                    context, compareValue, true));
            }

            if (walker is ITreeWalkerCommentsProperty)
            {
                newTree.AddChild(SyntaxTreeMerger.CreateMergedTree(
                    TreeWalker.GetSubTree(walker.Tree, walker.Language, "TN_COMMENTS"),
                    TreeWalker.GetSubTree(otherWalker.Tree, otherWalker.Language, "TN_COMMENTS"),
                    context, compareValue, true));
            }

            if (walker is ITreeWalkerDocCommentsProperty)
            {
                newTree.AddChild(SyntaxTreeMerger.CreateMergedTree(
                    TreeWalker.GetSubTree(walker.Tree, walker.Language, "TN_DOC_COMMENTS"),
                    TreeWalker.GetSubTree(otherWalker.Tree, otherWalker.Language, "TN_DOC_COMMENTS"),
                    context, compareValue, true));
            }

            if (walker is ITreeWalkerConstraintsProperty)
            {
                newTree.AddChild(SyntaxTreeMerger.CreateMergedTree(
                    TreeWalker.GetSubTree(walker.Tree, walker.Language, "TN_CONSTRAINTS"),
                    TreeWalker.GetSubTree(otherWalker.Tree, otherWalker.Language, "TN_CONSTRAINTS"),
                    context, compareValue, true));
            }

            // The name is always the last standard part, so kind-specific children added by the
            // caller come after it.
            if (walker is ITreeWalkerNameProperty)
            {
                newTree.AddChild(SyntaxTreeMerger.CreateMergedTree(
                    TreeWalker.GetSubTree(walker.Tree, walker.Language, "TN_NAME"),
                    TreeWalker.GetSubTree(otherWalker.Tree, otherWalker.Language, "TN_NAME"),
                    context, compareValue, true));
            }
        }

        /// <summary>
        /// Adds the TN_MDD child: a whole copy of one side when CopyMddInfoToNewTree is set,
        /// otherwise a merge of both sides' MDD subtrees.
        /// </summary>
        private static void MergeMdd(ITree newTree, TreeWalkerCompareValue compareValue, TreeWalker leadingWalker, TreeWalker otherWalker, SyntaxTreeMergerContext context)
        {
            // With the copy option, MddWinner is read relative to SortOrder. leadingWalker counts
            // as the first tree under FirstTreeOrder and as the second under SecondTreeOrder.
            if (context.FurtherOptions.Includes(SyntaxTreeFurtherOptions.CopyMddInfoToNewTree))
            {
                // For example, MddWinner SecondTree with SortOrder SecondTreeOrder means the
                // leading side is the winner, so its MDD is copied.
                if (context.MddWinner == SyntaxTreeMddWinner.FirstTree && context.SortOrder == SyntaxTreeSortOrder.FirstTreeOrder ||
                    context.MddWinner == SyntaxTreeMddWinner.SecondTree && context.SortOrder == SyntaxTreeSortOrder.SecondTreeOrder)
                {
                    newTree.AddChild(TreeWalker.CloneTree(TreeWalker.GetSubTree(leadingWalker.Tree, leadingWalker.Language, "TN_MDD"), true));
                }
                else if (context.MddWinner == SyntaxTreeMddWinner.FirstTree && context.SortOrder == SyntaxTreeSortOrder.SecondTreeOrder ||
                    context.MddWinner == SyntaxTreeMddWinner.SecondTree && context.SortOrder == SyntaxTreeSortOrder.FirstTreeOrder)
                {
                    // If the winner and the order disagree, for example FirstTree with
                    // SecondTreeOrder, the other side is the winner and its MDD is cloned. Any
                    // other value combination throws.
                    newTree.AddChild(TreeWalker.CloneTree(TreeWalker.GetSubTree(otherWalker.Tree, otherWalker.Language, "TN_MDD"), true));
                }
                else throw new Exception("Invalid Mdd option combination.");
            }
            else
            {
                // Without the copy option, both MDD subtrees go to CreateMergedTree under the
                // caller's comparison result, like the other standard parts.
                newTree.AddChild(SyntaxTreeMerger.CreateMergedTree(
                    TreeWalker.GetSubTree(leadingWalker.Tree, leadingWalker.Language, "TN_MDD"),
                    TreeWalker.GetSubTree(otherWalker.Tree, otherWalker.Language, "TN_MDD"),
                    context, compareValue, true));
            }
        }
    }
}
