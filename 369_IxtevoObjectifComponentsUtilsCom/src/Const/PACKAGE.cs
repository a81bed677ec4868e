namespace Ixtevo.Objectif.Components.UtilsComponent.ModelTransformationUtils.Const {
  /// <summary>
  /// Package names looked up in the model. Each name appears with and without an underscore, and
  /// both forms must be checked when finding a package.
  /// </summary>
  internal abstract class PACKAGE {
    // fixed version of model, not editor dependent
    public const string SEMANTICTYPES = "SemanticTypes";
    // dev version of model, editor dependent
    public const string SEMANTIC_TYPES = "Semantic_Types";
    // fixed version of model, not editor dependent
    public const string FACHLICHEDATENTYPEN = "FachlicheDatentypen";
    // dev version of model, editor dependent
    public const string FACHLICHE_DATENTYPEN = "Fachliche_Datentypen";
  }
}
