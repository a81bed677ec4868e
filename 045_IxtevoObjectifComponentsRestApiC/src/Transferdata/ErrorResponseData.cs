/*
 * Holds an error response's error name, description and numeric error code.
 */
using Newtonsoft.Json;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiServices.Transferdata
{
    public class ErrorResponseData
    {
        public string Error { get; set; }

        public string ErrorDescription { get; set; }

        public int ErrorCode { get; set; }
    }
}
