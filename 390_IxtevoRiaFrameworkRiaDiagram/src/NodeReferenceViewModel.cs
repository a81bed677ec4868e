using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.RiaFramework.RiaDiagram
{
    /// <summary>
    /// Viewmodel for access to node references
    /// </summary>
    public abstract class NodeReferenceViewModel : ValidatingViewModel
    {
        /// <summary>
        /// Abstract Node Id property "NodeId"
        /// </summary>
        public abstract EntityId NodeId { get; set; }
    }
}
