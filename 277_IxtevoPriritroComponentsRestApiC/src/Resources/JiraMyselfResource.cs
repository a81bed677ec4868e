/*
 * Checks whether the connection's credentials are accepted by requesting the current user from the
 * myself endpoint.
 */
using System;
using Ixtevo.Priritro.Components.RestApiComponent.JiraInterface.Communication;

namespace Ixtevo.Priritro.Components.RestApiComponent.JiraInterface.Resources
{
    public class JiraMyselfResource : JiraResourceBase
    {

        internal JiraMyselfResource(JiraConnection connection) 
            : base(connection)
        {
        }

        public override string Path => $"api/{ApiVersion}/myself";

        public bool CheckLogin()
        {
            try
            {
                var query = CreateQuery();
                query.Execute();
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
    }
}
