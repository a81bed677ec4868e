/*
 * Declares an empty public class with no members in the product entity wrapper namespace.
 */
using System.Linq.Expressions;
using Ixtevo.RiaFramework.RiaServices;
using Entities = Ixtevo.Objectif.Components.EntityComponent.Entities;
using RiaEntityAttributes = Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductEntityWrappers
{
	public class StateMachineEvents
	{
	}
}
