namespace Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Responses
{
}
