using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.PropertyComponent.Entities;
using Ixtevo.Objectif.Components.ObjectComponent.Entities;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers
{
	public partial class BlockValueTypeNode
	{
  }
}
