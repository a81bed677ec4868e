namespace Ixtevo.Objectif.Components.UtilsComponent.ModelTransformationUtils.Const {
  /// <summary>
  /// Names of user properties that record which transformation produced an element.
  /// </summary>
  public abstract class USERPROPERTY {

    // User property name und nummer für transformierte Elemente
    public const string TRANSFORMATIONNAME = "TransformationName";
    public const string TRANSFORMATIONVERSION = "TransformationVersion";

  }
}
