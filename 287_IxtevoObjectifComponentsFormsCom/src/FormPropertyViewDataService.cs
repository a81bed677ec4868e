/*
 * Produces FormPropertyViewData for one form property. It hands the raw source object and the
 * session's current context element to FormPropertyInitializer, which fills the view data.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDataServices
{
    using System.Collections.Generic;

    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
    using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
    using Ixtevo.RiaFramework.RiaServices;

    using FormsServices.FormProperties;

#pragma warning disable SA1649 // File name must match first type name
    public class FormPropertyViewDataService : EntityAndRevisionViewDataServiceBase<FormPropertyViewData, object, object>
#pragma warning restore SA1649 // File name must match first type name
    {
        protected override void CopyFromEntity(RiaSession session, FormPropertyViewData resultViewData, object parentEntity, object sourceEntity, System.Type entityType, int depth, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
        {
            int queryDepth = System.Math.Max(0, depth - 1);

            IElement context = session.GetContext();

            // The result depends only on the session, the context element and the source. The
            // parent, the entity type, the depth and the filter have no effect on it.
            FormPropertyInitializer.InitFormProperty(session, context, sourceEntity, resultViewData);
        }

        /// <summary>
        /// Nothing is read from the revision, so the view data keeps whatever state it arrived
        /// with.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, FormPropertyViewData resultViewData, object parentEntity, object sourceEntity, int depth, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
        {
            int queryDepth = System.Math.Max(0, depth - 1);
        }
    }
}
