using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.UtilsComponent.ModelTransformationUtils {
  /// <summary>
  /// The counterpart of ITypeMapper, mapping technical type names back to model types.
  /// </summary>
  public interface IReverseTypeMapper {
    // reverse mapping from technical types back to semantic types

    MappedLanguage Language { get; }

    // reverse mapping from an Entity type to a semantic type
    IType GetSemanticType(Project project, string qualifiedTechnicalTypeName);

    // reverse mapping from an Entity type to a semantic type with following variant created from previous target type
    IType GetSemanticType(IType semanticType);
  }
}
