namespace Ixtevo.Objectif.Components.UtilsComponent.ModelTransformationUtils {
  /// <summary>
  /// A type mapper that maps both ways: semantic to technical types and back.
  /// </summary>
  public interface IBidirectionalTypeMapper : ITypeMapper, IReverseTypeMapper {
  }
}
