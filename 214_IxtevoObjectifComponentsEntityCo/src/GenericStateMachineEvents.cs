/*
 * Holds two event-name constants and exposes them, in declaration order, as an enumerable
 * sequence.
 */
using System.Collections.Generic;

using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
	public class GenericStateMachineEvents
	{
		public const string STATEMACHINE_EVENT_OWNERCHANGED = "OwnerChanged";
		public const string STATEMACHINE_EVENT_IMPORTEDFROMFILE = "ImportedFromFile";
		
		/// <summary>
		/// Iterator property: each enumeration yields OwnerChanged and then ImportedFromFile,
		/// without storing a collection.
		/// </summary>
		public static IEnumerable<string> GenericStaticEvents

		{
			get
			{
				yield return STATEMACHINE_EVENT_OWNERCHANGED;
				yield return STATEMACHINE_EVENT_IMPORTEDFROMFILE;
			}
		}
	}
}
