/*
 * Fills DocumentDiagramsViewData from a Document with its data format, content identifier and
 * owner id. Only this read mapping is defined in the class.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreExtensions;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDataServices
{
    public class DocumentDiagramsViewDataService : EntityViewDataServiceBase<DocumentDiagramsViewData, Document>
    {
        protected override void CopyFromEntity(RiaSession session, DocumentDiagramsViewData resultViewData, object parentEntity, Document sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                // Content receives the document's content identifier, not the content itself.
                resultViewData.DataFormat = sourceEntity.DataFormat;
                resultViewData.Content = sourceEntity.ContentIdentifier;

                if (sourceEntity.Owner != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
            }
            else
            {
                // Without a document, the parent's id is recorded as the owner, and format and
                // content stay unset.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
        }
    }
}
