/*
 * Flag values for index population kinds, each a separate bit from 2 to 16.
 */
using System;

namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.Enums
{
    [Flags]
    public enum FulltextIndexPopulationKind
    {
        Auto = 2,
        Manual = 4,
        Off = 8,
        OffNoPopulation = 16
    }
}
