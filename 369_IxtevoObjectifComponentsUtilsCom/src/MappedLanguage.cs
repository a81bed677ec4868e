/*
 * Lists the three target languages a type mapper translates into.
 */
namespace Ixtevo.Objectif.Components.UtilsComponent.ModelTransformationUtils {

  public enum MappedLanguage {
    JAVA,
    CSHARP,
    XSD
  }
}
