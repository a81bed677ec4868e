/*
 * Builds the cached view data for a form's edit and create commands, and lists the stereotypes
 * under which the form's create command can be offered. When the form has a context stereotype,
 * its Objectif type is recorded and GetAvailableParentStereotypes computes the candidate parents.
 * These candidates are turned into CachedCreateWithFormParentStereotypeData through the view data
 * factory, using the same depth and filter as the form. The candidates are the artifact parents of
 * the stereotype plus the global stereotypes of properties that subset Owner.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using NHibernate.Criterion;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDataServices
{
	public class CachedFormCommandsViewDataService : EntityViewDataServiceBase<CachedFormCommandsViewData, Form>
	{	

		/// <inheritdoc/>
		/// <remarks>
		/// This method is not generated anymore starting from OBJECTIF version 2.17.2.
		/// This service class shall be derived to add custom behavior.
		/// </remarks>
		protected override void CopyFromEntity(RiaSession session, CachedFormCommandsViewData resultViewData, Object parentEntity, Form sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter)
		{
			// The list starts empty so that a form without a context stereotype, or a missing
			// form, still gets an empty parent stereotype collection.
			var parentStereotypes = new List<IStereoType>();

            if (sourceEntity != null && sourceEntity.ContextStereoType != null)
			{
				resultViewData.EntityOrWrapperType = IStereoTypeExtension.GetObjectifType(sourceEntity.ContextStereoType);
				// ToList materializes the candidates once, for the factory call at the end of the
				// method.
				parentStereotypes = GetAvailableParentStereotypes(session, sourceEntity.ContextStereoType).ToList();
			}
			
			if (sourceEntity != null)
			{
				// This runs only when depth is 1, and it uses the form's own entity id.
				if (depth == 1)
				{
				    var parentEntityId = EntityService.GetEntityId(session, sourceEntity);
					GetGrandChildCounts(session, parentEntityId);
				}
				resultViewData.IsDefault = sourceEntity.IsDefault;
				resultViewData.EditCommandIsTopLevelCommandInContextMenu = sourceEntity.EditCommandIsTopLevelCommandInContextMenu;
				resultViewData.EditCommandContextMenuGroupName = sourceEntity.EditCommandContextMenuGroupName;
				resultViewData.EditCommandContextMenuWeight = sourceEntity.EditCommandContextMenuWeight;
				resultViewData.EditCommandLocalizations = sourceEntity.EditCommandLocalizations;
				resultViewData.EditCommandIcon = sourceEntity.EditCommandIcon;
				resultViewData.FormName = sourceEntity.Name;
				resultViewData.CreateCommandIsTopLevelCommandInContextMenu = sourceEntity.CreateCommandIsTopLevelCommandInContextMenu;
				resultViewData.CreateCommandContextMenuGroupName = sourceEntity.CreateCommandContextMenuGroupName;
				resultViewData.CreateCommandContextMenuWeight = sourceEntity.CreateCommandContextMenuWeight;
				resultViewData.CreateCommandLocalizations = sourceEntity.CreateCommandLocalizations;
				resultViewData.CreateCommandIcon = sourceEntity.CreateCommandIcon;
				resultViewData.UsageKind = sourceEntity.UsageKind;
				resultViewData.FormExecutionKind = sourceEntity.FormExecutionKind;
                if(sourceEntity.ContextStereoType != null)
                { 
                    resultViewData.ContextStereoTypeId = EntityService.GetEntityId(session, sourceEntity.ContextStereoType);
                    resultViewData.ContextStereoTypeName = sourceEntity.ContextStereoType.Name;
                }
                if (sourceEntity.ContextQueryInstance != null)
				{
				    resultViewData.ContextQueryInstanceId = EntityService.GetEntityId(session, sourceEntity.ContextQueryInstance);
								resultViewData.ContextQueryInstanceName = sourceEntity.ContextQueryInstance.Name;
						}
				// The owner id comes from the form's Owner; when the form is missing, the caller's
				// parent entity is used instead.
				if (sourceEntity.Owner != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
				}
				
			}
			else if (parentEntity != null)
			{
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
			
			// This runs on every call, also when sourceEntity is null, in which case the
			// collection is built from the empty list.
			resultViewData.CreateWithFormParentStereotypes = ViewDataServiceFactory.QueryViewDataCollection<CachedCreateWithFormParentStereotypeData>(session, parentStereotypes, depth, filter);
		}

        /// <summary>
        /// Calculates the list of the allowable parent stereotypes. We accept only project/organization artifacts in the page tree.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="stereoType">The stereo type.</param>
        /// <returns>The list of the allowed parent stereotypes.</returns>
		public static IEnumerable<IStereoType> GetAvailableParentStereotypes(RiaSession session, IStereoType stereoType)
		{
		    var res = new List<IStereoType>();
		    var entityOrWrapperType = IStereoTypeExtension.GetObjectifType(stereoType);
            // The Objectif type name must resolve to a known entity or wrapper CLR type; otherwise
            // no parent can be derived and an empty result is returned.
            if (!(EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(entityOrWrapperType, out var type)))
		    {
		        // unable to resolve the respective entity or wrapper type -> return empty list
		        return Enumerable.Empty<IStereoType>();
		    }

		    var entityType = type;

            // A wrapper type is mapped to the entity type it wraps, so the IDependsRelationship
            // check below sees the real entity type.
            if (typeof(AbstractDomainEntityWrapper).IsAssignableFrom(type))
		    {
		        var wrapperAttribute = Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainEntityWrapperAttribute.GetFromType(type);
                if(wrapperAttribute == null)
		        {
		            return Enumerable.Empty<IStereoType>();
		        }
		        entityType = wrapperAttribute.EntityType;
		    }

		    // currently dependsrelationships are not supported, they can only be attached to e.g. activityspaces.
		    if(typeof(IDependsRelationship).IsAssignableFrom(entityType))
		    {
		        return Enumerable.Empty<IStereoType>();
		    }

            // walk all the file system parents of the stereotype
		    res = IStereoTypeExtension.GetAvailableArtifactParents(stereoType, session.GetContextOrDefault()).ToList();
            
		    // Reflection runs over the resolved type itself, which is the wrapper when one was
		    // found, not the unwrapped entity type.
		    foreach (var prop in type.GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance))
		    {
		        var subsetsAtt = SubsetsAttribute.GetFromType(prop);
		        // A public instance property marked as subsetting Owner names a possible owner
		        // type, and its global stereotype is added when one exists for that property type.
		        if (subsetsAtt != null && subsetsAtt.PropertyName == "Owner" && IStereoTypeExtension.TryGetGlobalStereoTypeByType(session, prop.PropertyType, out var result))
		        {
		            res.Add(result);
		        }
		    }

            // Distinct drops duplicates: for example, the stereotype of an Owner-subsetting
            // property that compares equal to one of the artifact parents appears only once.
            return res.Distinct();
		}
	}
}
