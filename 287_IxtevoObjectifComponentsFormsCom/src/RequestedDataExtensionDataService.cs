/*
 * Provides the view-data service for requested data-extension data, with object as both entity and
 * revision type. Both copy overrides have empty bodies, so no field of the result is written for
 * either path.
 */
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;



namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDataServices
{
    /// <summary>
    /// ViewDataService for the <see cref="RequestedDataExtensionData"/>.
    /// </summary>
    	
    public class RequestedDataExtensionDataService : EntityAndRevisionViewDataServiceBase<RequestedDataExtensionData, object, object>
    {
        /// <summary>
        /// The entity path passes no data to the result. Depth, filter, parent and entity type are
        /// all ignored, and so is a null source.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, RequestedDataExtensionData resultViewData, object parentEntity, object sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
        {
        }

        protected override void CopyFromEntityRevision(RiaSession session, RequestedDataExtensionData resultViewData, object parentEntity, object sourceEntity, int depth, IEnumerable<Filter> filter)
        {		
			
        }

    }
}
