namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Resources.Controls
{
    using RiaFramework.RiaViewModel;
    using System.Windows;
    using System.Windows.Controls;
    using CoreComponent.CoreViewModels;
    using RiaFramework.RiaViewData.RiaConversation;
    using RiaFramework.RiaViewModel.Commands;
    using CoreComponent.CoreViewModels.Commands.AssemblyCommands.VideoConference;
    using CoreComponent.CoreViewModels.Commands.ApplicationCommands;
    using UserInterfaceComponent.UiCore.ViewModelExtension.ViewModelEvent;
    using UserInterfaceComponent.UiCore.ViewModelExtension.ViewModelEvent.Core;
    using UserInterfaceComponent.UiCore.ViewModelExtension.DirtyLoading.Core;
    using UserInterfaceComponent.UiCore.ViewModelExtension.DirtyLoading;
    using UserInterfaceComponent.UiCore.Resources.Controls;

    /// <summary>
    /// Interaction logic for ActiveSystemTaskbar.xaml
    /// </summary>
    public partial class ActiveSystemTaskBar : UserControl
    {
        #region Constructor

        /// <summary>
        /// Only loads the markup; this control has no code-behind logic.
        /// </summary>
        public ActiveSystemTaskBar()
        {
            this.InitializeComponent();
        }
        #endregion
    }
}
