using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDataServices
{
	/// <summary>
	/// View data service for ViewType entities and ViewTypeViewData view data.
	/// </summary>
	public class ViewTypeViewDataService : EntityViewDataServiceBase<ViewTypeViewData, ViewType>
	{
		/// <summary>
		/// Copies properties from ViewType entity instance <paramref name="sourceEntity"/> to the corresponding ViewTypeViewData view data instance <paramref name="resultViewData"/>.
		/// </summary>
		/// <param name="session">
		///	The RIA session used to access the current database.
		/// </param>
		/// <param name="parentEntity">
		/// The parent entity of <paramref name="sourceEntity"/> or null if <paramref name="sourceEntity"/> is a root model object.
		/// </param>
		/// <param name="resultViewData">
		/// The view data instance whose properties are set to the corresponding property values of <paramref name="sourceEntity"/>.
		/// </param>
		/// <param name="sourceEntity">
		/// The ViewType entity instance whose property values are copied to the corresponding properties of <paramref name="resultViewData"/>.
		/// </param>
		/// <param name="entityType">
		/// The interface type used to browse the ViewType entity.
		/// </param>
		/// <param name="depth">
		/// The tree depth until which the tree should be browsed.
		/// </param>
		/// <param name="filter">
		/// An enumeration of filters to be applied to the view data to be queried from the <paramref name="sourceEntity"/>.
		/// </param>
		protected override void CopyFromEntity(RiaSession session, ViewTypeViewData resultViewData, object parentEntity, ViewType sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// The data is produced by a named dialog service command, not read from the entity
			// here, so the fields of this view data depend on that command's result.
			var result = ModelServiceFactory.ExecuteCommand(session, "Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryRiaServices.CustomizedViewTypeDialogService", "QueryViewTypeDialogData", sourceEntity, new ViewData[0], filter) as ViewTypeViewData;
			// If the command returns nothing or another type, resultViewData keeps its defaults
			// without any error.
			if (result != null)
			{
				resultViewData.Name = result.Name;
				resultViewData.Type = result.Type;
				resultViewData.ViewUuid = result.ViewUuid;
				// Child compositions are taken over as returned, without a new query at this
				// depth.
				resultViewData.ChildViewTypeCompositions = result.ChildViewTypeCompositions;
				resultViewData.FullyQualifiedName = result.FullyQualifiedName;
				resultViewData.ContextElementFullTypeName = result.ContextElementFullTypeName;
				resultViewData.ContextElementStereoTypeName = result.ContextElementStereoTypeName;
			}
		}
	}
}
