/*
 * Maps a Project to the configurable commands pane view data, and maps it back when saving.
 * Reading builds two child collections: the project's ExtensionCommands, and entities attached
 * under the key "AdditionalChildren". Both are converted through ViewDataServiceFactory with one
 * shared grandchild-count hint. Saving persists the project and then reconciles its owned command
 * list against the view data. CreateEntity attaches a new Project to an Organization or an
 * IElement parent, unwrapping IDomainEntityWrapper parents first.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;


/*PROTECTED REGION ID(Components/CoreComponent/ViewDataServices/ConfigurableCommandsPaneDataService/Usings) ENABLED START*/
/*PROTECTED REGION END*/

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
	/// <summary>
	/// Represents the base class of each ConfigurableCommandsPaneDataService
	/// </summary>
	public class ConfigurableCommandsPaneDataService : EntityViewDataServiceBase<ConfigurableCommandsPaneData, Project>
	{
     

        /// <summary>
        /// With a source project, fills both collections and the owner id. Without one but with a
        /// parent, only OwnerEntityId is set, to the parent's id. With both null, the view data is
        /// left unchanged.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, ConfigurableCommandsPaneData resultViewData, object parentEntity, Project sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter)
        {
            Int32 newDepth = Math.Max(0, depth - 1);
            IEnumerable<KeyValuePair<object, Type>> loadedAdditionalChildrenList = new List<KeyValuePair<object, Type>>();
            if (sourceEntity != null)
            {
                // Loads the extending entities registered under "AdditionalChildren" for this view
                // data type, narrowed by the filter. Without a source project the list stays
                // empty.
                loadedAdditionalChildrenList = ViewDataServiceFactory.LoadExtendingEntities<ConfigurableCommandsPaneData>(session, "AdditionalChildren", sourceEntity, filter);
            }
            if (sourceEntity != null)
            {
                GrandChildCounts countHint = null;
                IEnumerable<ExtensionCommand> extensionCommands;
                // Grandchild counts are fetched only when depth is exactly 1. At every other depth
                // a null hint reaches both collection queries.
                if (depth == 1)
                {
                    EntityId id = EntityService.GetEntityId(session, sourceEntity);
                    countHint = GetGrandChildCounts(session, id);
                }

                // The command list passes through GetItems with its property name and the filter
                // before it is mapped.
                extensionCommands = GetItems(session, sourceEntity.ExtensionCommands, "ExtensionCommands", filter);
                // Both collections are queried with the incoming depth, not newDepth.
                resultViewData.ExtensionCommands = ViewDataServiceFactory.QueryViewDataCollection<ExtensionCommandViewData>(session, extensionCommands, depth, filter, countHint);
                resultViewData.AdditionalChildren = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, loadedAdditionalChildrenList, depth, filter, countHint);
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(RiaSession session, Project targetEntity, ConfigurableCommandsPaneData sourceViewData)
        {
            // The project is saved first, then SaveOwnedEntityList reconciles
            // targetEntity.ExtensionCommands with the view data's command list.
            session.SaveOrUpdate(targetEntity);
            ViewDataServiceFactory.SaveOwnedEntityList<ExtensionCommand, ExtensionCommandViewData>(session, targetEntity, targetEntity.ExtensionCommands, sourceViewData.ExtensionCommands);
        }


        /// <summary>
        /// Parent types are tested in order: Organization, then IElement, then wrapper. Any other
        /// parent type yields null.
        /// </summary>
        protected override Project CreateEntity(RiaSession session, object parentEntity)
        {
            Project result = null;
            if (parentEntity is Organization)
            {
                var parentOrganization = (Organization)parentEntity;
                result = new Project();
                // An Organization parent is linked only by setting ParentOrganization on the new
                // project.
                result.ParentOrganization = parentOrganization;
            }
            else if (parentEntity is IElement)
            {
                var theParent = (IElement)parentEntity;
                result = new Project();
                theParent.AddItemToOwnedElements(result);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper is unwrapped and the inner instance goes through the same type checks
                // again.
                result = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return result;
        }

        /*PROTECTED REGION END*/
    }
}
