using System;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
	/// <summary>This class is responsible for Web Service API related tasks
	/// to create, read, update, delete ActivityActionDerivedBlockRshp per ViewData
	/// </summary>
	public class ActivityActionDerivedBlockRshpViewDataService :
		EntityAndRevisionViewDataServiceBase<ActivityActionDerivedBlockRshpViewData, ActivityActionDerivedBlockRshp, ActivityActionDerivedBlockRshpRevision>
	{
		/// <summary>
		/// Copies the data over from the database entities to the view data
		/// <br />Copy values and IObservableViewData structures. 
		/// <br />Recurse for entity associations based on depth, controlled by framework session. 
		/// </summary>
		/// <param name="session"></param>
		/// <param name="resultViewData">The target view data</param>
		/// <param name="parentEntity">The logical parent entity of the source entity</param>
		/// <param name="sourceEntity">The data source</param>
		/// <param name="entityType">The type of the association to copy from the parent entity; null if association is not part of parent entity</param>
		/// <param name="depth">The maximum depth of recursion. Note that following association leaves always their parent object, but may recurse based on the session copy depth value.
		/// <br />The copy depth akademy protect the application from runaway complex graphs or recursive relations.</param>
		/// <param name="filter">A filter defining which objects and attributes should be ommitted</param>
		protected override void CopyFromEntity(RiaSession session, ActivityActionDerivedBlockRshpViewData resultViewData, object parentEntity, ActivityActionDerivedBlockRshp sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// The hierarchies are filled only when the server element of the instance has a
			// stereotype; each one is read only when its block or action stereotype is present.
			if (sourceEntity != null && sourceEntity.Instance.ServerElement != null && sourceEntity.Instance.ServerElement.StereoType != null)
			{// security: has derived from might newly generated not to exist stereotype
				if (sourceEntity.Block != null && sourceEntity.Block.Instance.StereoType != null)
					resultViewData.ClientElementStereoTypeHierarchy = sourceEntity.Block.Instance.StereoType.GetStereoTypeHierarchy(session);
				if (sourceEntity.ModelActivityAction != null && sourceEntity.ModelActivityAction.StereoType != null)
					resultViewData.ModelActivityActionStereoTypeHierarchy = sourceEntity.ModelActivityAction.StereoType.GetStereoTypeHierarchy(session);
			}
			// Without a source entity only the owner id is set, taken from the parent entity, so a
			// new view data can still be attached to its owner.
			if (sourceEntity != null)
			{	
				if (sourceEntity.ModelActivityAction != null)
				{
					// Id, name and stereotype of the action are copied only when the action is
					// set, so a missing action leaves these view data fields at their defaults.
					resultViewData.ModelActivityActionId = EntityService.GetEntityId(session, sourceEntity.ModelActivityAction);
					resultViewData.ModelActivityActionName = sourceEntity.ModelActivityAction.Name;
					if (sourceEntity.ModelActivityAction.StereoType != null)
					{
						resultViewData.ModelActivityActionStereoTypeId = EntityService.GetEntityId(session, sourceEntity.ModelActivityAction.StereoType);
						resultViewData.ModelActivityActionStereoTypeName = sourceEntity.ModelActivityAction.StereoType.Name;
					}
				}
				// The client element is read from the wrapped instance, not from the block; when
				// it is null the client element fields keep their defaults.
				if (sourceEntity.Instance.ClientElement != null)
				{
					resultViewData.ClientElementId = EntityService.GetEntityId(session, sourceEntity.Instance.ClientElement);
					resultViewData.ClientElementName = sourceEntity.Instance.ClientElement.Name;
					if (sourceEntity.Instance.ClientElement.StereoType != null)
					{
						resultViewData.ClientElementStereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.ClientElement.StereoType);
						resultViewData.ClientElementStereoTypeName = sourceEntity.Instance.ClientElement.StereoType.Name;
					}
				}
				// The owner id is only set when the relationship has a parent block; a
				// relationship parented by an element keeps no owner id here.
				if (sourceEntity.ParentBlock != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentBlock);
				}

			}
			else if (parentEntity != null)
			{
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}
		/// <summary>
		/// Copies the revision data over to view data
		/// </summary>
		/// <param name="session"></param>
		/// <param name="resultViewData">The target view data</param>
		/// <param name="parentEntity">The logical parent entity of the source entity</param>
		/// <param name="sourceEntity">The data source</param>
		/// <param name="depth">The maximum depth of recursion. Note that following association leaves always their parent object, but may recurse based on the session copy depth value.
		/// <br />The copy depth akademy protect the application from runaway complex graphs or recursive relations.</param>
		/// <param name="filter">A filter defining which objects and attributes should be ommitted</param>
		protected override void CopyFromEntityRevision(RiaSession session, ActivityActionDerivedBlockRshpViewData resultViewData, object parentEntity, ActivityActionDerivedBlockRshpRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			// The revision path checks the same condition as the entity path and reads the same
			// hierarchies.
			if (sourceEntity != null && sourceEntity.Instance.ServerElement != null && sourceEntity.Instance.ServerElement.StereoType != null)
			{// security: has derived from might newly generated not to exist stereotype
				if (sourceEntity.Block != null && sourceEntity.Block.Instance.StereoType != null)
					resultViewData.ClientElementStereoTypeHierarchy = sourceEntity.Block.Instance.StereoType.GetStereoTypeHierarchy(session);
				if (sourceEntity.ModelActivityAction != null && sourceEntity.ModelActivityAction.StereoType != null)
					resultViewData.ModelActivityActionStereoTypeHierarchy = sourceEntity.ModelActivityAction.StereoType.GetStereoTypeHierarchy(session);
			}
			// Unlike the entity path, a revision never sets an owner id, neither from a parent
			// block nor from the parent entity.
			if (sourceEntity != null)
			{
                if (sourceEntity.ModelActivityAction != null)
                {
                    resultViewData.ModelActivityActionId = EntityService.GetEntityId(session, sourceEntity.ModelActivityAction);
                    resultViewData.ModelActivityActionName = sourceEntity.ModelActivityAction.Name;
                    if (sourceEntity.ModelActivityAction.StereoType != null)
                    {
                        resultViewData.ModelActivityActionStereoTypeId = EntityService.GetEntityId(session, sourceEntity.ModelActivityAction.StereoType);
                        resultViewData.ModelActivityActionStereoTypeName = sourceEntity.ModelActivityAction.StereoType.Name;
                    }
                }
                if (sourceEntity.Instance.ClientElement != null)
				{
					resultViewData.ClientElementId = EntityService.GetEntityId(session, sourceEntity.Instance.ClientElement);
					resultViewData.ClientElementName = sourceEntity.Instance.ClientElement.Name;
					if (sourceEntity.Instance.ClientElement.StereoType != null)
					{
						resultViewData.ClientElementStereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.ClientElement.StereoType);
						resultViewData.ClientElementStereoTypeName = sourceEntity.Instance.ClientElement.StereoType.Name;
					}
				}
			}
		}

		/// <summary>
		/// Copies the data from the ActivityActionDerivedBlockRshpViewData into the database entity context of context <paramref name="session"/>
		/// </summary>
		/// <remarks>
		/// Note that all changes to existing entities, but no new entities are stored in database. 
		/// New and deleted objects causes to fail the transaction. Call CreateEntities and DeleteEntities for new and deleted entities respectively. </remarks>
		/// <param name="session">The Business transaction context of the to be constructed entity</param>
		/// <param name="targetEntity">The data target</param>
		/// <param name="sourceViewData">The data source</param>
		protected override void CopyToEntity(RiaSession session, ActivityActionDerivedBlockRshp targetEntity, ActivityActionDerivedBlockRshpViewData sourceViewData)
		{
            // When the target has no block and the client sent no client element, the parent
            // block's id is written into the view data, so the client element section below links
            // the parent block instead of clearing the link.
            if (targetEntity.Block == null && sourceViewData.ClientElementId == null)
            {
                sourceViewData.ClientElementId = EntityService.GetEntityId(session, targetEntity.ParentBlock);
            }
			// The id is taken ignoring nothing yet; it is null when no action is linked, so a null
			// id from the client clears the link.
			EntityId targetClientElementEntityId = targetEntity.ModelActivityAction == null ? null : EntityService.GetEntityId(session, targetEntity.ModelActivityAction);
			// Three cases: null clears the link, a different entity (by id ignoring version)
			// relinks to the queried element, the same id including version only updates the name.
			if (sourceViewData.ModelActivityActionId == null)
			{
                targetEntity.ModelActivityAction = null;
			}
			else if (!sourceViewData.ModelActivityActionId.EqualsIgnoreVersion(targetClientElementEntityId))
			{
                // A changed id loads the action again from the session; the name sent with it is
                // not written in this case.
                targetEntity.ModelActivityAction = EntityService.QueryEntity<ModelActivityElement>(session, sourceViewData.ModelActivityActionId);
			}
			else if (targetClientElementEntityId == sourceViewData.ModelActivityActionId)
			{
                // Only the name of the linked action is written back, and it is saved separately
                // because it is a different entity.
                targetEntity.ModelActivityAction.Name = sourceViewData.ModelActivityActionName;
                				session.SaveOrUpdate(targetEntity.ModelActivityAction);
			}
			else throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);

			// The same three-way rule is applied to the client element of the wrapped instance.
			EntityId targetServerElementEntityId = targetEntity.Instance.ClientElement == null ? null : EntityService.GetEntityId(session, targetEntity.Instance.ClientElement);
			if (sourceViewData.ClientElementId == null)
			{
                targetEntity.Instance.ClientElement = null;
			}
			else if (!sourceViewData.ClientElementId.EqualsIgnoreVersion(targetServerElementEntityId))
			{
                targetEntity.Instance.ClientElement = EntityService.QueryEntity<IElement>(session, sourceViewData.ClientElementId);
			}
			else if (targetServerElementEntityId == sourceViewData.ClientElementId)
			{
                targetEntity.Instance.ClientElement.Name = sourceViewData.ClientElementName;
                				session.SaveOrUpdate(targetEntity.Instance.ClientElement);
			}
			else throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);

            // The relationship itself is saved last, after both links have been set.
            session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// Creates a database entity of type ActivityActionDerivedBlockRshp in the business transaction context and copies the data from the view data instance. 
		/// </summary>
		/// <remarks>The new instance will be part of the context and should not be saved by the invoking code.</remarks>
		/// <param name="session">The Business transaction context of the to be constructed entity</param>
		/// <param name="parentEntity">The parent database entity</param>
		/// <param name="sourceViewData">The source view data for the values</param>
		/// <returns>A new database entity with the data of the view data instance</returns>
		protected override ActivityActionDerivedBlockRshp CreateEntity(RiaSession session, object parentEntity, ActivityActionDerivedBlockRshpViewData sourceViewData)
		{
			// Name is set to empty and the stereotype is looked up by a fixed global name, so
			// every new relationship starts with that stereotype whatever the view data holds.
			var result = CreateEntity(session, parentEntity);
			result.Name = string.Empty;
			result.StereoType = session.GetGlobalStereoTypeByName("ActivityActionDerivedBlockRshp");
			return result;
		}

		/// <summary>
		/// Creates a database entity in the session
		/// </summary>
		/// <param name="session">A business transaction context</param>
		/// <param name="parentEntity">The parent logical entity of the new entity</param>
		/// <returns>A new database entity</returns>
		protected override ActivityActionDerivedBlockRshp CreateEntity(RiaSession session, object parentEntity)
		{
			// Returns null when the parent is none of the handled kinds; a null parent throws on
			// GetType in the last branch.
			ActivityActionDerivedBlockRshp result = null;
			
			// A block parent becomes the parent block; any other element becomes the parent of the
			// wrapped instance.
			if (parentEntity is Block blockParent)
			{
				result = new ActivityActionDerivedBlockRshp(session) { ParentBlock = blockParent };
			}
			else if (parentEntity is IElement server)
			{
				result = new ActivityActionDerivedBlockRshp(session);
				result.Instance.Parent = server;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// A wrapper is unwrapped and the method recurses with the wrapped instance, so the
				// same parent rules apply to it.
				result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return result;
		}
		
		/// <summary>
		/// Provides an opportunity for other providers to append values to the corresponding properties of the ViewData type, 
		/// from the data schema instance and a possible type association, based on provider configuration data. 
		/// </summary>
        /// <remarks> This method can be promoted to serve all parent types, 
        /// however the resulting API might not work for namespace reference and entity cast limitations of extension points demonstrated in the configuration</remarks>
		/// <param name="session">A business transaction context.</param>
		/// <param name="parentViewDataType">The ViewData type which is expected to be extended</param>
		/// <param name="extensionPointName">The name of the extension point, which op5tionally relates to an external provider</param>
		/// <param name="parentEntity">The logical manager entity which is providing the association</param>
		/// <param name="filter">A filter definition, which limits the maximal depth of nested ViewData structures</param>
		/// <returns>An additional collection of corresponding entity instances and their ViewData types to be queried ad-hoc</returns>
		public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
		{
			// Children are added only for this one dialog type, matched by full type name, at the
			// extension point named "AdditionalChildren" and only under an activity element; any
			// other call yields nothing.
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas.ActivityActionElementDialogData" && extensionPointName == "AdditionalChildren"
					&& parentEntity is ModelActivityElement)
			{
				// Children are loaded lazily through the iterator, so the query runs only when the
				// caller enumerates the result.
				foreach (var child in GetItems(session, ((ModelActivityElement)parentEntity).GetActivityActionDerivedBlockRshps(session), "ActivityActionDerivedBlockRshps", filter))
				{
					yield return new KeyValuePair<object, Type>(child, typeof(ActivityActionDerivedBlockRshpViewData));
				}
			}
		}
	}
}
