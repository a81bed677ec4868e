#region Using

using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaAccessScopes;

#endregion

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDataServices
{
    /// <summary>
    /// Maps placeholders by reusing the FormControlViewData mapping, for both live entities and
    /// revisions.
    /// </summary>
    public class FormControlPlaceholderViewDataService : 
        EntityAndRevisionViewDataServiceBase<FormControlPlaceholderViewData, object, object>
    {
        /// <summary>
        /// Parent entity is ignored; the result depends only on the source entity and the filter.
        /// </summary>
        protected override void CopyFromEntity(
            RiaSession session,
            FormControlPlaceholderViewData resultViewData,
            object parentEntity,
            object sourceEntity,
            Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
            // The FormControlViewData discriminator property is set to 'FormPlaceHolder'.
            // However, since InitializeViewData is NOT getting called (no polymorphism),
            // this discriminator is in fact ignored.
            // Therefore: We call the BaseClass with typeof(FormControlViewData).
            // This way we will not include visibility/plugin stuff.

            ViewDataServiceFactory.QueryBaseViewData<FormControlViewData>(
                session, resultViewData, sourceEntity, entityType, depth, filter);
        }

        /// <summary>
        /// The revision path has to stay in step with CopyFromEntity so that both give the same
        /// fields.
        /// </summary>
        protected override void CopyFromEntityRevision(
            RiaSession session,
            FormControlPlaceholderViewData resultViewData,
            object parentEntity,
            object sourceEntity,
            int depth, IEnumerable<Filter> filter)
        {
            // The FormControlViewData discriminator property is set to 'FormPlaceHolder'.
            // However, since InitializeViewData is NOT getting called (no polymorphism),
            // this discriminator is in fact ignored.
            // Therefore: We call the BaseClass with typeof(FormControlViewData).
            // This way we will not include visibility/plugin stuff.

            ViewDataServiceFactory.QueryBaseViewData<FormControlViewData>(
                session, resultViewData, sourceEntity, depth, filter);
        }
    }
}
