/*
 * Declares what a command view exposes for placing it in a context menu: a group name, typed
 * freely or picked from a read-only map of known groups to localized text, plus English and German
 * texts, a top-level flag and a weight.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Interfaces
{
    public interface IConfigurableContextMenuCommandView
    {
        string ContextMenuGroupName { get; set; }

        string EnglishLocalization { get; set; }

        string GermanLocalization { get; set; }

        bool IsTopLevelCommandInContextMenu { get; set; }

        Dictionary<string, string> KnownContextMenuGroupsWithLocalization { get; }

        string Localizations { get; set; }

        string Name { get; }

        EntityId StereoTypeId { get; }

        string SelectedKnownContextMenuGroupName { get; set; }

        long Weight { get; set; }
    }
}
