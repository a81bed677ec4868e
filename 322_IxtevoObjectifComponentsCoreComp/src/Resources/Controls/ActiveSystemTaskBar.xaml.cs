/*
 * Code-behind for a user control with no logic of its own; the constructor only builds the content
 * declared in the paired XAML, so layout and bindings all come from markup.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Resources.Controls
{
    using RiaFramework.RiaViewModel;
    using System.Windows;
    using System.Windows.Controls;
    using CoreComponent.CoreViewModels;
    using RiaFramework.RiaViewData.RiaConversation;
    using RiaFramework.RiaViewModel.Commands;
    using UserInterfaceComponent.UiCore.Resources.Controls;

    /// <summary>
    /// Interaction logic for ActiveSystemTaskbar.xaml
    /// </summary>
    public partial class ActiveSystemTaskBar : UserControl
    {
        #region Constructor

        public ActiveSystemTaskBar()
        {
            this.InitializeComponent();
        }
        #endregion
    }
}
