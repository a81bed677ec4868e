using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;

using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers
{
	[Ixtevo.RiaFramework.RiaEntityAttributes.AllowedCopyMoveAction(Ixtevo.RiaFramework.RiaEntityAttributes.CopyMoveAction.Copy | Ixtevo.RiaFramework.RiaEntityAttributes.CopyMoveAction.Move)]
	public partial class StandardPortRealizesLink
	{ }
}
