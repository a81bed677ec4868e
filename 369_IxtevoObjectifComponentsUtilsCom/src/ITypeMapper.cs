using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.UtilsComponent.ModelTransformationUtils {

  /// <summary>
  /// Maps semantic model types to type names for the target language.
  /// </summary>
  public interface ITypeMapper {
    string GetTechnicalType(Project project, string qualifiedSemanticTypeName);

    // method that may be used from handling against the semantic type representation object
    string GetTechnicalType(IType semanticType);

    MappedLanguage Language { get; }
  }
}
