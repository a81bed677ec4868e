/*
 * Builds FormJoinViewData for one join node of a form's property tree. The source may be a
 * QueryJoinViewData or any other object. A query join supplies the navigation path, the target
 * element names, a localization key and its own nested properties and joins. For any other source,
 * FormJoinPropertyCollector gathers the properties against the session's context element. In both
 * cases the gathered items become child view data through ViewDataServiceFactory, and nested joins
 * come back as FormJoinViewData, so the tree is built recursively.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDataServices
{
    using System.Collections.Generic;

    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
    using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
    using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas.Utils;
    using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
    using Ixtevo.RiaFramework.RiaServices;

    using FormsServices.FormProperties;

#pragma warning disable SA1649 // File name must match first type name
    public class FormJoinViewDataService : EntityAndRevisionViewDataServiceBase<FormJoinViewData, object, object>
#pragma warning restore SA1649 // File name must match first type name
    {
        protected override void CopyFromEntity(RiaSession session, FormJoinViewData resultViewData, object parentEntity, object sourceEntity, System.Type entityType, int depth, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
        {
            // Both lists start empty, so a null source still passes empty lists to the factory.
            int queryDepth = System.Math.Max(0, depth - 1);
            IEnumerable<object> formProperties = new List<object>();
            IEnumerable<object> formJoins = new List<object>();

            if (sourceEntity != null)
            {
                QueryJoinViewData queryJoin = sourceEntity as QueryJoinViewData;

                if (queryJoin != null)
                {
                    resultViewData.NavigationProperty = queryJoin.NavigationProperty;
                    resultViewData.IsReadOnly = false;
                    resultViewData.TargetElementName = queryJoin.TargetElementName;
                    resultViewData.TargetElementSemanticName = queryJoin.TargetElementSemanticName;
                    // A non-blank context stereotype name marks the join as wrapped, and the name
                    // is appended to the path: for example, navigation property Items with
                    // stereotype Tag gives Items/Tag.
                    resultViewData.HasWrappingStereoType = !string.IsNullOrWhiteSpace(queryJoin.ContextStereoTypeName);
                    if (!string.IsNullOrWhiteSpace(queryJoin.ContextStereoTypeName))
                    {
                        resultViewData.NavigationProperty += "/" + queryJoin.ContextStereoTypeName;
                    }

                    resultViewData.TargetElementFullName = queryJoin.TargetElementFullName;

                    // The key uses the query join's own NavigationProperty, not the result's, so
                    // the stereotype suffix is left out: declaring type A.B and property Items
                    // give A.B|Items.
                    resultViewData.LocalizationKey = queryJoin.DeclaringTypeFullName + "|" + queryJoin.NavigationProperty;

                    formProperties = QueryInstanceFilterPropertyService.GetAvailableFilterPropertiesForQueryInstance(queryJoin.QueryProperties);
                    formJoins = queryJoin.QueryJoins.Items;
                }
                else
                {
                    // Non-query sources are resolved against the session's current context
                    // element. The collector receives both the result view data and the raw
                    // source.
                    IElement context = session.GetContext();

                    formProperties = new FormJoinPropertyCollector(session, context).GetJoinProperties(resultViewData, sourceEntity);
                }
            }

            // Both child collections are built at the same depth that was passed in.
            resultViewData.FormProperties = ViewDataServiceFactory.QueryViewDataCollection<FormPropertyViewData>(session, formProperties, depth, filter);
            resultViewData.FormJoins = ViewDataServiceFactory.QueryViewDataCollection<FormJoinViewData>(session, formJoins, depth, filter);
        }

        /// <summary>
        /// Revisions yield no join data here, because both child collections are built from empty
        /// lists.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, FormJoinViewData resultViewData, object parentEntity, object sourceEntity, int depth, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
        {
            int queryDepth = System.Math.Max(0, depth - 1);
            IEnumerable<object> formProperties = new List<object>();
            IEnumerable<object> formJoins = new List<object>();

            resultViewData.FormProperties = ViewDataServiceFactory.QueryViewDataCollection<FormPropertyViewData>(session, formProperties, depth, filter);
            resultViewData.FormJoins = ViewDataServiceFactory.QueryViewDataCollection<FormJoinViewData>(session, formJoins, depth, filter);
        }
    }
}
