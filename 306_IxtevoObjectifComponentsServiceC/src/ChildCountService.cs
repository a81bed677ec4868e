using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ServiceComponent.EntityViewDataServiceExtensions
{
	/// <summary>
	/// Keep ViewData for non aggregate root entities up to date
	/// </summary>
	public static class ChildCountService
	{
		/// <summary>
		/// Returns an empty GrandChildCounts, not an error, when counting fails.
		/// </summary>
		public static GrandChildCounts CountGrandChildElements(RiaSession session, 
			EntityId entityId, 
			ViewDataChildEntityInformation viewDataGrandChildEntityInformation)
		{
			GrandChildCounts grandChildCounts = new GrandChildCounts();
			CountGrandChildElements(session, entityId, viewDataGrandChildEntityInformation, grandChildCounts);

			return grandChildCounts;
		}

		private static void CountGrandChildElements(RiaSession session, EntityId entityId,
			ViewDataChildEntityInformation viewDataGrandChildEntityInformation, GrandChildCounts grandChildCounts)
		{
			// Any failure, including building the count service, is swallowed so the caller still
			// gets whatever was merged.
			try
			{
				var grandChildCountService = new GrandChildCountService(session, viewDataGrandChildEntityInformation);
				grandChildCounts.Merge(grandChildCountService.CountGrandChildElements(entityId));
			}
			catch (System.Exception)
			{
				//Do not return error because ViewData values are not base.
			}
		}
	}
}
