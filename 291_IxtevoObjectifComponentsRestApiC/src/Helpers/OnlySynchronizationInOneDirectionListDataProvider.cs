/*
 * Supplies the synchronization directions that a one-way choice may offer.
 */
namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels.Helpers
{
	using System.Collections.Generic;
	using System.Linq;
	using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas.Constants;

	public class OnlySynchronizationInOneDirectionListDataProvider
	{
		/// <summary>
		/// Every synchronization direction except Both, in enum order.
		/// </summary>
		public IEnumerable<RestApiSynchronizationDirection> GetValues()
		{
			// ToList gives each call its own list instead of a deferred query over the enum
			// values.
			return System.Enum.GetValues(typeof(RestApiSynchronizationDirection)).Cast<RestApiSynchronizationDirection>()
				.Where(v => v != RestApiSynchronizationDirection.Both).ToList();
		}
	}
}
