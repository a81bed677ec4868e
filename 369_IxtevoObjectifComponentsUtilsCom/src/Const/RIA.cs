/*
 * Holds one string constant, Extension, used as a detail-view query path.
 */
namespace Ixtevo.Objectif.Components.UtilsComponent.ModelTransformationUtils.Const {
  public abstract class RIA {

    // Pattern-Transformationsspezifisch
    public const string DETAIL_VIEW_QUERY_PATH = "Extension";
  }
}
