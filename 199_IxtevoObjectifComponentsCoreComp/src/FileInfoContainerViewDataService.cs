/*
 * Fills a file-info container view data with three collections: text, code and binary file infos.
 * Each one is produced by ViewDataServiceFactory.QueryViewDataCollection from a freshly created
 * empty List<Object>, with the caller's depth and filter passed through unchanged.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices {
	/// <summary>
	/// Typed on Object, so any kind of source entity is accepted.
	/// </summary>
	public class FileInfoContainerViewDataService : EntityViewDataServiceBase<FileInfoContainerViewData, Object> {
		/// <summary>
		/// The three collection assignments are independent and run in a fixed order, each passing
		/// the incoming depth as is. Because the source list is new and empty every time, the
		/// container's content does not depend on sourceEntity, parentEntity or entityType.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session, FileInfoContainerViewData resultViewData, Object parentEntity, Object sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter) {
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
			resultViewData.TextFileInfos = /*
					query$IndirectObjectAssignment.cs
				*/ViewDataServiceFactory/*
					query$IndirectObjectAssignment.cs
				*/.QueryViewDataCollection<TextFileInfoData>(
				session, 
				/*query*/new List<Object>(),

				depth, 
				filter
				
				);
		


			/*
					query$ConvertToViewDataCollection.cs
				*/

			/*
					query$ConvertToViewDataCollection.cs
				*/
			/*memberCsQuery/document/dataService.cs*/
			/*collectionReference*/
			resultViewData.CodeFileInfos = /*
					query$IndirectObjectAssignment.cs
				*/ViewDataServiceFactory/*
					query$IndirectObjectAssignment.cs
				*/.QueryViewDataCollection<CodeFileInfoData>(
				session, 
				/*query*/new List<Object>(),

				depth, 
				filter
				
				);
		


			/*
					query$ConvertToViewDataCollection.cs
				*/

			/*
					query$ConvertToViewDataCollection.cs
				*/
			/*memberCsQuery/document/dataService.cs*/
			/*collectionReference*/
			resultViewData.BinaryFileInfos = /*
					query$IndirectObjectAssignment.cs
				*/ViewDataServiceFactory/*
					query$IndirectObjectAssignment.cs
				*/.QueryViewDataCollection<BinaryFileInfoData>(
				session, 
				/*query*/new List<Object>(),

				depth, 
				filter
				
				);
		


			/*
					query$ConvertToViewDataCollection.cs
				*/

			
		}
	}
}
