/*
 * Moves a Git configuration between its stored wrapper entity and the dialog's view data. Reading
 * decrypts the password through RestApiConfigurationDialogDataService. It takes the owner id from
 * the configuration's project or, for a new dialog, from the parent. Writing rejects a name
 * already used by another element of the same owner, then encrypts the password and saves. New
 * entities are attached to a project, an element or the instance behind a domain wrapper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate.Linq;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrappers;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas.Constants;


namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDataServices
{
    /// <summary>
    /// Service for getting the GitConfiguration one.
    /// </summary>
    public class GitConfigurationDialogDataService : EntityViewDataServiceBase<GitConfigurationDialogData, Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrappers.GitConfiguration>
    {
        #region Method Overrides

        /// <summary>
        /// When no source entity exists, as for a new dialog, only the owner id is filled, and it
        /// is taken from the parent entity.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, GitConfigurationDialogData resultViewData, object parentEntity, Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrappers.GitConfiguration sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {            
                try
                {
                    // A stored password that cannot be decrypted is shown as empty instead of
                    // failing the whole read.
                    resultViewData.Password = RestApiConfigurationDialogDataService.DecryptData(sourceEntity.Password);
                }
                catch (Exception)
                {
                    resultViewData.Password = String.Empty;
                }

                // The stored integer kind is cast back through GetGitAuthorizationKind, which
                // falls back to OAuth if the conversion fails.
                resultViewData.AuthorizationKind = GetGitAuthorizationKind(sourceEntity.AuthorizationKind);
            }
            
            if (sourceEntity != null)
            {
                resultViewData.Url = sourceEntity.Url;                
                resultViewData.ClientID = sourceEntity.ClientID;
                // The display name is held on the underlying Instance element, not on the wrapper
                // itself.
                resultViewData.Name = sourceEntity.Instance.Name;

                if (sourceEntity.Project != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Project);
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(RiaSession session, Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrappers.GitConfiguration targetEntity, GitConfigurationDialogData sourceViewData)
        {
            // The duplicate check runs before any field is written, so a rejected save leaves the
            // entity untouched; the thrown message is a resource key.
            if (ConfigurationNameAlreadyExists(session, targetEntity, sourceViewData.Name))
            {
                throw new Exception("GitConfigurationDialog_Exception_ConfigurationForRepositoryAlreadyExists");
            }
            // The password is stored encrypted and is read back through the matching DecryptData
            // in CopyFromEntity.
            targetEntity.Password = RestApiConfigurationDialogDataService.EncryptData(sourceViewData.Password);
            // The enum is stored as its integer value, the same number GetGitAuthorizationKind
            // casts back.
            targetEntity.AuthorizationKind = (int)sourceViewData.AuthorizationKind;
            targetEntity.Url = sourceViewData.Url;            
            targetEntity.ClientID = sourceViewData.ClientID;
            targetEntity.Instance.Name = sourceViewData.Name;
            session.SaveOrUpdate(targetEntity);
        }
        
        /// <summary>
        /// Counts elements with the given name under the same owner as the target's instance, and
        /// leaves out the target's own id so that saving a configuration again does not count it
        /// against itself.
        /// </summary>
        private bool ConfigurationNameAlreadyExists(RiaSession session, Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrappers.GitConfiguration targetEntity, string name)
        {
            // After moving via cut and paste, a configuration finds itself if the target is the same project that it was copied from
            // The id of the configuration must be ignored
            StringBuilder sb = new StringBuilder();

            sb.AppendLine("SELECT Count(1) FROM IDomainElement AS dom");
            sb.AppendLine("INNER JOIN IElement e ON dom.IDomainElementID = e.IElementID");
            sb.AppendLine("WHERE e.Name = :name");            
            sb.AppendLine(String.Format("AND e.OwnerId = {0}", targetEntity.Instance?.Owner?.Id));
            sb.AppendLine("AND e.IElementID != " + targetEntity.Id);

            // The name is bound as a query parameter, and a null name is searched as an empty
            // string.
            var result = session.GetNHibernateSession().CreateSQLQuery(sb.ToString()).SetString("name", name ?? String.Empty).List<object>();

            // True only when the query returns exactly one row whose count is above zero; for
            // example, a single row holding 2 means two other elements already use the name.
            return result.Count == 1 && (int)result[0] > 0;
        }

        /// <summary>
        /// Returns null when the parent is none of the handled kinds. A wrapper parent is unwrapped
        /// and passed to a recursive call, so its instance decides which branch applies.
        /// </summary>
        protected override Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrappers.GitConfiguration CreateEntity(RiaSession session, object parentEntity)
        {
            Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrappers.GitConfiguration result = null;
            if (parentEntity is Project)
            {
                Project project = (Project)parentEntity;
                result = new Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrappers.GitConfiguration(session);

                // A configuration created under a project is linked through Project, which
                // CopyFromEntity later uses to find the owner id.
                result.Project = project;
            }
            else if (parentEntity is IElement)
            {
                IElement parent = (IElement)parentEntity;
                result = new Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrappers.GitConfiguration(session);
                // Under a plain element, the new configuration's Instance gets the parent instead,
                // so Project stays null.
                result.Instance.Parent = parent;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return result;
        }

        protected override Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrappers.GitConfiguration CreateEntity(RiaSession session, object parentEntity, GitConfigurationDialogData sourceViewData)
        {
            var result = CreateEntity(session, parentEntity);
            // Every configuration created from view data gets the global stereotype registered for
            // the RestApiConfiguration type.
            result.StereoType = session.GetGlobalStereoTypeByType(typeof(Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrappers.RestApiConfiguration));
            return result;
        }

        #endregion

        /// <summary>
        /// Casts a stored number to GitAuthorizationKind and returns OAuth if the conversion fails.
        /// </summary>
        protected static GitAuthorizationKind GetGitAuthorizationKind(long authorizationKindAsLong)
        {
            try
            {
                return (GitAuthorizationKind)authorizationKindAsLong;
            }
            catch
            {
                return GitAuthorizationKind.OAuth;
            }
        }
    }
}
