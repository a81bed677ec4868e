using Ixtevo.RiaFramework.RiaServices.ContextServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.ContextServices
{
	/// <summary>
	/// One context (project or organization, original or revision) in the element hierarchy
	/// cache: its id and the hierarchical owner id that the elements in it start with.
	/// </summary>
	public class ContextElementInfo
	{
		public long Id { get; set; }

		public string HierarchicalOwnerId { get; set; }

		public ContextKind ContextKind { get; set; }

		public EntityIdKind EntityIdKind { get; set; }
	}
}
