/*
 * Removes every outgoing code reference of a code one at a time, through the code's own removal
 * method.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
	public static class NamedCodeExtension
	{
		public static void ClearCodeReferences(this ICode code)
		{
			foreach (var codeReference in code.FromCodeReferences)
			{
				code.RemoveItemFromFromCodeReferences(codeReference);
			}
		}
	}
}
