/*
 * Base for view models: FirePropertyChanged raises PropertyChanged with the given property name,
 * and only does so when at least one handler is subscribed.
 */
using System.ComponentModel;

// ReSharper disable once CheckNamespace
namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.ViewModels
{
    public class ObservableObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void FirePropertyChanged(string changedPropertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(changedPropertyName));
            }
        }
    }
}
