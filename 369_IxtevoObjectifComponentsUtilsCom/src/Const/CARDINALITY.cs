/*
 * Holds the multiplicity strings for zero-or-one, exactly one, one-or-more and many, in UML range
 * notation.
 */
namespace Ixtevo.Objectif.Components.UtilsComponent.ModelTransformationUtils.Const {

  public abstract class CARDINALITY {

    public const string CARDINALITY_ZERO_ONE = "0..1";
    public const string CARDINALITY_ONE = "1";
    public const string CARDINALITY_ONE_MANY = "1..*";
    public const string CARDINALITY_MANY = "*";
  }
}
