using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.RiaFramework.RiaViewModel;


namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Resources.Views
{
    public partial class CreateValueStreamsDialogConfirmView
    {
    }
}
