using Ixtevo.RiaFramework.RiaViewModel;

// The client loads this part's dictionary by its pack URI (App.SetMandatoryXamlResources); its XamlResourceLoader
// reads the configurations this attribute names from the part's embedded resources.
[assembly: ConfigurationExtension(ContextMenuConfigurationPath = "ContextMenuConfiguration.xml")]
