/*
 * Base for element-like wrappers. Each constructor obtains an element or element revision, either
 * directly or from a wrapper's GetInstance, and copies name, position, current state and
 * stereotype from it. Name and position are exposed directly. State and stereotype stay as raw
 * objects and become StateObject and StereoTypeObject only when their getters are called. Derived
 * classes may overwrite Position after construction.
 */
#region Using Directives

using JetBrains.Annotations;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.FormsComponent.FormsServices.Services.Providers;
using Ixtevo.RiaFramework.RiaServices;

#endregion

namespace Ixtevo.Objectif.Components.FormsComponent.FormsServices.Services.EntityObjects
{
    public class ElementObjectBase : EntityObjectBase
    {
        #region Fields

        /// <summary>
        /// Raw stereotype from the entity or revision, converted by EntityObjectProvider on
        /// request.
        /// </summary>
        private object stereoType;

        /// <summary>
        /// Raw current state, converted by ElementObjectProvider each time GetCurrentState is
        /// called.
        /// </summary>
        private object currentState;

        #endregion

        #region Constructors

        public ElementObjectBase(RiaSession session, IElement entity) : base(session, entity)
        {
            SetProperties(entity);
        }

        public ElementObjectBase(RiaSession session, AbstractDomainEntityWrapper entity) : base(session, entity)
        {
            // The wrapper constructors read properties from the instance returned by GetInstance,
            // not from the wrapper itself.
            SetProperties(entity.GetInstance() as IElement);
        }

        public ElementObjectBase(RiaSession session, IElementRevision entityRevision) : base(session, entityRevision)
        {
            SetProperties(entityRevision);
        }

        public ElementObjectBase(RiaSession session, AbstractDomainEntityWrapperRevision entityRevision) : base(session, entityRevision)
        {
            SetProperties(entityRevision.GetInstance() as IElementRevision);
        }

        #endregion

        #region Public Properties

        public string Name { get; private set; }

        public long? Position { get; protected set; }

        #endregion

        #region Public Business Entity Helper Methods

        [CanBeNull]
        public StereoTypeObject GetStereoType(QueryPropertiesService service)
        {
            // Returns null when no stereotype was stored, or when the stored one is neither a
            // stereotype nor a stereotype revision.
            return EntityObjectProvider.GetStereoType(service.Session, stereoType);
        }

        [CanBeNull]
        public StateObject GetCurrentState(QueryPropertiesService service)
        {
            return ElementObjectProvider.GetState(service, currentState);
        }


        #endregion

        #region Private Helper Methods

        private void SetProperties(IElement entity)
        {
            this.currentState = entity.CurrentState;
            this.stereoType = entity.StereoType;
            this.Name = entity.Name;
            // Null when the element has no ElementPosition record.
            this.Position = entity.ElementPosition != null ? entity.ElementPosition.Position : null;
        }

        private void SetProperties(IElementRevision revision)
        {
            this.currentState = revision.CurrentState;
            this.stereoType = revision.StereoType;
            this.Name = revision.Name;
            this.Position = revision.ElementPosition != null ? revision.ElementPosition.Position : null;
        }

        #endregion
    }
}
