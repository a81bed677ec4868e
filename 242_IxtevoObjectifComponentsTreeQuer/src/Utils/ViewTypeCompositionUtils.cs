/*
 * Finds the localization key of the navigation member a view type composition follows from its
 * parent view.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Utils;

public static class ViewTypeCompositionUtils
{
    /// <summary>
    /// Resolves the parent view's source entity type name through the tree-query service, then its
    /// known CLR type, then the member named by ChildRoleName, and converts that member to its key.
    /// </summary>
    public static string GetNavigationPathLocalizationKey(this ViewTypeComposition composition, RiaSession session)
    {
        return ViewTypeUtil.GetKnownEntityType(ViewTypeUtil.GetTreeQueryViewSourceEntityTypeFullName(composition.ParentViewType, session))
            .GetNavigationPropertyOrMethod(composition.ChildRoleName)
            .ToPropertyOrMethodLocalizationKey();
    }
}
