namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiServices.AzureDevOps
{
	/// <summary>
	/// The enumeration represents the rest api element's synchronisation results.
	/// </summary>
	public enum RestApiSynchronisationResultKind
	{
		/// <summary>
		/// A new rest api element was inserted
		/// </summary>
		Inserted,

		/// <summary>
		/// An existing rest api element was updated
		/// </summary>
		Updated,

		/// <summary>
		/// An existing rest api element did not change
		/// </summary>
		Unchanged,

		/// <summary>
		/// The rest api element was skipped da to an error
		/// </summary>
		SkippedDueToAnError,

		/// <summary>
		/// The rest api element was skipped due to the keystone import settings
		/// </summary>
		SkippedDueToTheImportSettings,

		/// <summary>
		/// An existing rest api element was deleted
		/// </summary>
		Deleted,

		/// <summary>
		/// No rest api element was available
		/// </summary>
		NoElements,

		/// <summary>
		/// A dependency can not be created for the synchronisation element
		/// </summary>
		CannotCreateDependsDependency
	}
}
