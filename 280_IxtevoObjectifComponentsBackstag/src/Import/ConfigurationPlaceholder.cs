/*
 * A configuration item that pairs a placeholder Name with its ReplacementName.
 */
namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.Import
{
    public class ConfigurationPlaceholder : ConfigurationItem
    {
        public string Name { get; set; }

        public string ReplacementName { get; set; }
    }
}
