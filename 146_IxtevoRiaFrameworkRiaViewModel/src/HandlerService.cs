/*
 * Passes straight through to CommandsAndHandlersAndExtensionsService to get the view model
 * handlers, adding no logic of its own.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaAssemblyService;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
namespace Ixtevo.RiaFramework.RiaViewModel
{
	public static class HandlerService
	{
		public static IEnumerable<BaseSemanticStateMachine> GetViewModelHandlers()
		{
			return CommandsAndHandlersAndExtensionsService.GetViewModelHandlers();
		}
	}
}
