/*
 * Maps a stereotype, either live or as a revision, to SystemStereoTypeSimpleViewData with its
 * name, abstract flag, parent ids, Objectif type and a lazily loaded SubStereoTypes collection.
 * For live entities, CopyFromEntity resolves a context (the session's project, else its
 * organization), loads the sub-stereotypes for that context, filters them and counts the result
 * before filling the fields. CopyFromEntityRevision fills the same scalar fields from the
 * revision, but it starts from an empty sub-stereotype list and sets no owner, hierarchy or
 * super-stereotype id.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaAssemblyService;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices {
	/// <summary>
	/// Derives from the entity-and-revision base, so one class serves both IStereoType and
	/// IStereoTypeRevision sources.
	/// </summary>
	public class SystemStereoTypeSimpleViewDataService : EntityAndRevisionViewDataServiceBase<SystemStereoTypeSimpleViewData, IStereoType, IStereoTypeRevision> {

		/// <summary>
		/// At depth 0 the filtered list and its count go to QueryLazyViewDataCollection; at greater
		/// depths the list goes with depth and filter instead, without a count.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session, SystemStereoTypeSimpleViewData resultViewData, Object parentEntity, IStereoType sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter, ChildCounts childCounts) {
			/*
					CoreViewDataBaseGenerator.cs
				*/
			


			Int32 requestedDepth = Math.Max(0, depth - 1);
			int count = 0;

			/*
					query$loadSubStereotypes
				*/
			
			IEnumerable<IStereoType> unfiltered = new List<IStereoType>();
			/*
					CoreViewDataBaseGenerator.cs
				*/
			IElement context = session.GetProjectOrDefault() ?? ((IElement) session.GetOrganizationOrDefault());
			// Sub-stereotypes are fetched for the context chosen above, with the project first and
			// the organization as fallback, using GlobalStereoTypeContextKind.All.
			IList<Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType> subStereoTypesForContext = IStereoTypeExtension.GetSubStereoTypesForContext(sourceEntity, session, context, GlobalStereoTypeContextKind.All);
			// The list is passed through GetItems with the caller's filter and the key
			// SubStereotypes, and count below is taken from what GetItems returns, not from the
			// raw list.
			unfiltered = GetItems<IStereoType>(session, subStereoTypesForContext, "SubStereotypes", filter);
/*
					CoreViewDataBaseGenerator.cs
				*/

			count = unfiltered.Count();

			
			/*
					CoreViewDataBaseGenerator.cs
				*/

			if (sourceEntity != null) {
			// Hierarchy and super-stereotype id are copied only on this live-entity path; the
			// revision path leaves them unset.
			resultViewData.StereoTypeHierarchy = sourceEntity.GetStereoTypeHierarchy(session);

			/*query$AssignHierarchicalSuperStereotypeProperty.con*/resultViewData.HierarchicalSuperStereotypeId = sourceEntity.HierarchicalSuperStereotypeId/*
				query$AssignHierarchicalSuperStereotypeProperty.*/;
			}
			/*query$AssignObjectifTypeProperty.con*/resultViewData.ObjectifType = sourceEntity/*
				query$AssignObjectifTypeProperty.subr*/.GetObjectifType()/*
				query$AssignObjectifTypeProperty.*/;
			/*
					CoreViewDataBaseGenerator.cs
				*/
			if (sourceEntity != null) {
				/*
					CoreViewDataBaseGenerator.cs
				*/

				/*
					query$GetGrandChildCounts.cs
				*/
			if (depth == 1) {
				/*
					query$IndirectGetGrandChildCounts.cs
				*/
				
				EntityId sourceId = session.GetEntityId(sourceEntity);
				// Grandchild counts are requested only at depth 1, using the entity id from the
				// session.
				this.GetGrandChildCounts(session, sourceId);
					
				}

				

				/*
					query$AssignName.cs
				*/
			resultViewData.Name = sourceEntity.Name;
			/*
					query$AssignAbstractProperty.cs
				*/
			resultViewData.Abstract = sourceEntity.Abstract;
			/*
					query$AssignParentInteractiveProperty.cs
				*/
			if (sourceEntity.ParentAsOrganization != null) {
							// The two parent ids are filled independently, so a stereotype with
							// both parents gets both ids.
							resultViewData.ParentAsOrganizationId = session.GetEntityId(sourceEntity.ParentAsOrganization);
						}
			/*
					query$AssignParentDocumentTypeProperty.cs
				*/
			if (sourceEntity.ParentAsProject != null) {
							resultViewData.ParentAsProjectId = session.GetEntityId(sourceEntity.ParentAsProject);
						}
			


					/*query$AssignOwnerEntityId.cs*/if (sourceEntity.ParentAsOrganization != null) {
						// The owner prefers the organization parent: if both parents are set,
						// OwnerEntityId is the organization id while ParentAsProjectId is still
						// filled.
						resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.ParentAsOrganization);
					/*
					query$AssignOwnerEntityId.cs
				*/
					} else if (sourceEntity.ParentAsProject != null) {
						// The project parent becomes the owner only when there is no organization
						// parent.
						resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.ParentAsProject);
					}/*
					query$AssignOwnerEntityId.cs
				*/
				

			} else {
				/*
					query$AssignOwnerEntityId.cs
				*/
					/*objectif contained entity*/if ( /*objectif contained entity*/
							parentEntity != null 
							) {
						// Without a source entity, the owner falls back to the given parent
						// entity's id, and it stays unset when that is null too.
						resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
					}/*
					query$AssignOwnerEntityId.cs
				*/
/*
					CoreViewDataBaseGenerator.cs
				*/
 
			}

			/*
					query$ConvertToViewDataCollection.cs
				*/
            if (depth == 0) {
                /*collectionReference*/
			resultViewData.SubStereoTypes = /*
					query$IndirectObjectAssignment.cs
				*/ViewDataServiceFactory/*
					query$IndirectObjectAssignment.cs
				*/.QueryLazyViewDataCollection<SystemStereoTypeSimpleViewData>(
				session, 
				/*query*/count,

				/*query*/unfiltered
				);
		

			} else {
				
				/*collectionReference*/
			resultViewData.SubStereoTypes = /*
					query$IndirectObjectAssignment.cs
				*/ViewDataServiceFactory/*
					query$IndirectObjectAssignment.cs
				*/.QueryLazyViewDataCollection<SystemStereoTypeSimpleViewData>(
				session, 
				
				/*query*/unfiltered,

				depth, 
				filter
				
				);
		
			}
			/*
					query$ConvertToViewDataCollection.cs
				*/


			/*
					CoreViewDataBaseGenerator.cs
				*/
		}

		/*
					CoreViewDataBaseGenerator.cs
				*/
