/*
 * Fills the diagram-selection dialog data with a Diagrams collection of ResultDiagramViewData,
 * which ViewDataServiceFactory.QueryViewDataCollection builds from a new empty List<Object> with
 * the caller's depth and filter.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices {
	public class SelectDiagramsDialogDataService : EntityViewDataServiceBase<SelectDiagramsDialogData, Object> {
		/// <summary>
		/// The source, parent and entity type arguments are not read, so every call builds the
		/// collection from the same empty input.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session, SelectDiagramsDialogData resultViewData, Object parentEntity, Object sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter) {
			Int32 requestedDepth = Math.Max(0, depth - 1);
			/*memberCsQuery/document/dataService.cs*/
			/*
					CoreViewDataBaseGenerator.cs
				*/

			/*
					query$ConvertToViewDataCollection.cs
				*/
			/*memberCsQuery/document/dataService.cs*/
			/*collectionReference*/
			resultViewData.Diagrams = /*
					query$IndirectObjectAssignment.cs
				*/ViewDataServiceFactory/*
					query$IndirectObjectAssignment.cs
				*/.QueryViewDataCollection<ResultDiagramViewData>(
				session, 
				/*query*/new List<Object>(),

				depth, 
				filter
				
				);
		

			
		}
	}
}
