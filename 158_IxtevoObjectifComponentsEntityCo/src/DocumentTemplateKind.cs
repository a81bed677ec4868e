/*
 * Kinds of document template: base template, template, or form screen details.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum DocumentTemplateKind
    {
        BaseTemplate,
        Template,
        FormScreenDetails
    }
}
