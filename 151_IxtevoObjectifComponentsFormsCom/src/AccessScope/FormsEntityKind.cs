namespace Ixtevo.Objectif.Components.FormsComponent.FormsServices.AccessScope
{
    /// <summary>
    /// Whether a form's context entity is an element or a relationship.
    /// </summary>
    public enum FormsEntityKind
    {
        Element,
        Relationship
    }
}
