/*
 * Fills the output view data of a quality assessment with its CheckedElements, a collection of
 * QualityAssessmentItemViewData, which is the type QualityAssessmentItemViewDataService fills. The
 * collection is queried through ViewDataServiceFactory from a newly created element list. The
 * source and parent entities are not read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDataServices
{
    public class QualityAssessmentOutputViewDataService : EntityViewDataServiceBase<QualityAssessmentOutputViewData, object>
    {
        protected override void CopyFromEntity(RiaSession session, QualityAssessmentOutputViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int cDepth = System.Math.Max(0, depth - 1);
            System.Collections.Generic.IEnumerable<Ixtevo.Objectif.Components.EntityComponent.Entities.IElement> subject;
            subject = new System.Collections.Generic.List<Ixtevo.Objectif.Components.EntityComponent.Entities.IElement>();
            // The caller's depth and filter pass through unchanged, so the checked items are built
            // at the same depth as this output.
            resultViewData.CheckedElements = Ixtevo.RiaFramework.RiaServices.ViewDataServiceFactory.QueryViewDataCollection<Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDatas.QualityAssessmentItemViewData>(session, subject, depth, filter);
        }
    }
}
