using System;

namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageServer.ParserExtensions
{
    /// <summary>
    /// Options for construction of a TreeWalker result: 
    /// </summary>
    [Flags]
    public enum TreeWalkerConstructOptions
    {
        /// <summary>
        /// Default options: construct as normal
        /// </summary>
        None = 0, 

        /// <summary>
        /// Skip transient elements
        /// </summary>
        SkipTransientElements = 1,

        /// <summary>
        /// Construct for a later Synchronize: transient elements are skipped, as in the
        /// repository tree that Synchronize merges with.
        /// </summary>
        PrepareSynchronize = SkipTransientElements,

        /// <summary>
        /// Options the class dialogs' services (069) pass when they construct the tree of a
        /// signature.
        /// </summary>
        AsForDifferenceTreeBuilding = 1 << 1,
        WalkingCodeStatementList = 1 << 2,
        Semantic = 1 << 3,
        RespectSemanticHierarchy = 1 << 4,
        IgnoreLanguageGroup = 1 << 5,
    }

    /// <summary>
    /// Options for the reverse processing of a TreeWalker result: 
    /// </summary>
    [Flags]
    public enum TreeWalkerReverseOptions
    {
        /// <summary>
        /// Default option: do nothing 
        /// </summary>
        None = 0, 

        /// <summary>
        /// Set Semantic Names on the nodes during the reverseTree call.
        /// </summary>
        SetSemanticName = 1,
    }
}
