namespace Ixtevo.Objectif.Components.UtilsComponent.ModelTransformationUtils {

  // Defines the kind of variation which shall be applied to new target elements.
  // All of these values shall appear to the user as settable configuration values.
  enum EssentialVariationKind {
    // Generate only specialized client/external View types (Command Mapping only permitted with SubClassGeneration)
    EssentialViewTypeVariations,

    // Generate only management entity types (Command Mapping permitted with and without SubClassGeneration)
    EssentialEntityTypeVariations,

    // Generate variations independently from Commands or UI (e.g. entities, enums, services, views);
    // in addition to SubClassGeneration, variations are enhanced for Commands Context objects.
    EssentialCmdContextViewTypeVariations,

    // additionally variations for Commands Input objects.
    EssentialCmdInputViewTypeVariations,

    // additionally variations for Commands Next objects.
    EssentialCmdNextViewTypeVariations,
  }
}
