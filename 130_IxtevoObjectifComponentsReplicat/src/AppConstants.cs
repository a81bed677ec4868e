namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDataServices
{
	/// <summary>
	/// Query depths the replication dialogs' services test for.
	/// </summary>
	public static class AppConstants
	{
		/// <summary>
		/// The depth of a view data read with its own children (one level below it).
		/// </summary>
		public const int RIA_EXPAND_DEPTH_1 = 1;
	}
}
