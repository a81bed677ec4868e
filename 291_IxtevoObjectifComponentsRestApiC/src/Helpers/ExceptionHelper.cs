/*
 * Turns an exception, together with everything nested in it, into one localized message with one
 * line per exception.
 */
namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels.Helpers
{
	using System;
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

	static class ExceptionHelper
	{
		internal static string GetLocalizedExceptionsMessage(Exception exception)
		{
			string errorMessage = string.Empty;
			// An aggregate adds only its inner exceptions, each expanded recursively. For example,
			// inner exceptions A (which wraps B) and C give the lines A, B and C.
			if (exception is AggregateException)
			{
				foreach (var innerException in (exception as AggregateException).InnerExceptions)
				{
					if (!string.IsNullOrEmpty(errorMessage))
					{
						errorMessage += Environment.NewLine;
					}
					errorMessage += GetLocalizedExceptionsMessage(innerException);
                }
			}
			else
			{
				// The message is localized as it stands, and the inner exception chain follows on
				// new lines.
				errorMessage = LocalizationService.Localize(exception.Message, lookForLocalizationCode: false); 
			    if (exception.InnerException != null)
			    {
			        errorMessage += Environment.NewLine;
			        errorMessage += GetLocalizedExceptionsMessage(exception.InnerException);
			    }
			}
			return errorMessage;
		}

	}
}
