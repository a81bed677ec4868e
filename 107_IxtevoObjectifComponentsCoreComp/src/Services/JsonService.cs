/*
 * Thin static wrappers over Newtonsoft.Json's JsonConvert, with its default settings, for turning
 * any object into JSON and JSON back into T.
 */
using Newtonsoft.Json;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services
{
    public class JsonService
    {
        public static string ConvertToJson(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }
        public static T DeserializeObject<T>(string json)
        {
	        return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
