/*
 * Error payload holding a message, a localization key and a nested error of the same type, so
 * errors can chain.
 */
namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesInterface.DataTransfer
{
    internal class CognitiveServicesErrorResponse
    {
        public string Message { get; set; }
        public string LocalizationKey { get; set; }
        public CognitiveServicesErrorResponse NestedError { get; set; }
    }
}
