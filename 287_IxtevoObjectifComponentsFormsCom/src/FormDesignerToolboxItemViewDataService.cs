using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDataServices
{
    /// <summary>
    /// ViewData service for <see cref="FormDesignerToolboxItemViewData"/>
    /// </summary>
    public class FormDesignerToolboxItemViewDataService : EntityAndRevisionViewDataServiceBase<FormDesignerToolboxItemViewData, object, object>
    {
        /// <summary>
        /// Copied from entity
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, FormDesignerToolboxItemViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
        }

        /// <summary>
        /// Copied from entity revision
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, FormDesignerToolboxItemViewData resultViewData, object parentEntity, object sourceEntity, int depth, IEnumerable<Filter> filter)
        {
        }
    }
}
