namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum ActivityRestrictionKind
    {
        AsSoonAsPossible,
        AsLateAsPossible,
        MustStartOn,
        MustFinishOn,
        StartNotEarlierThan,
        StartNotLaterThan,
        FinishNotEarlierThan,
        FinishNotLaterThan
    }
}
