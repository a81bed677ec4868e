/*
 * Builds the extension run dialog's view data, and writes it back. CopyFromEntity copies the
 * description and owner id and maps the filtered parameters through the view-data factory.
 * AfterCopyFromEntity then trims that list once all entities are copied. CopyToEntity saves the
 * description and passes the parameter list to the factory. CreateEntity attaches a new extension
 * to its parent.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class ExtensionExecutionDialogDataService : EntityViewDataServiceBase<ExtensionExecutionDialogData, Extension>
    {
        protected override void CopyFromEntity(RiaSession session, ExtensionExecutionDialogData resultViewData, object parentEntity, Extension sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Clamped at zero, so a depth of 0 gives 0 rather than -1.
            var actualDepth = Math.Max(0, depth - 1);
            object debuggingView = null;
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts are only gathered at depth 1. At any other depth the parameter
                // collection receives null for them.
                if (depth == 1)
                {
                    var extensionId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, extensionId);
                }

                resultViewData.Description = sourceEntity.Description;

                // Parameters pass through GetItems with the filter under the name
                // "ExtensionParameters". The collection is built at the caller's depth, not the
                // reduced one.
                IEnumerable<ExtensionParameter> extParameters = GetItems(session, sourceEntity.ExtensionParameters,"ExtensionParameters",filter);
                resultViewData.ExtensionParameters = ViewDataServiceFactory.QueryViewDataCollection<ExtensionExecutionParameterViewData>(session, extParameters, depth, filter, grandChildCounts);

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }

            if (debuggingView != null)
            {
                resultViewData.DebuggingView = ViewDataServiceFactory.QueryViewData<ExtensionExecutionDebuggingViewData>(session, debuggingView, actualDepth, filter);
            }

        }

        #region Overrides after all entities are copied

        protected override void AfterCopyFromEntity(RiaSession session, ExtensionExecutionDialogData resultViewData, object parentEntity, Extension sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Only dynamic, non-built-in parameters remain. For example, a dynamic built-in
            // parameter is removed, and so is any parameter with IsDynamic false.
            resultViewData.ExtensionParameters.Items.RemoveAll(extParam => extParam.IsBuiltIn || !extParam.IsDynamic); // Remove built-in parameters and static parameters
            // Secret values are cleared on the view data only. HasValueAsSecret, set when each
            // parameter was copied, still shows whether a value exists.
            resultViewData.ExtensionParameters.Items.Where<ExtensionExecutionParameterViewData>(param => param.Type == ExtensionParameterType.Secret).ForEach(param => param.ValueAsString = null);
        }
        #endregion | Overrides after all entities are copied

        protected override void CopyToEntity(RiaSession session, Extension targetEntity, ExtensionExecutionDialogData sourceViewData)
        {
            targetEntity.Description = sourceViewData.Description;
            // The extension is saved before SaveOwnedEntityList receives both its current
            // parameters and the view data's parameter list.
            session.SaveOrUpdate(targetEntity);
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.ExtensionParameters, sourceViewData.ExtensionParameters);
        }

        protected override Extension CreateEntity(RiaSession session, object parentEntity)
        {
            // A package parent becomes the extension's Package. An element takes the extension
            // into its owned elements. A domain wrapper is unwrapped and tried again. Any other
            // parent returns null.
            Extension result = null;
            if (parentEntity is IPackage)
            {
                IPackage parentObject = parentEntity as IPackage;
                result = new Extension();
                result.Package = parentObject;
            }
            else if (parentEntity is IElement)
            {
                IElement parentObject = parentEntity as IElement;
                result = new Extension();
                parentObject.AddItemToOwnedElements(result);
            }

            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return result;
        }
    }
}
