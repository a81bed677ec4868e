namespace Ixtevo.Objectif.Components.UtilsComponent.ModelTransformationUtils.Const {

  /// <summary>
  /// Help context ids attached to menu entries and dialogs. The values must match the ids known to
  /// the help system, so changing one breaks the link to its help page.
  /// </summary>
  public abstract class HELPID {

    // Aufruf der Showcase-Transformationsanwendung
    public const int mddSOA_mnu_showPIMPSM = 130760;
    

    // Aufruf des Imports für WSDLs (Web Services vom Service Explorer)
    public const int mddSOA_dlg_importwebservice = 130780;

    // Flowmodell de # Prozessmodell
    public const int mddSOA_mnu_transform_processmodel = 130800;

    // Aufruf des Imports für BPEL (öffnet CLR-Window)
    public const int mddSOA_mnu_importwebservice = 130820;

    public const int mddSOA_mnu_transform_toservicemodel = 130880;

    public const int mddSOA_mnu_transform_towebservice = 130900;

    public const int mnu_transformBusinessModel = 120140;

    public const int mnu_transformServiceModel = 120145;

    public const int mnu_TransformPresentationModel = 120000;

    public const int mnu_transformEntityModelPersistence = 120285;

    public const int mnu_transformServiceModelPersistence = 120290;

    public const int mnu_transformProfileToCommands = 140000;

    public const int mnu_transformProfileToTransformation = 140010;
  }
}
