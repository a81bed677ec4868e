/*
 * Maps a stereotype configuration of a functional scope to view data and back, including which
 * commands are hidden for that stereotype. Reading fills stereotype details, access settings and
 * the owner id, then builds sub-stereotype and command collections. AfterCopyFromEntity then
 * replaces the command collection with the hidden commands stored as XML on the entity. Writing
 * does the reverse: hidden commands are serialized to XML with the hierarchy of any stereotype
 * they came from, the remaining fields are copied back, and the entity is saved. New
 * configurations are attached to their parent FunctionalScope.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Settings;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.Constants;
using Constants = Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Constants;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageServices;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
    public class FunctionalScopeConfigurationStereoTypeViewDataService : EntityViewDataServiceBase<FunctionalScopeConfigurationStereoTypeViewData, FunctionalScopeStereotypeConfiguration>
    {
    	protected override void CopyFromEntity(RiaSession session, FunctionalScopeConfigurationStereoTypeViewData resultViewData, object parentEntity, FunctionalScopeStereotypeConfiguration sourceEntity, Type entityType,
      int depth, IEnumerable<Filter> filter)
    	{
            var createDepthDepth = Math.Max(0, depth - 1);

            // Both lists start empty and nothing in this method adds to them, so the collections
            // built at the end come from empty inputs.
            IEnumerable<FunctionalScopeStereotypeConfiguration> subConfigEntities = new List<FunctionalScopeStereotypeConfiguration>();
            IEnumerable<object> commandEntities = new List<object>();

            // The null-conditional covers both a missing configuration and a configuration without
            // stereotype, so these derived flags stay at their defaults in either case.
            if (sourceEntity?.StereoType != null)
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
                // The root check is delegated to the configuration window's data service, so both
                // agree on which stereotypes count as roots.
                resultViewData.IsRootStereoType = FunctionalScopeConfigurationWindowDataService.IsStereoTypeConsideredRootStereoType(session, sourceEntity.StereoType);
                // Forbidden base stereotypes are recognised by stereotype name alone.
                resultViewData.IsForbiddenStereoType = Constants.StereoTypeFilters.IsFunctionalScopeForbiddenBaseStereoType(sourceEntity.StereoType.Name);
                resultViewData.IsStereoTypeAvailableForCreatingElementsVisible = sourceEntity.StereoType.IsStereotypeOrSubStereotypeOf(FunctionalScopeStereoTypeFilters.RootStereoTypesAvailableForCreatingElements);
            }

    		if (sourceEntity != null)
    		{

    			// calculation of subGrandChildNodeCount
                if (depth == 1) // Only on first child level otherwise the varibale has to be collected on the way up
    			{
    			    // The id is looked up only at the first child level, matching the depth check
    			    // above.
    			    var sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
    				GetGrandChildCounts(session, sourceEntityId);
    			}

    			resultViewData.FunctionScopeAccessKind = sourceEntity.FunctionalScopeAccessKind;
    			resultViewData.IsParentAccessKindOverridden = sourceEntity.IsParentAccessKindOverridden;


                resultViewData.StereotypeIsAvailableForCreatingElements = sourceEntity.StereotypeIsAvailableForCreatingElements;

    			{
    				if (sourceEntity.StereoType != null)
    				{
    				    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                        resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                        resultViewData.StereoTypeObjectiFType = sourceEntity.StereoType.ObjectiFType;

    				}
    			}

    			{
    				if (sourceEntity.FunctionalScope != null)
    				{
    				    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.FunctionalScope);
    				}
    			}
    		}
    		else
    		{
    			// With no source entity the view data is for a configuration not yet created, so
    			// only the owner link, taken from the parent, can be set.
    			if (parentEntity != null)
    			{
    				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
    			}
    		}

            // The same depth and filter are passed on unchanged to the nested collection queries.
            resultViewData.SubStereoTypes = ViewDataServiceFactory.QueryViewDataCollection<FunctionalScopeConfigurationStereoTypeViewData>(session, subConfigEntities, depth, filter);
            resultViewData.GenericCommandViews = ViewDataServiceFactory.QueryViewDataCollection<FunctionalScopeConfigurationCommandViewData>(session, commandEntities, depth, filter);
    	}

        protected override void AfterCopyFromEntity(RiaSession session, FunctionalScopeConfigurationStereoTypeViewData resultViewData, object parentEntity,
            FunctionalScopeStereotypeConfiguration sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                // Overwrites the GenericCommandViews set in CopyFromEntity, so the view ends up
                // listing only the stored hidden commands.
                resultViewData.GenericCommandViews = DeserializeHiddenCommands(sourceEntity);
            }

        }

        protected override void CopyToEntity(RiaSession session, FunctionalScopeStereotypeConfiguration targetEntity, FunctionalScopeConfigurationStereoTypeViewData sourceViewData)
    	{
    	    // Hidden commands are serialized from the view data's command list, the same list
    	    // AfterCopyFromEntity fills when reading.
    	    targetEntity.HiddenCommands = SerializeHiddenCommands(session, sourceViewData);
    		targetEntity.FunctionalScopeAccessKind = sourceViewData.FunctionScopeAccessKind;
            targetEntity.IsParentAccessKindOverridden = sourceViewData.IsParentAccessKindOverridden;

    		{
    			// The stereotype is resolved from the id that CopyFromEntity wrote, so an
    			// unchanged view data keeps the same stereotype.
    			targetEntity.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
    		}
            targetEntity.StereotypeIsAvailableForCreatingElements = sourceViewData.StereotypeIsAvailableForCreatingElements;
    		session.SaveOrUpdate(targetEntity);
    	}

        private string SerializeHiddenCommands(RiaSession session, FunctionalScopeConfigurationStereoTypeViewData sourceViewData)
        {
            // Only commands flagged hidden are kept; visible ones leave no trace in the stored
            // XML.
            var hiddenCommandViews = sourceViewData.GenericCommandViews.Items
                .Where(cmd => cmd.IsHidden);

            var list = new FunctionalScopeCommandConfigurationList()
            {
                CommandConfigurations = hiddenCommandViews.Select(cmd => new FunctionalScopeCommandConfiguration
                {
                    CommandName = cmd.FullName,
                    OriginalStereoTypeIdOrHierarchy = GetOriginalStereoTypeHierarchy(session, cmd, sourceViewData.StereoTypeId)
                }).ToList()
            };

            // The result is the XML text stored in HiddenCommands and read back by
            // DeserializeHiddenCommands.
            return FunctionalScopeCommandConfigurationList.ToXml(list);
        }

        private string GetOriginalStereoTypeHierarchy(RiaSession session, FunctionalScopeConfigurationCommandViewData cmdConfig, EntityId currentStereoTypeId)
        {
            // A command whose original owner is the current stereotype, or has none, maps to 0;
            // otherwise the id text is parsed, for example "42" becomes 42. long.Parse throws on
            // text that is not a number.
            var originalStereoTypeId = cmdConfig.OriginalOwnerStereoTypeId != null &&
                                       cmdConfig.OriginalOwnerStereoTypeId != currentStereoTypeId
                ? long.Parse(cmdConfig.OriginalOwnerStereoTypeId.Id)
                : 0L;

            // Null means the command belongs to the current stereotype, so no origin is recorded.
            if (originalStereoTypeId == 0)
                return null;

            var originalStereoType = EntityService.QueryEntity<IStereoType>(session, originalStereoTypeId);
            if (originalStereoType == null)
                return null;

            // The origin is stored as a hierarchy produced by GetStereoTypeHierarchy rather than
            // as a raw id.
            return originalStereoType.GetStereoTypeHierarchy(session);
        }

        private ViewDataCollection<FunctionalScopeConfigurationCommandViewData> DeserializeHiddenCommands(FunctionalScopeStereotypeConfiguration sourceEntity)
        {
            // Deserialized entries keep only the command name and are all marked hidden; the
            // original stereotype hierarchy is not carried into the view data.
            return new ViewDataCollection<FunctionalScopeConfigurationCommandViewData>(
                FunctionalScopeCommandConfigurationList.FromXml(sourceEntity.HiddenCommands).CommandConfigurations
                    .Select(cmd => new FunctionalScopeConfigurationCommandViewData
                    {
                        FullName = cmd.CommandName,
                        IsHidden = true
                    }).ToList()
            );
        }
        
    	protected override FunctionalScopeStereotypeConfiguration CreateEntity(RiaSession session, object parentEntity)
    	{
    		FunctionalScopeStereotypeConfiguration entity = null;

    		if (parentEntity is FunctionalScope parentFunctionalScope)
    	{
    			var toFunctionalScopeAssociationParent = parentFunctionalScope;

    			entity = new FunctionalScopeStereotypeConfiguration();

    			// The new configuration is added to the parent scope's stereotype configurations
    			// before CopyToEntity fills and saves it.
    			toFunctionalScopeAssociationParent.AddItemToFunctionalScopeStereotypeConfigurations(entity);

    			return entity;
    	}
    		else
    		if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
    	{
    			var instance = (parentEntity as IDomainEntityWrapper).GetInstance();

    			entity = CreateEntity(session, instance);
    		}

    		return entity;
    	}

    }
}
