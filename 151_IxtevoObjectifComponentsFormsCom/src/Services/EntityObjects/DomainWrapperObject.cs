/*
 * Presents a domain entity wrapper, or its revision, as an element. The base constructor fills
 * name, state, stereotype and position from the unwrapped instance. This constructor then builds
 * an ElementObject for that same instance, which ToElement returns. For the test-case subtype it
 * replaces Position with the value of the instance's "Position" domain property.
 */
#region Using Directives

using System.Linq;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices;

#endregion

namespace Ixtevo.Objectif.Components.FormsComponent.FormsServices.Services.EntityObjects
{
    public class DomainWrapperObject : ElementObjectBase
    {
        public DomainWrapperObject(RiaSession session, AbstractDomainEntityWrapper entity) : base(session, entity)
        {
            IElement instance = entity.GetInstance() as IElement;
            this.WrapperInstance = new ElementObject(session, instance);
            // Runs after the base constructor, so it can overwrite the Position taken from the
            // element position. When the cast gives null or the subtype differs, Position is left
            // unchanged.
            SetPosition(instance as IDomainElement);
        }

        public DomainWrapperObject(RiaSession session, AbstractDomainEntityWrapperRevision entityRevision) : base(session, entityRevision)
        {
            IElementRevision instanceRevision = entityRevision.GetInstance() as IElementRevision;
            this.WrapperInstance = new ElementObject(session, instanceRevision);
            SetPosition(instanceRevision as IDomainElementRevision);
        }

        #region Public Remoted Business Entity Methods

        public ElementObject WrapperInstance { get; private set; }

        #endregion

        #region Public Business Entity Methods

        public override ElementObject ToElement()
        {
            return this.WrapperInstance;
        }

        /// <summary>
        /// Checks for the wrapper revision type rather than IRevision as the base does.
        /// </summary>
        public override bool IsRevision => Instance is AbstractDomainEntityWrapperRevision;

        #endregion

        #region Internal methods

        internal void SetPosition(IDomainElement entity)
        {
            if (entity?.SubtypeName != "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase")
            {
                return;
            }

            var position = entity.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Position");
            // If the subtype matches but no "Position" property exists, Position becomes null. A
            // property whose ValueAsLong is 3 gives Position 3.
            Position = position?.ValueAsLong;
        }

        internal void SetPosition(IDomainElementRevision revision)
        {
            if (revision?.SubtypeName != "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase")
            {
                return;
            }

            var position = revision.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Position");
            Position = position?.ValueAsLong;
        }

        #endregion
    }
}
