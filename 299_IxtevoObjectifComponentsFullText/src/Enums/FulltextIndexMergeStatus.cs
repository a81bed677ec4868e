/*
 * Flags for what to do with one full-text index; Merge combines Create, Delete and Update (4 + 8 +
 * 16 = 28).
 */
using System;

namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.Enums
{
    [Flags]
    public enum FulltextIndexMergeStatus
    {
        UpToDate = 0,
        Init = 2,
        Create = 4,
        Delete = 8,
        Update = 16,
        Merge = (Create | Delete | Update)
    }
}
