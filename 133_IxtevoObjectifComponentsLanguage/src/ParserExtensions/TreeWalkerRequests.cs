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
