namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands {

    /// <summary>
    /// Menu slots of the activity dialog commands; each name carries its position.
    /// </summary>
    public static class CommandPosition {
        public const long X200_2ndCommandGroup_CloseDialog = 200;
        public const long X400_1stCommandGroup_Save = 400;
        public const long X500_1stCommandGroup_SaveAndNew = 500;
        public const long X600_1stCommandGroup_SelectComponent = 600;
        public const long X700_2ndCommandGroup_Create = 700;
        public const long X800_2ndCommandGroup_DeleteComponent = 800;
        public const long X1900_HistoryCommand_ExportProjectPlan = 1900;
    }
}
