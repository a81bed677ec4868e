/*
 * Wraps one allowed value of an enumeration property type, copying its id, name and position from
 * either the entity or its revision.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsServices.Services.EntityObjects
{
    public class EnumPropertyTypeValueObject : EntityObjectBase
    {
        #region Constructors

        public EnumPropertyTypeValueObject(RiaSession session, IEnumPropertyTypeValue entity) : base(session, entity)
        {
            this.Id = entity.Id;
            this.Name = entity.Name;
            this.Position = entity.Position;
        }

        public EnumPropertyTypeValueObject(RiaSession session, IEnumPropertyTypeValueRevision revision) : base(session, revision)
        {
            this.Id = revision.IEnumPropertyTypeValueId;
            this.Name = revision.Name;
            this.Position = revision.Position;
        }

        #endregion

        #region Public Remoted Business Entity Methods

        /// <summary>
        /// This Id hides the base Id. For a revision it holds the value entity's id, while code
        /// typed as EntityObjectBase reads the base Id.
        /// </summary>
        public long Id { get; private set; }

        public string Name { get; private set; }

        public long Position { get; private set; }

        #endregion
    }
}
