/*
 * A remotable base class whose null lifetime service keeps remoting proxies to its instances from
 * lease-expiring.
 */
using System;

namespace Ixtevo.Objectif.Components.ServiceComponent.ProductlineServer
{
    public class MarshalByRefObjectWithInfiniteLifetime : MarshalByRefObject
    {
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
