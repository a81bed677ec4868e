/*
 * Outcome of a configuration check; NotConfigured, being zero, is the default value.
 */
namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.Enums {

    public enum ConfigurationStatus {
        NotConfigured = 0,
        ConfigurationValid = 1,
        ConfigurationInvalid = 2,
    }
}
