/*
 * Root data contract of the request types; it holds a string filter sequence, and the
 * parameterless constructor supplies an empty list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Ixtevo.RiaFramework.RiaServiceInterface
{
    [DataContract(Namespace = "http://ixteVo.de/RiaFramework/RiaServiceInterface")]
    public class Request
    {
        public Request() : this(new List<string> ())
        {
        }

        public Request(IEnumerable<string> filter)
        {
            Filter = filter;
        }

        [DataMember]
        public IEnumerable<string> Filter { get; set; }

        public override string ToString()
        {
            // Enumerates Filter to count it, so a null Filter throws, and a lazy sequence is
            // evaluated again on each call.
            return string.Format("Count Filter: {0}", Filter.Count());
        }
    }
}
