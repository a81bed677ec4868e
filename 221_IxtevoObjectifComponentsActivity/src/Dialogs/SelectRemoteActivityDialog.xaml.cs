/*
 * The constructor only builds the dialog's XAML-defined visual tree through InitializeComponent;
 * this part of the partial class adds no state or behaviour.
 */
using System.Windows;
using System.Windows.Controls;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Dialogs
{
    public partial class SelectRemoteActivityDialog
    {
        public SelectRemoteActivityDialog()
        {
            InitializeComponent();
        }
    }
}
