/*
 * Converts between PackageMerge and the package merge dialog data, whose name and element details
 * live on the merge's wrapped Instance. Reading fills name, note, nested element view data and the
 * current database user's tab position settings. Writing saves those settings, copies name and
 * note onto the merge and its instance, updates the nested element and saves the merge.
 * CreateEntity builds a merge under an IElement parent, unwrapping IDomainEntityWrapper parents
 * first.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewDataServices
{
    public class PackageMergeDialogDataService : EntityViewDataServiceBase<PackageMergeDialogData, PackageMerge>
    {
        protected override void CopyFromEntity(RiaSession session, PackageMergeDialogData resultViewData, object parentEntity, PackageMerge sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
        {
            var childDepth = System.Math.Max(0, depth - 1);
            // Tab settings are looked up per database user and per runtime view data type before
            // the null check, so new and existing dialogs both get them.
            var databaseUser = session.GetDatabaseUser();
            resultViewData.TabPositionSettings = SettingsServices.GetTabPositionSettings(session, databaseUser, resultViewData.GetType());

            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    base.GetGrandChildCounts(session, entityId);
                }
                // Name comes from the wrapped Instance, not from the merge; Note belongs to the
                // merge itself.
                resultViewData.Name = sourceEntity.Instance.Name;
                resultViewData.Note = sourceEntity.Note;
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity.Instance, entityType, depth, filter);

                // OwnerEntityId is taken from parentEntity, not from the merge, so it stays unset
                // when the caller passes no parent.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                // For a new merge the element part is initialised from the parent instead of
                // queried.
                resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementViewData>(session, parentEntity, entityType, depth, filter);
            }
        }

        protected override void CopyToEntity(RiaSession session, PackageMerge targetEntity, PackageMergeDialogData sourceViewData)
        {
            // Settings are stored under the view data's runtime type, the same key CopyFromEntity
            // reads them with.
            SettingsServices.UpdateViewSettings(session, sourceViewData.TabPositionSettings, sourceViewData.GetType());
            targetEntity.Instance.Name = sourceViewData.Name;
            targetEntity.Note = sourceViewData.Note;
            // The nested element is only updated when the dialog sent one; otherwise the instance
            // keeps its other values.
            if (sourceViewData.Element != null)
            {
                ViewDataServiceFactory.UpdateViewData(session, targetEntity.Instance, sourceViewData.Element);
            }
            session.SaveOrUpdate(targetEntity);
        }

        protected override PackageMerge CreateEntity(RiaSession session, object parentEntity)
        {
            PackageMerge result = null;
            if (parentEntity is IElement)
            {
                IElement parentIElement = (IElement)parentEntity;
                // The merge is built with the session, and the parent link is set on its Instance.
                result = new PackageMerge(session);
                result.Instance.Parent = parentIElement;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper's inner instance goes back through CreateEntity; the result is null if
                // no IElement is found.
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return result;
        }
    }
}
