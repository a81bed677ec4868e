using System.Windows;

// The default styles of the part's controls (each sets DefaultStyleKey to its own type) stand in its Themes/generic.xaml.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
