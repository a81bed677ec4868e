/*
 * Adds a Mail extension that scans the mail's Clients and rebuilds a MailDerivedReqRshp wrapper,
 * bound to the given session, for each matching dependency.
 */
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

    [EntityWrapperExtension(typeof(Mail))]
    public static class RequirementEntityWrappersMailExt
    {
        /// <summary>
		/// Gets the targets of MailDerivedReqRshp from a source Mail
		/// </summary>
		/// <returns>A list of MailDerivedReqRshp</returns>
		[ExtensionMethodWrapperType(typeof(MailDerivedReqRshp))]
        [Subsets(typeof(IElement), "Clients")]
        public static IList<MailDerivedReqRshp> GetMailDerivedReqRshps(this Mail mail, RiaSession session)
        {
            IList<MailDerivedReqRshp> result = new List<MailDerivedReqRshp>();
            // OfType drops any client that is not an IDomainDependency. The name test then keeps
            // only entities stamped by the MailDerivedReqRshp constructor, so other dependency
            // subtypes are skipped.
            foreach (var item in mail.Clients.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.MailDerivedReqRshp"))
            {
                result.Add(new MailDerivedReqRshp(session, item));
            }
            // Each call returns a new list of new wrappers, which is empty rather than null when
            // nothing matches.
            return result;
        }
    }
}
