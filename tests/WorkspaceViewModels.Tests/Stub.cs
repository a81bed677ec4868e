using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

namespace WorkspaceViewModels.Tests
{
    /// <summary>
    /// Stands in for one of the client's service interfaces: records the calls, keeps what is set,
    /// answers each member with the value the test gave it (or its type's default). The client's
    /// main window (077's ApplicationView, WPF, which Mono does not load) sets the real ones.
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
}
