/*
 * Names the JSON files used in extension export and import: the extension config, the request and
 * response schema configs, and the two schemas. It also holds the root folder name of a deployment
 * package.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.ExportImport
{
  internal static class ExtensionExportImportConstants
  {
    public const string ExtensionConfigFilePath = @"ExtensionConfig.json";
    public const string RequestSchemaConfigFilePath = @"RequestSchemaConfig.json";
    public const string ResponseSchemaConfigFilePath = @"ResponseSchemaConfig.json";
    public const string RequestSchemaFilePath = @"RequestSchema.json";
    public const string ResponseSchemaFilePath = @"ResponseSchema.json";
    public const string ExtensionDeploymentPackageRootPath = @"Source";
  }
}