protected override void CopyFromEntityRevision(
			Ixtevo.RiaFramework.RiaServices.RiaSession session, 
			Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.SystemStereoTypeSimpleViewData resultViewData, 
			System.Object parentEntity, 
			Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision sourceEntity,
			Int32 depth, 
			IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter, 
			ChildCounts childCounts) {
			/*
					CoreViewDataBaseGenerator.cs
				*/		


			Int32 requestedDepth = Math.Max(0, depth - 1);
			// The revision path loads no sub-stereotypes: unfiltered stays an empty list, so count
			// is 0 and SubStereoTypes is built from no items at depth 0 and at deeper levels
			// alike.
			int count = 0;
			/*memberCsRevision/document/selection.cshtml*/
			/*
					CoreViewDataBaseGenerator.cs
				*/
		
			IEnumerable<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision> unfiltered = new List<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision>();


			
			
			/*
					CoreViewDataBaseGenerator.cs
				*/

			count = unfiltered.Count();
			
			/*
					CoreViewDataBaseGenerator.cs
				*/

			/*query$AssignObjectifTypeProperty.con*/resultViewData.ObjectifType = sourceEntity/*
				query$AssignObjectifTypeProperty.subr*/.GetObjectifType()/*
				query$AssignObjectifTypeProperty.*/;
			/*
					CoreViewDataBaseGenerator.cs
				*/
			if (sourceEntity != null) {
					/*
					CoreViewDataBaseGenerator.cs
				*/

				/*
					query$GetGrandChildCounts.cs
				*/
			if (depth == 1) {
				/*
					query$IndirectGetGrandChildCounts.cs
				*/
				
				EntityId sourceId = session.GetEntityId(sourceEntity);
				// As in the live path, grandchild counts are requested only at depth 1.
				this.GetGrandChildCounts(session, sourceId);
					
				}

				

				/*
					query$AssignName.cs
				*/
			resultViewData.Name = sourceEntity.Name;
			/*
					query$AssignAbstractProperty.cs
				*/
			resultViewData.Abstract = sourceEntity.Abstract;
			/*
					query$AssignParentInteractiveProperty.cs
				*/
			if (sourceEntity.ParentAsOrganization != null) {
							resultViewData.ParentAsOrganizationId = session.GetEntityId(sourceEntity.ParentAsOrganization);
						}
			/*
					query$AssignParentDocumentTypeProperty.cs
				*/
			if (sourceEntity.ParentAsProject != null) {
							// Unlike the live path, revision parents fill only
							// ParentAsOrganizationId and ParentAsProjectId; OwnerEntityId is not
							// set here.
							resultViewData.ParentAsProjectId = session.GetEntityId(sourceEntity.ParentAsProject);
						}
			

				
			}

			/*
					query$ConvertToViewDataCollection.cs
				*/
            if (depth == 0) {
                /*collectionReference*/
			resultViewData.SubStereoTypes = /*
					query$IndirectObjectAssignment.cs
				*/ViewDataServiceFactory/*
					query$IndirectObjectAssignment.cs
				*/.QueryLazyViewDataCollection<SystemStereoTypeSimpleViewData>(
				session, 
				/*query*/count,

				/*query*/unfiltered
				);
		

			} else {
				
				/*collectionReference*/
			resultViewData.SubStereoTypes = /*
					query$IndirectObjectAssignment.cs
				*/ViewDataServiceFactory/*
					query$IndirectObjectAssignment.cs
				*/.QueryLazyViewDataCollection<SystemStereoTypeSimpleViewData>(
				session, 
				
				/*query*/unfiltered,

				depth, 
				filter
				
				);
		
			}
			/*
					query$ConvertToViewDataCollection.cs
				*/


			/*
					CoreViewDataBaseGenerator.cs
				*/
		}	
		/*
					CoreViewDataBaseGenerator.cs
				*/
	}
}
