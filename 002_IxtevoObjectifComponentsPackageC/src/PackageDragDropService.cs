/*
 * Serves the "AddNewItemToSourceFile" command. ExecuteCommand dispatches on the operation id. The
 * handler adds each dropped class to a source file as a new FileItem, skipping classes the file
 * already contains.
 */
using System;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageServices
{
	public class PackageDragDropService : IModelService
	{
		public ViewData AddNewItemToSourceFile(RiaSession session, object contextEntity, System.Collections.Generic.IEnumerable<ViewData> inputViewDatas, System.Collections.Generic.IEnumerable<Filter> filter)
		{
			// Any context other than a SourceFile is ignored. The method returns null in every
			// case.
			if (contextEntity is SourceFile)
			{
				var context = contextEntity as SourceFile;
				foreach (var viewData in inputViewDatas)
				{
					// Each input is looked up by its entity id, and entries that do not resolve to
					// an IClass are skipped.
					var entity = EntityService.QueryEntity(session, viewData.EntityId) as IClass;
					if (entity != null)
					{
						// A class already referenced by an item in this file is not added again,
						// so repeated drops create no duplicates.
						if (context.SourceFileItems.Any(item => item.Element == entity) == false)
						{
							var newItem = new FileItem();
							newItem.SourceFile = context;
							newItem.Element = entity;
							// The position is the item count at this moment, which places the item
							// at the end. With 3 existing items, the new item gets position 3.
							newItem.Position = context.SourceFileItems.Count;
							session.SaveOrUpdate(newItem);
						}
					}
				}
			}

			return null;
		}

        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, System.Collections.Generic.IEnumerable<ViewData> inputViewDatas, System.Collections.Generic.IEnumerable<Filter> filter)
        {
            ViewData result = null;
            // The id must match exactly. Any other operation id throws with the id in the message.
            if (operationId == "AddNewItemToSourceFile")
            {
                result = AddNewItemToSourceFile(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                throw new Exception(String.Format("Unknown operation id: {0}", operationId));
            }

            return result;
        }
	}
}
