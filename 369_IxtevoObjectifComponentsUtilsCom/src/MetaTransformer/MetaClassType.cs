/*
 * Distinguishes UML and XSD metaclasses, with None for neither.
 */
namespace Ixtevo.Objectif.Components.UtilsComponent.ModelTransformationUtils.MetaTransformer {

  public enum MetaClassType {
    Uml,
    Xsd,
    None
  }
}
