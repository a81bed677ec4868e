/*
 * Holds a general message and an exception message from an error response.
 */
using Newtonsoft.Json;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiServices.Transferdata
{
    public class ExceptionResponseData
    {
        public string Message { get; set; }

        public string ExceptionMessage { get; set; }
    }
}
