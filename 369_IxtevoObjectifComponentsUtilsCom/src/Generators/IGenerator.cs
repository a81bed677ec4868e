/*
 * Declares the generate, find, create, update and remove steps of a model-element generator.
 */
namespace Ixtevo.Objectif.Components.UtilsComponent.ModelTransformationUtils.Generators {

  public interface IGenerator {
    void Generate();
    bool Exists();
    void LocateTarget();
    void Update();
    void Remove();
    void Create();
  }
}
