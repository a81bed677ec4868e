/*
 * Declares the view data service for the dialog that asks about overwriting during file
 * generation, bound to plain object as its entity type. Its copy override does nothing, so the
 * dialog data keeps whatever state it was created with.
 */
using System;
using System.Collections.Generic;

using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;

using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;

using DiagramViewDatas = Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewDataServices
{
    public class FileGenerationAskOverwriteDialogDataService :
        EntityViewDataServiceBase<FileGenerationAskOverwriteDialogData, object>
    {
        /// <summary>
        /// The source entity, parent, depth and filter are not read here. No field of the result is
        /// set from an entity, and a null source makes no difference.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, FileGenerationAskOverwriteDialogData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {

        }

    }
}
