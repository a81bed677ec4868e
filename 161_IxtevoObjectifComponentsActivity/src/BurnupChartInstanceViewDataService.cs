/*
 * Maps burn-up chart entities to their view data and supplies them as extra children of a system
 * package view. CopyFromEntity fills the view data from an existing entity, or with only an owner
 * id when there is no entity. LoadExtendingEntities pairs each chart found under a package with
 * the view data type used to display it.
 */
using System; 
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas; 
using Ixtevo.Objectif.Components.EntityComponent.Entities; 
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions; 
using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers; 
using Ixtevo.RiaFramework.RiaServiceInterface; 
using Ixtevo.RiaFramework.RiaServices; 
using Ixtevo.RiaFramework.RiaViewData; 

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    /// <summary>
    /// The view data service for view data BurnupChartInstanceViewData
    /// </summary>
	public class BurnupChartInstanceViewDataService : EntityViewDataServiceBase<BurnupChartInstanceViewData, BurnupChartInstance>
	{
		/// <summary>
		/// The owner id comes from the chart's package when it is set. With no source entity it
		/// falls back to the parent entity, so the view data still carries an owner.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session, BurnupChartInstanceViewData resultViewData, object parentEntity, BurnupChartInstance sourceEntity, Type entityType, int depth, IEnumerable<RiaFramework.RiaFilter.Filter> filter) 
		{ 

			 
			if (sourceEntity != null)
			{
				resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
			} 
			if (sourceEntity != null)
			{ 
				resultViewData.Name = sourceEntity.Instance.Name; 
				if (sourceEntity.Instance.StereoType != null) 
				{
					resultViewData.StereoTypeId = session.GetEntityId(sourceEntity.Instance.StereoType); 
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name; 
				} 
				if (sourceEntity.Package != null) 
				{
					resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.Package); 
				} 
				 
			} 
			else 
			{
				if (parentEntity != null)
				{ 
					resultViewData.OwnerEntityId = session.GetEntityId(parentEntity); 
				} 
			} 
			 
		}		
		
		/// <summary>
		/// Declared static new, so it hides the base class method with the same signature instead
		/// of overriding it. As an iterator, its test runs only when the result is enumerated. Any
		/// other view data type, extension point or non-package parent yields an empty sequence.
		/// </summary>
		public static new IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, Object parentEntity, IEnumerable<RiaFramework.RiaFilter.Filter> filter) 
		{
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData" && extensionPointName == "AdditionalChildren" && parentEntity is IPackage)
			{
				foreach (object value in GetItems<BurnupChartInstance>(session, ((IPackage)parentEntity).GetBurnupCharts(session), "BurnupCharts", filter))
				{
					yield return new KeyValuePair<object, Type>(value, typeof(BurnupChartInstanceViewData));
				} 
			}
				
		}
		
    }
}
