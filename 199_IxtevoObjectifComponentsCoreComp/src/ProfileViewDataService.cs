/*
 * Maps a Profile entity to ProfileViewData: its name, its owner id and a lazily loaded collection
 * of profile components. CopyFromEntity first decides whether to load the components or only reuse
 * a cached child count. It then fetches grandchild counts at depth 1 and hands either the count or
 * the loaded items, with depth and filter, to ViewDataServiceFactory.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaAssemblyService;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices {
	public class ProfileViewDataService : EntityViewDataServiceBase<ProfileViewData, Profile> {
		protected override void CopyFromEntity(RiaSession session, ProfileViewData resultViewData, Object parentEntity, Profile sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter, ChildCounts childCounts) {
			/*
					CoreViewDataBaseGenerator.cs
				*/		


			Int32 requestedDepth = Math.Max(0, depth - 1);
			
			/*
					CoreViewDataBaseGenerator.cs
				*/
		
			IEnumerable<ProfileComponent> unfiltered = new List<ProfileComponent>();

			Int64? count = null;
				
					

					if (sourceEntity != null) {
						// Items are loaded when deeper levels are requested or no cached count
						// exists; at depth 0 with a known count, only the number is kept and
						// unfiltered stays empty.
						if(depth > 0 || childCounts.GetChildCount("ProfileComponents") == null)
						{
							unfiltered = GetItems<ProfileComponent>(session, sourceEntity.ProfileComponents, "ProfileComponents", filter);
						}
						else
						{
							count = childCounts.GetChildCount("ProfileComponents");
						}	
						
					}

			/*
					CoreViewDataBaseGenerator.cs
				*/

			/*
					query$Extension.con*/if (sourceEntity != null) {
							GrandChildCounts grandChildCounts = null;
							// Only at depth 1 are grandchild counts fetched by the entity id and
							// forwarded to the collection query; at other depths null is passed.
							if (depth == 1) {
								EntityId sourceId = session.GetEntityId(sourceEntity);
								grandChildCounts = this.GetGrandChildCounts(session, sourceId);
							}
							/*
					query$AssignName.cs
				*/
			resultViewData.Name = sourceEntity.Name;			
				// At depth 0 the collection is built from count and unfiltered: with a cached
				// count, count is set and the list is empty; without one, count is null and the
				// filtered items are passed.
				if (depth == 0) 
								{
									/*collectionReference*/
			resultViewData.ProfileComponents = /*
					query$IndirectObjectAssignment.cs
				*/ViewDataServiceFactory/*
					query$IndirectObjectAssignment.cs
				*/.QueryLazyViewDataCollection<ProfileComponentViewData>(
				session, 
				/*query*/count,

				/*query*/unfiltered
				);
		
								}
								else {
									/*collectionReference*/
			resultViewData.ProfileComponents = /*
					query$IndirectObjectAssignment.cs
				*/ViewDataServiceFactory/*
					query$IndirectObjectAssignment.cs
				*/.QueryLazyViewDataCollection<ProfileComponentViewData>(
				session, 
				
				/*query*/unfiltered,

				depth, 
				filter, 
				
				grandChildCounts
				);
		
								}

									/*query$AssignOwnerEntityId.con*/if(sourceEntity.Owner != null) {
						resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.Owner);
					}/*query$AssignOwnerEntityId.*/
				} else {
					/*memberCsQuery/document/dataService.cs*/
					/*objectif contained entity*/if ( /*objectif contained entity*/
							parentEntity != null 
							) {
						// With no source entity, the owner falls back to the parent entity's id
						// when a parent is given.
						resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
					}}

			/*
					CoreViewDataBaseGenerator.cs
				*/

		}
	}
}
