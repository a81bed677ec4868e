using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Interfaces
{
    /// <summary>
    /// Common placeholder access for templates. Both value placeholders and property placeholders
    /// are exposed read-only.
    /// </summary>
    public interface ITemplateBaseViewModel
    {
        long InstanceId { get; }
        ReadOnlyObservableCollection<ConfigurationPlaceholderViewModel> Placeholders { get; }
        ReadOnlyObservableCollection<ConfigurationPropertyViewModel> PropertyPlaceholders { get; }
        IList<IConfigurationPlaceholderItemViewModel> GetConfigurationPlaceholders();
    }
    /// <summary>
    /// A single placeholder value that the user is asked to fill in.
    /// </summary>
    public interface IConfigurationPlaceholderItemViewModel
    {
        long InstanceId { get; }
        /// <summary>
        /// Der Platzhaltername, der textuell ersetzt werden soll.
        /// </summary>
        string Name { get; set; }
        /// <summary>
        /// Position is settable, so callers can change the order of the items.
        /// </summary>
        long Position { get; set; }
        /// <summary>
        /// Die Aufforderung für den Nutzer, diesen Wert anzugeben.
        /// </summary>
        string Question { get; }
        /// <summary>
        /// Die Hilfe für den Nutzer, wie dieser Wert auszufüllen ist.
        /// </summary>
        string ToolTip { get; }
    }
}
