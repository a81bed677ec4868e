/*
 * Code-behind for a resource dictionary, with a constructor that does nothing.
 */
using System.Windows;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Dialogs
{
    public partial class SelectRemoteProjectActivityView : ResourceDictionary
    {
        public SelectRemoteProjectActivityView()
        {
        }
    }
}
