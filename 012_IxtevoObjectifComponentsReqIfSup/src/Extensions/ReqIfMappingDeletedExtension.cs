/*
 * When a ReqIF mapping is deleted, sets the mapping of each exchange that uses it to null, so no
 * exchange keeps pointing at the removed mapping.
 */
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.Extensions
{
	public class ReqIfMappingDeletedExtension : EntityWrapperExtensionBase<ReqIfMapping>
	{
		public override EntityExtensionType GetExtensionType()
		{
			return EntityExtensionType.OnDelete;
		}

		public override void OnDelete(RiaSession session, ReqIfMapping entity)
		{
			foreach (ReqIfExchange reqIfExchange in entity.ReqIfExchanges)
			{
				reqIfExchange.ReqIfMapping = null;
			}
		}
	}
}
