namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Constants
{
	/// <summary>
	/// Data service kinds of activity view datas, cast to the framework's DataServiceKind when set
	/// on a view data.
	/// </summary>
	public enum DataServiceKind
	{
		/// <summary>
		/// Rows of a version compare: they are built by their parent's compare and may no longer be
		/// in the project plan, so the framework refreshes them only through their parent.
		/// </summary>
		VersionCompare = Ixtevo.RiaFramework.RiaViewData.DataServiceKind.FromParent
	}
}
