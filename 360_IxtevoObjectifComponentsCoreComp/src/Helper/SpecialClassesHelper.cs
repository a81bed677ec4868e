/*
 * Holds a fixed map from special class names to ARGB colour strings with a leading '#', with four
 * names mapped to null, and hands out that same shared, mutable instance.
 */
using System.Collections.Generic;
namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper
{
	public static class SpecialClassesHelper
	{
		private static Dictionary<string, string> SpecialClasses = new Dictionary<string, string>()
		{
			{"BusinessService","#FFC9DC96"},
			{"BusinessView","#FF92938D"},
			{"BusinessEntity","#FF175183"},
			{"Interface", null},
			{"ModelService", null},
			{"Module", null},
			{"SemanticType", null},
		};

		public static Dictionary<string, string> GetSpecialClasses()
		{
			return SpecialClasses;
		}
	}


}
