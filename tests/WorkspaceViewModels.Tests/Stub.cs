using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition;

namespace WorkspaceViewModels.Tests
{
    /// <summary>
    /// Stands in for one of the client's service interfaces: records the calls, keeps what is set,
    /// answers each member with the value the test gave it (or its type's default).
    /// </summary>
    public class Stub<T> : RealProxy where T : class
    {
        public readonly List<string> Calls = new List<string>();
        public readonly Dictionary<string, object> Values = new Dictionary<string, object>();

        public Stub() : base(typeof(T)) { }

        public T Object => (T)GetTransparentProxy();

        public Stub<T> With(string member, object value)
        {
            Values[member] = value;
            return this;
        }

        public override IMessage Invoke(IMessage message)
        {
            var call = (IMethodCallMessage)message;
            var method = (MethodInfo)call.MethodBase;
            Calls.Add(method.Name);
            object result = null;
            if (method.Name.StartsWith("set_"))
                Values[method.Name.Substring(4)] = call.Args[0];
            else if (!Values.TryGetValue(method.Name.StartsWith("get_") ? method.Name.Substring(4) : method.Name, out result)
                     && method.ReturnType.IsValueType && method.ReturnType != typeof(void))
                result = Activator.CreateInstance(method.ReturnType);
            return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
        }
    }

    /// <summary>Answers every localization key with the key itself.</summary>
    public class KeyLocalization : ILocalizationService
    {
        public object Localize(string localizationKey) => localizationKey;
        public object Localize(string localizationKey, bool returnDefaultValue) => localizationKey;
        public object Localize(string localizationKey, bool returnPlaceholder, bool returnUntranslatedValue) => localizationKey;
        public string BuildMessage(string desiredLocalizationKey) => desiredLocalizationKey;
        public string BuildMessage(string desiredLocalizationKey, string parameter) => desiredLocalizationKey;
        public string BuildMessage(string desiredLocalizationKey, string[] parameters) => desiredLocalizationKey;
        public string BuildMessage(string desiredLocalizationKey, List<string> parameters) => desiredLocalizationKey;
        public System.Globalization.CultureInfo GetCurrentCulture() => System.Globalization.CultureInfo.InvariantCulture;
    }
}
