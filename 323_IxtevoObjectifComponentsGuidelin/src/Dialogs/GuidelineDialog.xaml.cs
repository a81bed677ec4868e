/*
 * Window code-behind that only loads its XAML-defined content through InitializeComponent.
 */
using System.Windows;

namespace Ixtevo.Objectif.Components.GuidelineComponent.GuidelineXaml.Dialogs;

public partial class GuidelineDialog : Window
{
    public GuidelineDialog()
    {
        InitializeComponent();
    }
}
