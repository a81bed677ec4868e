/*
 * When a payment is due: proportionally, at the start, or at the end.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum PaymentDueKind
    {
        Proportional,
        Start,
        End
    }
}
