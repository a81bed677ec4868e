namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiServices.AzureDevOps
{
	/// <summary>
	/// The class contains restapi plugin specific constants which are referenced in multiple places
	/// </summary>
	public static class RestApiConstants
	{
		/// <summary>
		/// Property type to retrieve the work item's id stored in Keystone.
		/// </summary>
		public const string PropertyType_Requirement_WorkItemId = "AzureWorkItemId";

		/// <summary>
		/// Property to reference the rest api plugin's current state
		/// </summary>
		public const string EntityProperty_IElement_CurrentState = "CurrentState";

		/// <summary>
		/// Property to reference the rest api element name when the element name does not comply with the ElementName convention in Keystone.
		/// </summary>
		public const string EntityProperty_IElement_Name = "Name";
	}
}
