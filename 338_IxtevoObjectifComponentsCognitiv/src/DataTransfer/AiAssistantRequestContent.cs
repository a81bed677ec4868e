/*
 * Carries the settings and inputs for one AI-assistant call and renders them as readable text for
 * logs. ToString prints each field on its own line and tab-indents each chain-of-thought entry. It
 * reformats Context as indented JSON when that text parses as JSON.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesInterface.DataTransfer
{
    public class AiAssistantRequestContent
    {
        public string Endpoint { get; set; }
        public string ApiKey { get; set; }
        public string ApiVersion { get; set; }
        public string AssistantName { get; set; }
        public string DeploymentModel { get; set; }
        public string Instruction { get; set; }
        public string AssistantId { get; set; }
        public string ThreadId { get; set; }
        public string PreviousResponseId { get; set; }
        public string Context { get; set; }
        public string ResponseFormat { get; set; }

        public IEnumerable<string> ChainOfThoughts { get; set; }
        /// <summary>
        /// Text dump for logs; the ApiKey value is masked.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Endpoint: " + this.Endpoint);
            // A null or empty key is printed as it is; any other value, even whitespace, is
            // replaced by ***.
            sb.AppendLine("ApiKey: " + (string.IsNullOrEmpty(this.ApiKey) ? this.ApiKey : "***"));
            sb.AppendLine("ApiVersion: " + this.ApiVersion);
            sb.AppendLine("AssistantName: " + this.AssistantName);
            sb.AppendLine("DeploymentModel: " + this.DeploymentModel);
            sb.AppendLine("AssistantId: " + this.AssistantId);
            sb.AppendLine("ThreadId: " + this.ThreadId);
            sb.AppendLine("PreviousResponseId: " + this.PreviousResponseId);
            sb.AppendLine();
            sb.AppendLine("Instruction: " + this.Instruction);
            sb.AppendLine();
            sb.AppendLine("ChainOfThoughts:");
            foreach (string cot in this.ChainOfThoughts)
            {
                sb.AppendLine("\t" + cot);
            }
            sb.AppendLine();
            try
            {
                // Round-trips the text through Json.NET to re-indent it; text that fails to parse
                // is appended unchanged by the catch below.
                var jsonCtx = Newtonsoft.Json.JsonConvert.SerializeObject(Newtonsoft.Json.JsonConvert.DeserializeObject(this.Context), Newtonsoft.Json.Formatting.Indented);
                sb.AppendLine("Context: " + jsonCtx);
            }
            catch (Exception)
            {
                sb.AppendLine("Context: " + this.Context);
            }
            sb.AppendLine();
            sb.AppendLine("ResponseFormat: " + this.ResponseFormat);
            return sb.ToString();
        }
    }
}
