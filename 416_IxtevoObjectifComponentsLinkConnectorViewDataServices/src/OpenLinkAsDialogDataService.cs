namespace Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorViewDataServices
{
    using System;
    using System.Collections.Generic;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorViewDatas;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;

    /// <summary>
    /// The "open link as" dialog of the element a link refers to (the element itself, or the
    /// element inside the wrapper its id names): its name and whether it is a diagram, which the
    /// link reader opens directly. Going to the definition instead is the user's choice in the
    /// dialog, so it starts unset.
    /// </summary>
    public class OpenLinkAsDialogDataService : EntityViewDataServiceBase<OpenLinkAsDialogData, IElement>
    {
        protected override void CopyFromEntity(RiaSession session, OpenLinkAsDialogData resultViewData, object parentEntity, IElement sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;
                // Every diagram kind (block, class, goal, activity, requirements, package, use
                // case, system context diagram) is a wrapper of an IAbstractDiagram.
                resultViewData.IsDiagramLink = sourceEntity is IAbstractDiagram;
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
        }
    }
}
