namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappersRevisions
{
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

    /// <summary>
    /// An customizable extension to the class <see cref="ReqIfExchangeRevision"/>.
    /// </summary>
    /// <remarks>
    /// This part of the class <see cref="ReqIfExchangeRevision"/> is customizable.
    /// Add here the customizing code as partial class of <see cref="ReqIfExchangeRevision"/>.
    /// </remarks>
    public partial class ReqIfExchangeRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// Revision wrappers for the contained domain elements of subtype ReqIfExchangeReference.
        /// </summary>
        [Subsets(typeof(IElementRevision), "DomainElements", "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappersRevisions.ReqIfExchangeReferenceRevision")]
        public virtual IList<ReqIfExchangeReferenceRevision> ReqIfExchangeReferences
        {
            // Builds a fresh list on every access; adding to it or removing from it does not
            // change the revision.
            get
            {
                IList<ReqIfExchangeReferenceRevision> result = new List<ReqIfExchangeReferenceRevision>();

                // Instance is never null after construction, so this returns an empty list only as
                // a guard.
                if (Instance == null)
                {
                    return result;
                }

                // Filters contained elements by their full subtype name; children of other
                // subtypes are skipped, and their order is kept.
                foreach (IDomainElementRevision item in from p in Instance.DomainElements
                                                        where p.SubtypeName == "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.ReqIfExchangeReference"
                                                        select p)
                {
                    result.Add(new ReqIfExchangeReferenceRevision(this.RiaSession, item));
                }

                return result;
            }
        }

		#region Description property
		/// <summary>
		/// Revision wrapper for the property "Description" defined by EntityType <see cref="ReqIfExchange"/>.
		/// </summary>
		[DomainElementProperty]
		[LargeTextFormat("RTF")]
		public string Description
		{
			get
			{
				// An absent property and an RTF value of null both give "", the same fallback used
				// by the generated string properties.
				string result = "";
				var prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Description");
				if (prop != null)
				{
					if (prop.ValueAsRtf != null)
					{
						// The value comes back as raw RTF markup, not plain text, matching the
						// LargeTextFormat("RTF") attribute.
						result = prop.ValueAsRtf;
					}
				}
				return result;
			}
		}

		#endregion
	}
}
