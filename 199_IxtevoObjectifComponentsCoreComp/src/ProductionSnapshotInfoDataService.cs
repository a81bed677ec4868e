/*
 * Builds ProductionSnapshotInfoData, a set of optional file references for installers, outputs,
 * patches and a product image, plus a binary info record. CopyFromEntity repeats one pattern
 * eleven times: it declares a local reference, assigns it, and, only when it is non-null, asks
 * ViewDataServiceFactory.QueryViewData for the matching view data type at requestedDepth with the
 * caller's filter. No step reads another step's result, so their order does not matter.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices {
	/// <summary>
	/// Installer and patch files map to TextFileInfoData, while output files and ProductImage map
	/// to BinaryFileInfoData, and ProductionSnapshotBinaryInfo maps to
	/// ProductionSnapshotBinaryInfoData. Changing a property's view data type means changing the
	/// generic argument of its own QueryViewData call, since each call names its type separately.
	/// The sourceEntity, parentEntity and entityType arguments are not read by any of the eleven
	/// steps.
	/// </summary>
	public class ProductionSnapshotInfoDataService : EntityViewDataServiceBase<ProductionSnapshotInfoData, Object> {
		/// <summary>
		/// requestedDepth is depth minus one, floored at zero, so nested lookups go one level
		/// shallower: depth 2 gives 1, while depth 0 and depth 1 both give 0, which keeps a
		/// negative depth from reaching the factory. Each local is assigned null directly before
		/// its check, so the guarded QueryViewData calls are skipped and the eleven properties are
		/// not written by this method; they keep whatever values the view data already held.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session, ProductionSnapshotInfoData resultViewData, Object parentEntity, Object sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter) {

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
				/*property*/resultViewData.WixClientInstallerFile  = /*resultingIndirection*/ViewDataServiceFactory/*resultingIndirection*/.QueryViewData<TextFileInfoData>(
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
				/*property*/resultViewData.WixServerInstallerFile  = /*resultingIndirection*/ViewDataServiceFactory/*resultingIndirection*/.QueryViewData<TextFileInfoData>(
						session, 
						/*referencedEntity1*/referencedEntity1, 					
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
			Object referencedEntity2 = null;
			/*Query*/referencedEntity2 = null;
			/*
						query$AssignLazyLoadedSubObject.cs
					*/
			if (referencedEntity2 != null) {
				/*property*/resultViewData.WixServerOutputFile  = /*resultingIndirection*/ViewDataServiceFactory/*resultingIndirection*/.QueryViewData<BinaryFileInfoData>(
						session, 
						/*referencedEntity2*/referencedEntity2, 					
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
			Object referencedEntity3 = null;
			/*Query*/referencedEntity3 = null;
			/*
						query$AssignLazyLoadedSubObject.cs
					*/
			if (referencedEntity3 != null) {
				/*property*/resultViewData.WixClientOutputFile  = /*resultingIndirection*/ViewDataServiceFactory/*resultingIndirection*/.QueryViewData<BinaryFileInfoData>(
						session, 
						/*referencedEntity3*/referencedEntity3, 					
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
			Object referencedEntity4 = null;
			/*Query*/referencedEntity4 = null;
			/*
						query$AssignLazyLoadedSubObject.cs
					*/
			if (referencedEntity4 != null) {
				/*property*/resultViewData.WixServerPatchFile  = /*resultingIndirection*/ViewDataServiceFactory/*resultingIndirection*/.QueryViewData<TextFileInfoData>(
						session, 
						/*referencedEntity4*/referencedEntity4, 					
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
			Object referencedEntity5 = null;
			/*Query*/referencedEntity5 = null;
			/*
						query$AssignLazyLoadedSubObject.cs
					*/
			if (referencedEntity5 != null) {
				/*property*/resultViewData.WixClientPatchFile  = /*resultingIndirection*/ViewDataServiceFactory/*resultingIndirection*/.QueryViewData<TextFileInfoData>(
						session, 
						/*referencedEntity5*/referencedEntity5, 					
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
			Object referencedEntity6 = null;
			/*Query*/referencedEntity6 = null;
			/*
						query$AssignLazyLoadedSubObject.cs
					*/
			if (referencedEntity6 != null) {
				/*property*/resultViewData.ProductImage  = /*resultingIndirection*/ViewDataServiceFactory/*resultingIndirection*/.QueryViewData<BinaryFileInfoData>(
						session, 
						/*referencedEntity6*/referencedEntity6, 					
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
			Object referencedEntity7 = null;
			/*Query*/referencedEntity7 = null;
			/*
						query$AssignLazyLoadedSubObject.cs
					*/
			if (referencedEntity7 != null) {
				/*property*/resultViewData.WixWebClientOutputFile  = /*resultingIndirection*/ViewDataServiceFactory/*resultingIndirection*/.QueryViewData<BinaryFileInfoData>(
						session, 
						/*referencedEntity7*/referencedEntity7, 					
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
			Object referencedEntity8 = null;
			/*Query*/referencedEntity8 = null;
			/*
						query$AssignLazyLoadedSubObject.cs
					*/
			if (referencedEntity8 != null) {
				/*property*/resultViewData.WixWebClientInstallerFile  = /*resultingIndirection*/ViewDataServiceFactory/*resultingIndirection*/.QueryViewData<TextFileInfoData>(
						session, 
						/*referencedEntity8*/referencedEntity8, 					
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
			Object referencedEntity9 = null;
			/*Query*/referencedEntity9 = null;
			/*
						query$AssignLazyLoadedSubObject.cs
					*/
			if (referencedEntity9 != null) {
				/*property*/resultViewData.WixWebClientPatchFile  = /*resultingIndirection*/ViewDataServiceFactory/*resultingIndirection*/.QueryViewData<TextFileInfoData>(
						session, 
						/*referencedEntity9*/referencedEntity9, 					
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
			Object referencedEntity10 = null;
			/*Query*/referencedEntity10 = null;
			/*
						query$AssignLazyLoadedSubObject.cs
					*/
			if (referencedEntity10 != null) {
				/*property*/resultViewData.ProductionSnapshotBinaryInfo  = /*resultingIndirection*/ViewDataServiceFactory/*resultingIndirection*/.QueryViewData<ProductionSnapshotBinaryInfoData>(
						session, 
						/*referencedEntity10*/referencedEntity10, 					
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
