/*
 * Builds a nested view-data tree describing a view type and the child view types it composes, for
 * a dialog that is reached through ExecuteCommand with the operation id "QueryViewTypeDialogData".
 * CreateViewTypeViewData and CreateViewTypeCompositionViewData call each other recursively. Each
 * level passes down its own copy of the list of ancestor view types. IsVisibleViewType prunes
 * children: a child is kept only if it is a "TreeGridRowView" or reaches one through its own
 * compositions, and never if it already appears among its ancestors. No state is kept between
 * calls.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Utils;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryRiaServices
{
    public class CustomizedViewTypeDialogService : IModelService
    {
        /// <summary>
        /// Any context entity that is not a ViewType is rejected. Recursion starts with an empty
        /// ancestor list, so the root view type itself is never filtered by visibility.
        /// </summary>
        public ViewData QueryViewTypeDialogData(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewType viewType = contextEntity as ViewType;
            if (viewType == null)
            {
                throw new ArgumentException("contextEntity");
            }
            return CreateViewTypeViewData(session, viewType, new List<ViewType>());
        }

        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData result = null;
            // Only this one operation id is handled; any other value, including null, throws.
            if (operationId == "QueryViewTypeDialogData")
            {
                result = QueryViewTypeDialogData(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                throw new Exception(String.Format("Unknown operation id: {0}", operationId));
            }

            return result;
        }

        #region View tree model creation

        /// <summary>
        /// Copies scalar fields from the view type, then adds one composition entry for each child
        /// that passes the visibility check. For example, if A composes B and B composes A,
        /// building A checks B against [A]. Building B then checks A against [A, B], so that A
        /// entry is pruned and the recursion ends.
        /// </summary>
        private ViewTypeViewData CreateViewTypeViewData(RiaSession session, ViewType viewType, List<ViewType> parentViewTypes)
        {
            ViewTypeViewData result = new ViewTypeViewData();

            result.EntityId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, viewType);
            result.ContextElementFullTypeName = ViewTypeUtil.GetTreeQueryViewSourceEntityTypeFullName(viewType, session);
            // If the stereotype lookup fails, ContextElementStereoTypeName is left unset while the
            // rest of the view data is still built.
            try
            {
                IStereoType stereoType = ViewTypeUtil.GetEntityStereoType(session, result.ContextElementFullTypeName);
                if (stereoType != null)
                {
                    result.ContextElementStereoTypeName = stereoType.Name;
                }
            }
            catch 
            {
                //ignore, if ContextElement can't be resolved
            }

            result.Name = viewType.Name;
            result.Type = viewType.Type;
            result.ViewUuid = viewType.ViewUuid;
            result.FullyQualifiedName = viewType.FullyQualifiedName;
            // Without a component, OwnerEntityId keeps its default value.
            if (viewType.Component != null)
            {
                result.OwnerEntityId = EntityService.GetEntityId(session, viewType.Component);
            }

            List<ViewTypeCompositionViewData> compositionsData = new List<ViewTypeCompositionViewData>();
            foreach (ViewTypeComposition composition in viewType.ChildViewTypeCompositions)
            {
                // Make a copy of the current viewType list, to not affect a specific parent list (since it's the same list that will be sent on to all child viewtypes)
                List<ViewType> editableViewTypeList = new List<ViewType>(parentViewTypes);
                // Adding the current view type lets the cycle check in IsVisibleViewType treat it
                // as an ancestor of its children.
                editableViewTypeList.Add(viewType);
                if (IsVisibleViewType(composition.ChildViewType, editableViewTypeList))
                {
                    compositionsData.Add(CreateViewTypeCompositionViewData(session, composition, editableViewTypeList));
                }
            }

            // When no child is visible, this is an empty collection.
            result.ChildViewTypeCompositions = new ViewDataCollection<ViewTypeCompositionViewData>(compositionsData);

            return result;
        }

        /// <summary>
        /// Answers whether a view type leads to a "TreeGridRowView" without revisiting an ancestor,
        /// searching depth-first and stopping at the first match. For example, a non-row view
        /// composing another non-row view that composes a row view returns true two levels down. A
        /// chain that only loops back to an ancestor returns false.
        /// </summary>
        private bool IsVisibleViewType(ViewType viewType, List<ViewType> parentViewTypes)
        {
            // Infinite composition recursion check
            if (parentViewTypes.Contains(viewType))
            {
                return false;
            }

            // All TreeGridRowViews are considered as valid, since they are the actual business components that can be composed inside
            if (viewType.Type == "TreeGridRowView")
            {
                return true;
            }

            // All "non-TreeGridRowViews" are considered as valid only if they themselves are composing a "TreeGridRowView"
            foreach (ViewTypeComposition composition in viewType.ChildViewTypeCompositions)
            {
                // Make a copy of the current viewType list, to not affect a specific parent list (since it's the same list that will be sent on to all child viewtypes)
                List<ViewType> editableViewTypeList = new List<ViewType>(parentViewTypes);
                editableViewTypeList.Add(viewType);
                if (IsVisibleViewType(composition.ChildViewType, editableViewTypeList))
                {
                    return true;
                }
            }

            // if this viewtype is not a "TreeGridRowView" and all compositions are not "TreeGridRowView"s, we assume the viewtype isn't valid
            return false;
        }

        /// <summary>
        /// Copies the composition's own fields and asks the tree query service registered under the
        /// child's fully qualified name about manual composition. It then recurses into the child
        /// view type with the ancestor list it received.
        /// </summary>
        private ViewTypeCompositionViewData CreateViewTypeCompositionViewData(RiaSession session, ViewTypeComposition viewTypeComposition, List<ViewType> parentViewTypes)
        {
            ViewTypeCompositionViewData result = new ViewTypeCompositionViewData();
            result.EntityId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, viewTypeComposition);

            result.ChildRoleName = viewTypeComposition.ChildRoleName;
            result.LocalizationKey = ViewTypeCompositionUtils.GetNavigationPathLocalizationKey(viewTypeComposition, session);

            result.IsManualComposition = viewTypeComposition.IsManualComposition;
            result.CompositionUuid = viewTypeComposition.CompositionUuid;

            ITreeQueryService treeQueryService;
            // The returned success flag is not checked. When no service is found, or the service
            // is not a TreeGridServiceBase, both manual-composition flags keep their defaults.
            TreeQueryServiceFactory.TryGetTreeQueryService(session, viewTypeComposition.ChildViewType.FullyQualifiedName, out treeQueryService);
            TreeGridServiceBase treeGridService = treeQueryService as TreeGridServiceBase;

            if (treeGridService != null)
            {
                result.ManualViewTypeCompositionCanBeSource =
                    treeGridService.ManualViewTypeCompositionCanBeSource(viewTypeComposition);
                result.ManualViewTypeCompositionCanBeTarget =
                    treeGridService.ManualViewTypeCompositionCanBeTarget(viewTypeComposition);
            }

            if (viewTypeComposition.ChildViewType != null)
            {
                // The ancestor list received here already contains this composition's parent, so
                // the child's own children are checked against the full chain.
                result.ChildViewType = CreateViewTypeViewData(session, viewTypeComposition.ChildViewType, parentViewTypes);
            }

            if (viewTypeComposition.ParentViewType != null)
            {
                // OwnerEntityId refers to the parent view type that holds this composition.
                result.OwnerEntityId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, viewTypeComposition.ParentViewType);
            }

            return result;
        }

        #endregion
    }
}
