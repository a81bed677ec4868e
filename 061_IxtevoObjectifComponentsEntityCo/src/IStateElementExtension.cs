/*
 * Tells whether a state element is a pseudo-state whose stereotype is named "AnyState"; any other
 * element type, or a pseudo-state with no stereotype, yields false.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    public static class IStateElementExtension
    {
        private const string AnyStateStereoTypeName = "AnyState";

        public static bool IsAnyState(this IStateElement contextStateElement)
        {
            var pseudoState = contextStateElement as PseudoState;
            if (pseudoState != null)
            {
                return pseudoState.StereoType?.Name == AnyStateStereoTypeName;
            }

            return false;
        }
    }
}
