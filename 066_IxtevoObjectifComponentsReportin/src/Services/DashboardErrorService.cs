/*
 * Writes localized error messages for failed dashboard bundles, charts, KPIs and views to the
 * shared output. Each public method picks a localization key for the message prefix and passes it
 * to WriteErrorMessage. That method emits the prefix and then appends the inner message to the
 * same output entry.
 */
namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Services
{
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
	using Ixtevo.RiaFramework.RiaServiceInterface;
	using Ixtevo.RiaFramework.RiaViewModel;

	public static class DashboardErrorService
	{
		private const MessageType MESSAGE_TYPE = MessageType.Error;

		public static void WriteBundleErrorMessage(string calculationFullType, string innerMessage)
		{
			if (!string.IsNullOrEmpty(calculationFullType))
			{
				// A calculation type name is itself localized before use. A null or empty one
				// switches to the prefix key without a calculation.
				WriteErrorMessage(LocalizationService.Localize(calculationFullType), innerMessage, "DashboardErrorService_Exception_Bundle_PreMessage");
				return;
			}

			WriteErrorMessage(calculationFullType, innerMessage, "DashboardErrorService_Exception_Bundle_PreMessageWithOutCalc");
		}

		public static void WriteChartErrorMessage(string elementName, string innerMessage)
		{
			WriteErrorMessage(elementName, innerMessage, "DashboardErrorService_Exception_Chart_PreMessage");
		}

		public static void WriteKPIErrorMessage(string elementName, string innerMessage)
		{
			WriteErrorMessage(elementName, innerMessage, "DashboardErrorService_Exception_KPI_PreMessage");
		}

		public static void WriteViewErrorMessage(string elementName, string innerMessage)
		{
			WriteErrorMessage(elementName, innerMessage, "DashboardErrorService_Exception_View_PreMessage");
		}

		private static void WriteErrorMessage(string elementName, string innerMessage, string localizationPreMessage)
		{
			var preMessage = LocalizationService.Localize($"_MESSAGE_|{localizationPreMessage}|{elementName}");
			var localizedInnerMessage = LocalizationService.Localize(innerMessage);
			// When the inner message has no usable localization, meaning the result is null or
			// starts with @, the raw text is shown instead.
			if (localizedInnerMessage == null || localizedInnerMessage.StartsWith("@"))
			{
				localizedInnerMessage = innerMessage;
			}

			OutputProvider.Instance.AddMessage(MESSAGE_TYPE, preMessage + " ");
			OutputProvider.Instance.AddToLastMessage(MESSAGE_TYPE, localizedInnerMessage);
		}
	}
}
