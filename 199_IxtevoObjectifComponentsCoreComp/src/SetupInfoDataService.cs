/*
 * Fills SetupInfoData with two optional ProductInfoData references, the current and the extended
 * product info. Each follows one pattern: a local reference is declared and assigned, and only
 * when it is non-null does ViewDataServiceFactory.QueryViewData build the view data at
 * requestedDepth, which is one level below the caller's depth and never below zero.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices {
	public class SetupInfoDataService : EntityViewDataServiceBase<SetupInfoData, Object> {
		/// <summary>
		/// Both locals are assigned null before their checks, so neither query runs and
		/// CurrentProductInfo and ExtendedProductInfo keep the values the view data already held;
		/// for depth 3 a nested call would receive 2.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session, SetupInfoData resultViewData, Object parentEntity, Object sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter) {

			/*
						CoreViewDataBaseGenerator.cs
					*/
			Int32 requestedDepth = Math.Max(0, depth - 1);


			/*
						query$AssignObjectifListReferenceProperty.cs
					*/
			/*Declaration*/
			Object referencedEntity = null;
			/*Query*/referencedEntity = null;
			/*
						query$AssignLazyLoadedSubObject.cs
					*/
			if (referencedEntity != null) {
				/*property*/resultViewData.CurrentProductInfo  = /*resultingIndirection*/ViewDataServiceFactory/*resultingIndirection*/.QueryViewData<ProductInfoData>(
						session, 
						/*referencedEntity*/referencedEntity, 					
							requestedDepth, 
						filter
				
						);
				}
						
						/*
						query$AssignLazyLoadedSubObject.cs
					*/
			/*
						query$AssignObjectifListReferenceProperty.cs
					*/
			/*Declaration*/
			Object referencedEntity1 = null;
			/*Query*/referencedEntity1 = null;
			/*
						query$AssignLazyLoadedSubObject.cs
					*/
			if (referencedEntity1 != null) {
				/*property*/resultViewData.ExtendedProductInfo  = /*resultingIndirection*/ViewDataServiceFactory/*resultingIndirection*/.QueryViewData<ProductInfoData>(
						session, 
						/*referencedEntity1*/referencedEntity1, 					
							requestedDepth, 
						filter
				
						);
				}
						
						/*
						CoreViewDataBaseGenerator.cs
					*/

		}

	
	}
}
