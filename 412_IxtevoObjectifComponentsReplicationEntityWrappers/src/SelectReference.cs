namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationEntityWrappers
{
	/// <summary>
	/// Which references a selection offers; Both offers all of them.
	/// </summary>
	public enum SelectReference
	{
		Both
	}
}
