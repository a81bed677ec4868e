/*
 * Exposes a fixed reserved database identifier as a shared static value.
 */
namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseCommon { 
	public class ReservedDatabaseIds { 
		/// <summary>
		/// Private so callers only read the static field.
		/// </summary>
		private ReservedDatabaseIds() { } 
		
		public static readonly long DatabaseSchemaEntryId = 1;
	}
}
