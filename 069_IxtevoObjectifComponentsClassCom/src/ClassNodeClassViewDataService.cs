/*
 * Maps class entities, and stored revisions of them, to and from ClassNodeClassViewData.
 * CopyFromEntity and CopyFromEntityRevision fill the stereotype hierarchy, custom colour, name and
 * stereotype id and name. They then fill six member collections, each narrowed by GetItems and
 * converted by ViewDataServiceFactory. At depth 1 the grand-child counts are fetched once and
 * shared by all six collections. CopyToEntity checks the version, writes the name and stereotype
 * back and saves each owned list. CreateEntity builds a new class and attaches it to its parent in
 * a way chosen by the parent's type.
 */
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.UtilsComponent.Constants;

using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDataServices
{
	public class ClassNodeClassViewDataService : EntityAndRevisionViewDataServiceBase<ClassNodeClassViewData, IClass, IClassRevision>
	{
	


		/// <summary>
		/// Fills view data from a live class; when sourceEntity is null only the language and owner
		/// id are taken from parentEntity, and Enumerations is still assigned.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session, ClassNodeClassViewData resultViewData, object parentEntity, IClass sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			#region no sub-collection	
			// Enumerations are never read from the entity, so this empty list makes the
			// Enumerations collection empty on every call.
			IEnumerable<IEnumeration> sourceEntityEnumerations = new List<IEnumeration>();
			#endregion

			#region prepare viewData AssignedLanguage

			if (sourceEntity != null)
			{
				resultViewData.AssignedLanguage = sourceEntity.GetAssignedLanguage();

				if (sourceEntity.StereoType != null)
				{
					resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
				}
			}
			else if (parentEntity != null)
			{
				// parentEntity is cast to IElement here, so a non-null parent of any other type
				// throws InvalidCastException.
				resultViewData.AssignedLanguage = ((IElement)parentEntity).GetAssignedLanguage();
			}
			// Fallback: whichever branch ran above, or if neither did, an UNDEFINED language is
			// replaced by MODELING.
			if (resultViewData.AssignedLanguage == LANGUAGE.UNDEFINED)
			{
				resultViewData.AssignedLanguage = LANGUAGE.MODELING;
			}
			#endregion

			

			#region prepare viewData StereoTypeCustomColor
			if (sourceEntity != null)
			{
				// The special-class dictionary is fetched anew on each call and passed to the
				// colour helper together with the entity.
				Dictionary<String, String> specialClasses = SpecialClassesHelper.GetSpecialClasses();
				resultViewData.StereoTypeCustomColor = StereoTypeCustomColorHelper.GetStereoTypeCustomColor(sourceEntity, specialClasses, session);
			}
			#endregion

			if (sourceEntity != null)
			{

				GrandChildCounts grandChildCounts = null;
				// Grand-child counts are queried only when depth is 1; at any other depth null is
				// handed to the collection builders below.
				if (depth == 1) 
				{
					EntityId classId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, classId);
				}
				

				#region fill with data from sourceEntity

				resultViewData.Name = sourceEntity.Name;

				if (sourceEntity.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
					resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
				}
				#endregion

				// GetItems receives the collection's property name as a key along with the
				// caller's filters, and its result is what gets converted below.
				IEnumerable<IAttribute> sourceEntityAttributes = GetItems(session, sourceEntity.Attributes, "Attributes", filter);
				IEnumerable<IClassProperty> sourceEntityClassProperties = GetItems(session, sourceEntity.ClassProperties, "ClassProperties", filter);
				IEnumerable<IMethod> sourceEntityMethods = GetItems(session, sourceEntity.Methods, "Methods", filter);
				IEnumerable<IDelegate> sourceEntityDelegates = GetItems(session, sourceEntity.Delegates, "Delegates", filter);
				IEnumerable<IClassEvent> sourceEntityClassEvents = GetItems(session, sourceEntity.ClassEvents, "ClassEvents", filter);
				IEnumerable<ClassExtensionPoint> sourceEntityClassExtensionPoints = GetItems(session, sourceEntity.ClassExtensionPoints, "ClassExtensionPoints", filter);

				#region create sub-collections

				// All six collections share the same depth, filters and grandChildCounts, so the
				// counts are queried once per class rather than once per collection.
				resultViewData.Attributes = ViewDataServiceFactory.QueryViewDataCollection<ClassNodeAttributeViewData>(session, sourceEntityAttributes, depth, filter, grandChildCounts);
				resultViewData.ClassProperties = ViewDataServiceFactory.QueryViewDataCollection<ClassNodeClassPropertyViewData>(session, sourceEntityClassProperties, depth, filter, grandChildCounts);
				resultViewData.Methods = ViewDataServiceFactory.QueryViewDataCollection<ClassNodeMethodViewData>(session, sourceEntityMethods, depth, filter, grandChildCounts);
				resultViewData.Delegates = ViewDataServiceFactory.QueryViewDataCollection<ClassNodeDelegateViewData>(session, sourceEntityDelegates, depth, filter, grandChildCounts);
				resultViewData.ClassEvents = ViewDataServiceFactory.QueryViewDataCollection<ClassNodeClassEventViewData>(session, sourceEntityClassEvents, depth, filter, grandChildCounts);
				resultViewData.ClassExtensionPoints = ViewDataServiceFactory.QueryViewDataCollection<ClassNodeClassExtensionPointViewData>(session, sourceEntityClassExtensionPoints, depth, filter, grandChildCounts);

				#region handle owner(parent not of type IDomainEntityWrapper, so handled separately)
				if (sourceEntity.Owner != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
				}
				#endregion
				#endregion
			}
			else if (parentEntity != null)
			{
				// Without a source entity there is no Owner to read, so the owner id is taken from
				// the parent object instead.
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
			#region create sub-collections
			// Unlike the six member collections, this call is given no grandChildCounts.
			resultViewData.Enumerations = ViewDataServiceFactory.QueryViewDataCollection<ClassNodeEnumerationViewData>(session, sourceEntityEnumerations, depth, filter);
			#endregion
		}

		/// <summary>
		/// Writes edited view data back to the class and its owned member lists.
		/// </summary>
		protected override void CopyToEntity(RiaSession session, IClass targetEntity, ClassNodeClassViewData sourceViewData)
		{
			// Query-only view data changes nothing and also skips the version check.
			if (sourceViewData.IsQueryOnly)
			{
				return;
			}
			else
			{
				// Optimistic concurrency: a stored version different from the one the view data
				// was read with means another change came in between, and the method throws before
				// touching the entity.
				if (EntityService.GetEntityVersion(targetEntity) != sourceViewData.Version)
				{
					throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
				}
			}

			// A rename schedules an automatic revision for transaction commit; this happens before
			// the new name is assigned.
			if (targetEntity.Name != sourceViewData.Name)
			{
				CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, targetEntity, false, true);
			}

			#region fill with data from viewData
			targetEntity.Name = sourceViewData.Name;
			// The stereotype is replaced on every save from StereoTypeId, whether or not it
			// changed.
			targetEntity.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);

			// The class itself is saved before its owned lists are mapped onto it.
			session.SaveOrUpdate(targetEntity);
			#endregion


			#region map sub-collections
			// Each call reconciles one owned collection of the class with the matching list in the
			// view data, with targetEntity given as the owner.
			ViewDataServiceFactory.SaveOwnedEntityList<IAttribute, ClassNodeAttributeViewData>(session, targetEntity, targetEntity.Attributes, sourceViewData.Attributes);
			ViewDataServiceFactory.SaveOwnedEntityList<IClassProperty, ClassNodeClassPropertyViewData>(session, targetEntity, targetEntity.ClassProperties, sourceViewData.ClassProperties);
			ViewDataServiceFactory.SaveOwnedEntityList<IMethod, ClassNodeMethodViewData>(session, targetEntity, targetEntity.Methods, sourceViewData.Methods);
			ViewDataServiceFactory.SaveOwnedEntityList<IDelegate, ClassNodeDelegateViewData>(session, targetEntity, targetEntity.Delegates, sourceViewData.Delegates);
			ViewDataServiceFactory.SaveOwnedEntityList<IClassEvent, ClassNodeClassEventViewData>(session, targetEntity, targetEntity.ClassEvents, sourceViewData.ClassEvents);
			ViewDataServiceFactory.SaveOwnedEntityList<ClassExtensionPoint, ClassNodeClassExtensionPointViewData>(session, targetEntity, targetEntity.ClassExtensionPoints, sourceViewData.ClassExtensionPoints);

			#endregion
		}

		/// <summary>
		/// Chooses how to link the new class by the parent's runtime type, testing IPackage, IClass
		/// and Pattern before the general IElement case. A parent matching none of the checks
		/// yields null, and a null parent throws NullReferenceException at the GetType call.
		/// </summary>
		protected override IClass CreateEntity(RiaSession session, object parentEntity)
		{
			IClass returnEntity = null;
			if (parentEntity is IPackage)
			{
				IPackage theParent = (IPackage)parentEntity;
				returnEntity = new IClass();
				returnEntity.ParentAsPackage = theParent;
			}
			else if (parentEntity is IClass)
			{
				IClass theParent = (IClass)parentEntity;
				returnEntity = new IClass();
				returnEntity.ParentAsClass = theParent;
			}
			else if (parentEntity is Pattern)
			{
				Pattern theParent = (Pattern)parentEntity;
				returnEntity = new IClass();
				returnEntity.ParentAsPattern = theParent;
			}
			else if (parentEntity is IElement)
			{
				IElement theParent = (IElement)parentEntity;
				returnEntity = new IClass();
				// A generic element parent takes the class into its owned elements instead of
				// setting a typed parent link.
				theParent.AddItemToOwnedElements(returnEntity);
			}
			// This case will occur only when we create a new viewData on a viewData
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// Unwraps the wrapper and recurses, so the class is attached to the wrapped domain
				// object by the same type checks.
				returnEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return returnEntity;
		}


		/// <summary>
		/// Revision counterpart of CopyFromEntity: it sets no AssignedLanguage and no
		/// OwnerEntityId, and it does nothing with parentEntity.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session, ClassNodeClassViewData resultViewData, object parentEntity, IClassRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			#region no sub-collection	
			// As in CopyFromEntity, enumerations are not read from the revision, and this empty
			// list leaves Enumerations empty.
			IEnumerable<IEnumerationRevision> sourceEntityEnumerations = new List<IEnumerationRevision>();
			#endregion

			#region prepare viewData StereoTypeHierarchy(StereoTypeRevision.GetStereoTypeHierarchy)

			if (sourceEntity != null && sourceEntity.StereoType != null)
			{
				resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
			}
			#endregion



			#region prepare viewData StereoTypeCustomColor
			if (sourceEntity != null)
			{
				Dictionary<String, String> specialClasses = SpecialClassesHelper.GetSpecialClasses();
				resultViewData.StereoTypeCustomColor = StereoTypeCustomColorHelper.GetStereoTypeCustomColor(sourceEntity, specialClasses, session);
			}
			#endregion

			if (sourceEntity != null)
			{

				GrandChildCounts grandChildCounts = null;
				// Same depth-1 rule as for live classes; the counts are looked up by the
				// revision's entity id.
				if (depth == 1) 
				{
					EntityId classId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, classId);
				}
				

				#region fill with data from sourceEntity

				resultViewData.Name = sourceEntity.Name;

				if (sourceEntity.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
					resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
				}
				#endregion

				// Filtering and conversion mirror the live-class path, but the items here are
				// revision types.
				IEnumerable<IAttributeRevision> sourceEntityAttributes = GetItems(session, sourceEntity.Attributes, "Attributes", filter);
				IEnumerable<IClassPropertyRevision> sourceEntityClassProperties = GetItems(session, sourceEntity.ClassProperties, "ClassProperties", filter);
				IEnumerable<IMethodRevision> sourceEntityMethods = GetItems(session, sourceEntity.Methods, "Methods", filter);
				IEnumerable<IDelegateRevision> sourceEntityDelegates = GetItems(session, sourceEntity.Delegates, "Delegates", filter);
				IEnumerable<IClassEventRevision> sourceEntityClassEvents = GetItems(session, sourceEntity.ClassEvents, "ClassEvents", filter);
				IEnumerable<ClassExtensionPointRevision> sourceEntityClassExtensionPoints = GetItems(session, sourceEntity.ClassExtensionPoints, "ClassExtensionPoints", filter);

				#region create sub-collections

				resultViewData.Attributes = ViewDataServiceFactory.QueryViewDataCollection<ClassNodeAttributeViewData>(session, sourceEntityAttributes, depth, filter, grandChildCounts);
				resultViewData.ClassProperties = ViewDataServiceFactory.QueryViewDataCollection<ClassNodeClassPropertyViewData>(session, sourceEntityClassProperties, depth, filter, grandChildCounts);
				resultViewData.Methods = ViewDataServiceFactory.QueryViewDataCollection<ClassNodeMethodViewData>(session, sourceEntityMethods, depth, filter, grandChildCounts);
				resultViewData.Delegates = ViewDataServiceFactory.QueryViewDataCollection<ClassNodeDelegateViewData>(session, sourceEntityDelegates, depth, filter, grandChildCounts);
				resultViewData.ClassEvents = ViewDataServiceFactory.QueryViewDataCollection<ClassNodeClassEventViewData>(session, sourceEntityClassEvents, depth, filter, grandChildCounts);
				resultViewData.ClassExtensionPoints = ViewDataServiceFactory.QueryViewDataCollection<ClassNodeClassExtensionPointViewData>(session, sourceEntityClassExtensionPoints, depth, filter, grandChildCounts);

				#endregion
			}
			#region create sub-collections
			// Assigned even when sourceEntity is null, so Enumerations is set on every call.
			resultViewData.Enumerations = ViewDataServiceFactory.QueryViewDataCollection<ClassNodeEnumerationViewData>(session, sourceEntityEnumerations, depth, filter);
			#endregion
		}

	}
}
