using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
	public static class IParameterExtension
	{
		/// <summary>
		/// Returns the textual type representation of this parameter.
		/// </summary>
		public static string GetTypeAsString(this IParameter parameter)
		{
			// The type text depends on the language assigned to the parameter, so the same
			// parameter can render differently per language.
			ILanguage language = LC.GetLanguage(parameter.GetAssignedLanguage());
			return LC.GetLanguageComponentsServerWrapper().GenerateType(language, parameter);
		}

		/// <summary>
		/// Returns only the name part of the type representation as it is used for model specific names that are based on the parameter's type.
		/// </summary>
		public static string GetTypeName(this IParameter parameter)
		{
			ILanguage language = LC.GetLanguage(parameter.GetAssignedLanguage());
			return LC.GetLanguageComponentsServerWrapper().GetTypeName(language, parameter);
		}

	}
}
