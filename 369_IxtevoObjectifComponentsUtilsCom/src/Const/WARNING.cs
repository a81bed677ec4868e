namespace Ixtevo.Objectif.Components.UtilsComponent.ModelTransformationUtils.Const {

  public abstract class WARNING {
    /// <summary>
    /// Written into generated code as a compiler directive, so every value produces a build warning
    /// until someone removes the line.
    /// </summary>
    private const string WARNTOKEN = "#warning ";

    // Put this into target method if it is somehow generated and need extension to yield valid output.
    public static string MANUAL_ACTION_REQUIRED {
      get {
        return WARNTOKEN + "[REQUIRED] Implementation requires manual editing to become working.";
      }
    }

    public static string MANUAL_REVIEW_REQUIRED {
      get {
        return WARNTOKEN + "[REQUIRED] Implementation requires manual review according to nearby comments.";
      }
    }

    public static string MANUAL_REVIEW_RECOMMENDED {
      get {
        return WARNTOKEN + "[OPTIONAL] Manual review of generated code is recommended.";
      }
    }
  }

}
