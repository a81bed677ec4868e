namespace Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums
{
    /// <summary>
    /// Defines the conditionoperatorkind of the ValidationCondition
    /// </summary>
    public enum ConditionOperatorKind
    {
        /// <summary>
        /// Used indicate operator is equality.
        /// </summary>
        Equality,
        /// <summary>
        /// Used indicate operator is inequality.
        /// </summary>
        Inequality,
        None
    }
}
