/*
 * References that point to ReqIF elements only by an identifier string. The subclasses tell the
 * kinds apart but add nothing. Equals is not overridden, so equality is by instance.
 */
namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ReqIfModel
{
    public class ReqIfReference
    {
        public string Identifier { get; set; }

        public ReqIfReference(string identifier)
        {
            Identifier = identifier;
        }
    }
    public class SpecObjectReference : ReqIfReference
    {
        public SpecObjectReference(string identifier) : base(identifier)
        {
        }
    }
    public class SpecRelationReference : ReqIfReference
    {
        public SpecRelationReference(string identifier) : base(identifier)
        {
        }
    }
}
