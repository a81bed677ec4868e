namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands
{
    /// <summary>
    /// Positions for the <see cref="Ixtevo.RiaFramework.RiaViewModel.Commands.CommandPositionAttribute"/>
    /// of the package commands; each name carries its position.
    /// </summary>
    public static class CommandPositionValues
    {
        public const int Primary_00100 = 100;
        public const int Primary_00300 = 300;
        public const int Primary_00400 = 400;
        public const int Primary_01000 = 1000;
        public const int Primary_01500 = 1500;
        public const int Primary_01800 = 1800;
        public const int Primary_01900 = 1900;
        public const int Primary_02000 = 2000;
        public const int Primary_02700 = 2700;
        public const int Secondary_400 = 400;
        public const int Secondary_500 = 500;
    }
}
