namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Extensions
{
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
	using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

	public static class ExecutionKindExtension
	{
		/// <summary>
		/// returns the localization key with _CONTEXTORGANIZATION if organization is loaded, _CONTEXTPROGRAM if program is loaded
		/// or _CONTEXTPORTFOLIO if portfolio is loaded, otherwise just the default key is returned.
		/// </summary>
		/// <returns>the localization key inclusive context key if one part is loaded, otherwise just the default key</returns>
		public static string GetLocalizationKeyForActiveContext(this ExecutionKind executionKind)
		{
			var isOrgLoaded = WorkspaceService.GetActiveOrganization() != null;
			var isPortfolioLoaded = WorkspaceService.CurrentContextIsPortfolio();
			var isProgramLoaded = WorkspaceService.CurrentContextIsProgram();

			// For example, PlanningPeriod with a portfolio loaded gives
			// "ExecutionKind_PlanningPeriod_CONTEXTPORTFOLIO".
			string executionKindKey = "ExecutionKind_" + executionKind;

			// Organization takes precedence over program, and program over portfolio; only
			// ExecutionVariant gets the organization or program suffix.
			if (isOrgLoaded && executionKind == ExecutionKind.ExecutionVariant)
			{
				executionKindKey += "_CONTEXTORGANIZATION";
			}
			else if (isProgramLoaded && executionKind == ExecutionKind.ExecutionVariant)
			{
				executionKindKey += "_CONTEXTPROGRAM";
			}
			else if (isPortfolioLoaded && (executionKind == ExecutionKind.ExecutionVariant || executionKind == ExecutionKind.PlanningPeriod))
			{
				executionKindKey += "_CONTEXTPORTFOLIO";
			}

			return executionKindKey;
		}
	}
}
