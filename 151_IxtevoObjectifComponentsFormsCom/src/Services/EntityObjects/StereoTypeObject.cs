/*
 * Wraps a stereotype that is either a live entity or a revision, and answers the same questions
 * from whichever it holds. Each constructor copies the single and the listed relationship source
 * and target stereotypes into untyped fields. Later getters use IsRevision to cast them back and
 * pass them to EntityObjectProvider for wrapping. The QueryPropertiesService given to most methods
 * supplies the session and the context project or organization, and the listed getters keep only
 * stereotypes defined there. GetStereoTypeObject loads a wrapper by id.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.FormsComponent.FormsServices.Services.Providers;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsServices.Services.EntityObjects
{
    public class StereoTypeObject : EntityObjectBase
    {
        private readonly object _rshipTargetStereoType;
        private readonly IEnumerable<object> _rshipTargetStereoTypes;
        private readonly object _rshipSourceStereoType;
        private readonly IEnumerable<object> _rshipSourceStereoTypes;

		public StereoTypeObject(RiaSession session, IStereoType entity) : base(session, entity)
        {
            // A live entity takes its own Id, while the revision constructor reads IStereoTypeId
            // instead.
            Id = entity.Id;
			_rshipTargetStereoType = entity.RshipTargetStereotype;
			_rshipSourceStereoType = entity.RshipSourceStereoType;
			_rshipTargetStereoTypes = entity.RshipTargetStereoTypes;
			_rshipSourceStereoTypes = entity.RshipSourceStereoTypes;
		}

        public StereoTypeObject(RiaSession session, IStereoTypeRevision entityRevision) : base(session, entityRevision)
        {
            Id = entityRevision.IStereoTypeId;
			_rshipTargetStereoType = entityRevision.RshipTargetStereotype;
			_rshipSourceStereoType = entityRevision.RshipSourceStereoType;
			_rshipTargetStereoTypes = entityRevision.RshipTargetStereoTypes;
			_rshipSourceStereoTypes = entityRevision.RshipSourceStereoTypes;
		}

        public static StereoTypeObject GetStereoTypeObject(QueryPropertiesService service, EntityId entityId)
        {
            // IsRevisionQuery decides which kind is loaded. When the lookup finds nothing, the
            // other kind is not tried and null is returned.
            if (service.IsRevisionQuery)
            {
                var revision = EntityService.QueryEntity<IStereoTypeRevision>(service.Session, entityId);
                if (revision != null)
                {
                    return new StereoTypeObject(service.Session, revision);
                }
            }
            else
            {
                var entity = EntityService.QueryEntity<IStereoType>(service.Session, entityId);
                if (entity != null)
                {
                    return new StereoTypeObject(service.Session, entity);
                }
            }

            return null;
        }

        public long Id { get; private set; }

        /// <summary>
        /// This and ContextKind use direct casts, so an Instance of neither kind throws
        /// InvalidCastException. Name and ObjectifType below return null in that case instead.
        /// </summary>
        public string HierarchicalSuperStereotypeId => IsRevision ? ((IStereoTypeRevision)Instance).HierarchicalSuperStereotypeId : ((IStereoType)Instance).HierarchicalSuperStereotypeId;

        public StereoTypeContextKind ContextKind => IsRevision ? ((IStereoTypeRevision)Instance).ContextKind : ((IStereoType)Instance).ContextKind;

        public new string Name => Instance is IStereoTypeRevision revision
            ? revision.Name
            : Instance is IStereoType entity
                ? entity.Name
                : null;

        public new string ObjectifType => Instance is IStereoTypeRevision revision
            ? revision.ObjectiFType
            : Instance is IStereoType entity
                ? entity.ObjectiFType
                : null;

        public StereoTypeObject GetRshipTargetStereotype(QueryPropertiesService service)
        {
            // The as cast yields null when the stored value is missing or of the other kind, and
            // that null is what reaches the provider.
            return IsRevision
                ? EntityObjectProvider.GetStereoType(service.Session, _rshipTargetStereoType as IStereoTypeRevision)
                : EntityObjectProvider.GetStereoType(service.Session, _rshipTargetStereoType as IStereoType);
        }

        public StereoTypeObject GetRshipSourceStereoType(QueryPropertiesService service)
        {
            return IsRevision
                ? EntityObjectProvider.GetStereoType(service.Session, _rshipSourceStereoType as IStereoTypeRevision)
                : EntityObjectProvider.GetStereoType(service.Session, _rshipSourceStereoType as IStereoType);
        }

        public IEnumerable<StereoTypeObject> GetRshipTargetStereotypes(QueryPropertiesService service)
        {
            if (IsRevision)
            {
                // The filter tests each listed item against the context. The result is lazy, so
                // the check runs again on each enumeration.
                return _rshipTargetStereoTypes.OfType<IStereoTypeRevision>().Select(i => EntityObjectProvider.GetStereoType(service.Session, i)).Where(s => IsValidStereoTypeInContext(service, s));
            }
            // OfType drops null entries and items of the other kind before wrapping, so a mixed
            // list yields only the kind matching IsRevision.
            return _rshipTargetStereoTypes.OfType<IStereoType>().Select(i => EntityObjectProvider.GetStereoType(service.Session, i)).Where(s => IsValidStereoTypeInContext(service, s));
        }

        public IEnumerable<StereoTypeObject> GetRshipSourceStereoTypes(QueryPropertiesService service)
        {
            if (IsRevision)
            {
                // Same pipeline as the target list, over the source stereotypes, with the same
                // context filter.
                return _rshipSourceStereoTypes.OfType<IStereoTypeRevision>().Select(i => EntityObjectProvider.GetStereoType(service.Session, i)).Where(s => IsValidStereoTypeInContext(service, s));
            }
            return _rshipSourceStereoTypes.OfType<IStereoType>().Select(i => EntityObjectProvider.GetStereoType(service.Session, i)).Where(s => IsValidStereoTypeInContext(service, s));
        }

        /// <summary>
        /// The hierarchy string is computed by the held kind using the service's session.
        /// </summary>
        public string GetStereoTypeHierarchy(QueryPropertiesService service) => IsRevision 
            ? (Instance as IStereoTypeRevision).GetStereoTypeHierarchy(service.Session) 
            : (Instance as IStereoType).GetStereoTypeHierarchy(service.Session);

        public PropertyTypeObject GetPropertyTypeByName(QueryPropertiesService service, string propertyName)
        {
            // The revision path looks the name up against the context revision and the entity path
            // against the live context. A null match returns null without calling the provider.
            object type = IsRevision
                ? (Instance as IStereoTypeRevision).GetPropertyTypeByName(propertyName, service.ContextProjectOrOrganizationRevision)
                : (Instance as IStereoType).GetPropertyTypeByName(propertyName, service.ContextProjectOrOrganization);

            return type == null
                ? null
                : EntityObjectProvider.GetPropertyType(service.Session, type);
        }

        public string GetObjectifType()
        {
             return IsRevision
                ? (Instance as IStereoTypeRevision).GetObjectifType()
                : (Instance as IStereoType).GetObjectifType();
        }

        public System.Type GetObjectifTypeType()
        {
             // Returns a System.Type for the held stereotype, choosing the call by IsRevision like
             // GetObjectifType above.
             return IsRevision
                ? (Instance as IStereoTypeRevision).GetObjectifTypeType()
                : (Instance as IStereoType).GetObjectifTypeType();
        }

        /// <summary>
        /// Hides the base Icon and, like the id properties, casts directly, so a mismatched
        /// Instance throws.
        /// </summary>
        public new virtual byte[] Icon => IsRevision ? ((IStereoTypeRevision)Instance).Icon : ((IStereoType)Instance).Icon;

        /// <summary>
        /// Returns true if stereo type is defined on the current project or organization in the context.
        /// </summary>
        private bool IsValidStereoTypeInContext(QueryPropertiesService service, StereoTypeObject stereoTypeObject)
        {
            // The branch follows this object's IsRevision, not the argument's, so an argument of
            // the other kind is rejected. A stereotype with neither parent set is valid
            // everywhere, while a set parent must equal the context. For example, ParentAsProject
            // Q in context P gives false, and with both parents set both must equal the context.
            if (IsRevision)
            {
                if (!(stereoTypeObject.Instance is IStereoTypeRevision revision))
                {
                    return false;
                }

                if (revision.ParentAsProject != null && revision.ParentAsProject != service.ContextProjectOrOrganizationRevision)
                {
                    return false;
                }

                if (revision.ParentAsOrganization != null && revision.ParentAsOrganization != service.ContextProjectOrOrganizationRevision)
                {
                    return false;
                }
            }
            else
            {
                if (!(stereoTypeObject.Instance is IStereoType entity))
                {
                    return false;
                }

                if (entity.ParentAsProject != null && entity.ParentAsProject != service.ContextProjectOrOrganization)
                {
                    return false;
                }

                if (entity.ParentAsOrganization != null && entity.ParentAsOrganization != service.ContextProjectOrOrganization)
                {
                    return false;
                }
            }
            return true;
        }

        public bool TryGetRelationshipTargetStereoType(QueryPropertiesService service, 
                                                        string propertyName,
                                                       out StereoTypeObject rshipTargetStereoType)
        {
            rshipTargetStereoType = null;

            // Server reads the single target stereotype, while client and parent read the single
            // source one. For example, "ArtifactRshipClient" returns the source stereotype and
            // true when it exists, and any other name leaves null and returns false.
            switch (propertyName)
            {
                case "ArtifactRshipServer":
                    rshipTargetStereoType = this.GetRshipTargetStereotype(service);
                    break;
                case "ArtifactRshipClient":
                case "ArtifactRshipParent":
                    rshipTargetStereoType = this.GetRshipSourceStereoType(service);
                    break;
            }

            return rshipTargetStereoType != null;
        }
    }
}
