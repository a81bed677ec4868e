/*
 * Holds the string names of three code fields: the body and the sections before and after it.
 */
namespace Ixtevo.Objectif.Components.UtilsComponent.ModelTransformationUtils.Const {

  public abstract class CODEFIELD {
    public const string BODY = "Body";
    public const string BEFOREBODY = "BeforeBody";
    public const string AFTERBODY = "AfterBody";
  }
}
