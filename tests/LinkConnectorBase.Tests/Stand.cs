using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

namespace LinkConnectorBase.Tests
{
    /// <summary>
    /// Stands in for one interface of the client's environment: the named members answer
    /// as given (out and ref arguments as the answer leaves them), any other member throws.
    /// </summary>
    public class Stand<T> : RealProxy
    {
        private readonly Dictionary<string, Func<object[], object>> _answers = new Dictionary<string, Func<object[], object>>();

        private Stand() : base(typeof(T)) { }

        public static T With(params (string Member, Func<object[], object> Answer)[] answers)
        {
            var stand = new Stand<T>();
            foreach (var (member, answer) in answers)
                stand._answers[member] = answer;
            return (T)stand.GetTransparentProxy();
        }

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            if (!_answers.TryGetValue(call.MethodName, out var answer))
                return new ReturnMessage(new NotSupportedException(call.MethodName), call);
            var args = call.Args;
            var result = answer(args);
            return new ReturnMessage(result, args, args.Length, call.LogicalCallContext, call);
        }
    }
}
