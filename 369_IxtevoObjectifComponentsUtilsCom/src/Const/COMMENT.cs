namespace Ixtevo.Objectif.Components.UtilsComponent.ModelTransformationUtils.Const {

  public abstract class COMMENT {

    // To comment one or more lines (no #region).
    public const string LINECOMMENT = "// ";

    // Constants expectedly needed in PIM2PSM transformations to fill the users code with initial content to snatch to.
    // These are usually used in begin- and en-region comments as part of Writer template files.
    // The constants & comments basically tell the user to leave this piece of code untouched, because it deals with generation issues
    // In general, it is recommended to encapsulate own code within methods.
    // Example usage, see test project TS1

    // -- region-based CODE GENERATING
    public const string CODE_BEGINREGION_GENERATED = "#region Generated code. Do not edit. Modifications will be lost.";
    public const string CODE_ENDREGION_GENERATED = "#endregion Generated Code.";

    // Generates a range of code, in which at beginning an end no code is generated or modified.
    public static string CODE_INTENDED_FOR_MODIFICATION {
      get {
        return "// Code intended for manual modification. Modifications will be preserved.";
      }
    }

    // Generates a range of code, totally managed by UML generator, user should not touch this.
    public static string CODE_FULLY_GENERATED_NO_EDIT {
      get { 
        return "// Fully generated code. Do not edit. Modifications will be lost.";
      }
    }

    // Generates a range of code, totally managed by UML generator, user should not touch this.
    public static string CODE_GENERATED_BEGIN {
      get {
        return "// Begin of generated code. Do not edit. Modifications will be lost.";
      }
    }

    // Generates a range of code, totally managed by UML transformer, user should not touch this.
    public static string CODE_GENERATED_END {
      get {
        return "// End of generated code.";
      }
    }

    public static string CODE_NO_EDITING_NECESSARY {
      get {
        return "// Generated code. Editing should be unnecessary. Modifications will be preserved.";
      }
    }

    // Put this into target method or other auto-generated code to alert automatically initialized code-fields
    public static string TODO_REMOVE_WARNING_AFTER_REVIEW {
      get { 
        return "// TODO: remove warning statement after manual code review.";
      }
    }

    // Put this into target method or other auto-generated code to alert automatically initialized code-fields
    public static string TODO_REMOVE_WARNING_AFTER_COMPLETING_IMPLEMENTATION {
      get {
        // See also MND_Codegen/STE_Common/Const/WARNING.cs
        return "// TODO: Remove warning statement after completing implementation";
      }
    }

    // Put this into target method if it is somehow generated and need extension to yield valid output.
    public static string TODO_IMPLEMENT_CREATE_TARGET {
      get { 
        return "// TODO: Implement creation of target element, set attribute 'target' to non-null value.";
      }
    }

    // Textbausteine
    public static string TODO_MANDATORY {
      get { return "// TODO [MANDATORY]: "; }
    }
    public static string TODO_OPTIONAL {
      get { return "// TODO [OPTIONAL]: "; }
    }
    public static string TODO_PLAIN {
      get { return "// TODO: "; }
    }
    public static string TODO_SPACE {
      get { return "//       "; }
    }

    public static string HOWTO_REGENERATE_CODE {
      get {
        return "// To have this code regenerated, erase all content and rerun transformation.";
      }
    }
  }
}
