/*
 * Lists the query and predicate kinds that a filter editor can be set up for.
 */
using System;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.FilterEditor
{
    public enum FilterEditorType
    {
        Query,
        Predicate,
        DetailQuery,
        TreeQuery,
        HierarchicalQuery
    }
}
