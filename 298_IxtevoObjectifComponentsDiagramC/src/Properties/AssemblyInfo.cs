using System.Windows;
using Ixtevo.RiaFramework.RiaViewModel;

// The client loads this part's dictionary by its pack URI (App.SetMandatoryXamlResources); its XamlResourceLoader
// reads the configurations this attribute names from the part's embedded resources.
[assembly: ConfigurationExtension(ContextMenuConfigurationPath = "ContextMenuConfiguration.xml")]

// The default styles of the part's diagram controls (their DefaultStyleKey) are in Themes/generic.xaml.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
