using Ixtevo.RiaFramework.RiaResources;

// The client's XamlResourceLoader creates and runs this initializer at start: it gives WordViewService its
// document generator and loader. The part has no view of its own to register, so no dictionary is named.
[assembly: ResourceExtension(ResourceExtensionType.UiExtension,
    ResourceInitializerFullName = "Ixtevo.Objectif.Components.WordComponent.WordXaml.WordXamlInitializer", ContextMenuConfigurationPath = "ContextMenuConfiguration.xml")]
