/*
 * Converts a form designer window between a Form or FormRevision and FormDesignerWindowData.
 * Reading from an entity or a revision deserializes the stored XML layout and finds the current
 * database user's designer settings for the form. It also copies name, usage kind, context
 * stereotype and query instance, and queries the child form references as nested view data. Only
 * the entity path builds the property-selection dialog, derives the layout auto-generator dialog
 * from it, and sets the owner id. CopyToEntity checks access rights, writes the layout and
 * per-user settings back, cleans up form settings and syncs the context query instance. It then
 * saves the form and its owned child references. CreateEntity attaches a new Form to a package or
 * an owning element.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.FormsComponent.FormsEntityWrappers;
using Ixtevo.Objectif.Components.FormsComponent.FormsEntityWrappersRevisions;
using Ixtevo.Objectif.Components.FormsComponent.FormsServices.Helpers;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas.Extensions;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas.XmlSerialization;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
 
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDataServices
{
    public class FormDesignerWindowDataService : EntityAndRevisionViewDataServiceBase<FormDesignerWindowData, Form, FormRevision>
    {
        protected override void CopyFromEntity(RiaSession session, FormDesignerWindowData resultViewData, 
            object parentEntity, Form sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Nested dialogs are queried one level shallower, clamped so that depth 0 stays 0.
            int childDepth = Math.Max(0, depth - 1);

            Form form = null; //valid for singlton entity
            object formLayout = null; //valid for singlton entity
            FormDesignerSettings formDesignerSettings = null; //valid for singlton entity
            Form formLayoutAutoGeneratorForm = null; //valid for singlton entity

            //Ergänzung um die FormsDesigner
            if (sourceEntity != null)
            {
                // A null or empty stored layout yields a null Layout here, whereas the revision
                // path throws in that case.
                resultViewData.Layout = !string.IsNullOrEmpty(sourceEntity.FormLayout) ? FormToXmlSerializer.Deserialize(sourceEntity.FormLayout, false, false) : null;
                // This must run before SetupLayoutAutoGeneratorDialog, which copies joins and
                // properties from FormSelectPropertyDialog and does nothing while that property is
                // null.
                resultViewData.FormSelectPropertyDialog = ViewDataServiceFactory.QueryViewData<FormSelectPropertyDialogData>(session, sourceEntity, childDepth, filter);
                SetupLayoutAutoGeneratorDialog(session, resultViewData, sourceEntity, childDepth, filter);

                FormDesignerSettings designerSettings = null;
                // Without a database user, designerSettings stays null and a new default
                // FormDesignerSettingsViewData is returned instead, so FormDesignerSettings is set
                // whenever sourceEntity is not null.
                DatabaseUser databaseUser = session.GetDatabaseUserOrDefault();
                if (databaseUser != null)
                {
                    // The user's settings are matched by Form equality. If several match, the
                    // first one returned wins.
                    designerSettings = databaseUser.GetFormDesignerSettings(session).FirstOrDefault(settings=> settings.Form != null && settings.Form.Equals(sourceEntity));
                }
                // Settings are converted at depth 0 and without the filter, regardless of the
                // window's depth.
                resultViewData.FormDesignerSettings = designerSettings != null ? ViewDataServiceFactory.QueryViewData<FormDesignerSettingsViewData>(session, designerSettings, 0) : new FormDesignerSettingsViewData();

                if (sourceEntity.ContextStereoType != null)
                {
                    // The hierarchy and Objectif type are filled only when a context stereotype is
                    // set. Otherwise they keep their defaults.
                    resultViewData.ContextStereoTypeHierarchy = sourceEntity.ContextStereoType.GetStereoTypeHierarchy(session);
                    resultViewData.ContextObjectifType = sourceEntity.ContextStereoType.GetObjectifType();
                }
            }

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Grand-child counts are computed only at depth 1 and passed to the
                // child-reference query. At any other depth, null is passed.
                if (depth == 1)
                {
                    EntityId parentEntityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, parentEntityId);
                }
                resultViewData.Name = sourceEntity.Name;
                resultViewData.FormUsageKind = sourceEntity.UsageKind;

                if (sourceEntity.ContextStereoType != null)
                {
                    resultViewData.ContextStereoTypeId = EntityService.GetEntityId(session, sourceEntity.ContextStereoType);
                    resultViewData.ContextStereoTypeName = sourceEntity.ContextStereoType.Name;
                }

                if (sourceEntity.ContextQueryInstance != null)
                {
                    resultViewData.ContextQueryInstanceId = EntityService.GetEntityId(session, sourceEntity.ContextQueryInstance);
                    resultViewData.ContextQueryInstanceName = sourceEntity.ContextQueryInstance.Name;
                }

                // Children are fetched through GetItems with the property name and the filter.
                // They are then converted at the window's own depth, not at childDepth.
                var childFormReferences = GetItems(session, sourceEntity.ChildFormReferences, "ChildFormReferences", filter);
                resultViewData.ChildFormReferences =
                    ViewDataServiceFactory.QueryViewDataCollection<FormReferenceViewData>(
                        session, childFormReferences, depth, filter, grandChildCounts);

                // For an existing form, the owner id comes from its Owner. For a form that does
                // not exist yet, the else branch takes it from parentEntity.
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }

            if (form != null) // It's a singleton entity
            {
                resultViewData.FormSelectPropertyDialog = ViewDataServiceFactory.QueryViewData<FormSelectPropertyDialogData>(session, form, childDepth, filter);
            }

            if (formLayout != null)
            {
                resultViewData.Layout = ViewDataServiceFactory.QueryViewData<FormLayoutViewData>(session, formLayout, childDepth, filter);
            }

            if (formDesignerSettings != null)
            {
                resultViewData.FormDesignerSettings = ViewDataServiceFactory.QueryViewData<FormDesignerSettingsViewData>(session, formDesignerSettings, childDepth, filter);
            }

            if (formLayoutAutoGeneratorForm != null)
            {
                resultViewData.FormLayoutAutoGeneratorDialog = ViewDataServiceFactory.QueryViewData<FormLayoutAutoGeneratorDialogData>(session, formLayoutAutoGeneratorForm, childDepth, filter);
            }
        }

        /// <summary>
        /// Setup the FormLayoutAutoGenerator viewdata based on viewdata FormSelectPropertyDialog
        /// </summary>
        /// <remarks> This is a simple hack we get an Dialogbox independetly from change of appsystem mode(run <-> config
        /// in configmode we get the data by DDICTabPages, in run we can add/select every form provided QueryType matches QueryViewDatas
        /// Better solution will be threating FormLayoutAutoGenerator as a Tab, I leave the hack because it works properly :-o
        /// </remarks>
        private void SetupLayoutAutoGeneratorDialog(RiaSession session, FormDesignerWindowData resultViewData, Form sourceEntity, int childDepth, IEnumerable<Filter> filter)
        {
            // Leaves FormLayoutAutoGeneratorDialog untouched when there is no result or no select
            // dialog to take data from.
            if (resultViewData == null || resultViewData.FormSelectPropertyDialog == null)
            {
                return;
            }
            // The dialog is queried for the same form, but its FormJoins and FormProperties are
            // then replaced with the select dialog's values, so both dialogs offer the same joins
            // and properties.
            resultViewData.FormLayoutAutoGeneratorDialog = ViewDataServiceFactory.QueryViewData<FormLayoutAutoGeneratorDialogData>(session, sourceEntity, childDepth, filter);
            resultViewData.FormLayoutAutoGeneratorDialog.FormJoins = resultViewData.FormSelectPropertyDialog.FormJoins;
            resultViewData.FormLayoutAutoGeneratorDialog.FormProperties = resultViewData.FormSelectPropertyDialog.FormProperties;
        }

        protected override void CopyFromEntityRevision(RiaSession session, FormDesignerWindowData resultViewData, object parentEntity, FormRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            int childDepth = Math.Max(0, depth - 1);

            FormRevision form = null; //valid for singlton entity
            object formLayout = null; //valid for singlton entity
            FormDesignerSettingsRevision formDesignerSettings = null; //valid for singlton entity
            FormRevision formLayoutAutoGeneratorForm = null; //valid for singlton entity



            //Ergänzung um die FormsDesigner
            if (sourceEntity != null)
            {
                // For a revision, an empty layout is an error. The message carries a key and the
                // form name, separated by '|'.
                if (string.IsNullOrEmpty(sourceEntity.FormLayout))
                {
                    throw new InvalidOperationException(string.Format("_MESSAGE_|Forms_LoadLayout_RevisionLayoutEmptyForDesigner|{0}", sourceEntity.Name));
                }

                resultViewData.Layout = FormToXmlSerializer.Deserialize(sourceEntity.FormLayout, false, false);

                FormDesignerSettingsRevision designerSettings = null;
                DatabaseUser databaseUser = session.GetDatabaseUserOrDefault();
                if (databaseUser != null)
                {
                    // Settings are looked up on the user's revision at the form revision's
                    // revision point. If the user has no revision there, the default settings view
                    // data is used.
                    DatabaseUserRevision revisionUser = databaseUser.GetRevisionByRevisionPointId(session, sourceEntity.IElementRevisionPointId);
                    if (revisionUser!=null)
                    {
                        designerSettings = revisionUser.GetFormDesignerSettings(session).FirstOrDefault(settings=> settings.Form != null && settings.Form.Equals(sourceEntity));
                    }
                }
                resultViewData.FormDesignerSettings = designerSettings != null ? ViewDataServiceFactory.QueryViewData<FormDesignerSettingsViewData>(session, designerSettings, 0) : new FormDesignerSettingsViewData();

                if (sourceEntity.ContextStereoType != null)
                {
                    resultViewData.ContextStereoTypeHierarchy = sourceEntity.ContextStereoType.GetStereoTypeHierarchy(session);
                    resultViewData.ContextObjectifType = sourceEntity.ContextStereoType.GetObjectifType();
                }
            }

            // Unlike CopyFromEntity, this path never sets OwnerEntityId, FormSelectPropertyDialog
            // or the auto-generator dialog, and it ignores parentEntity.
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // As in the entity path, grand-child counts are gathered only at depth 1.
                if (depth == 1)
                {
                    EntityId parentEntityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, parentEntityId);
                }
                resultViewData.Name = sourceEntity.Name;
                resultViewData.FormUsageKind = sourceEntity.UsageKind;

                if (sourceEntity.ContextStereoType != null)
                {
                    resultViewData.ContextStereoTypeId = EntityService.GetEntityId(session, sourceEntity.ContextStereoType);
                    resultViewData.ContextStereoTypeName = sourceEntity.ContextStereoType.Name;
                }

                if (sourceEntity.ContextQueryInstance != null)
                {
                    resultViewData.ContextQueryInstanceId = EntityService.GetEntityId(session, sourceEntity.ContextQueryInstance);
                    resultViewData.ContextQueryInstanceName = sourceEntity.ContextQueryInstance.Name;
                }

                var childFormReferences = GetItems(session, sourceEntity.ChildFormReferences, "ChildFormReferences", filter);
                resultViewData.ChildFormReferences =
                    ViewDataServiceFactory.QueryViewDataCollection<FormReferenceViewData>(
                        session, childFormReferences, depth, filter, grandChildCounts);
            }

            if (form != null) // It's a singleton entity
            {
                resultViewData.FormSelectPropertyDialog = ViewDataServiceFactory.QueryViewData<FormSelectPropertyDialogData>(session, form, childDepth, filter);
            }

            if (formLayout != null)
            {
                resultViewData.Layout = ViewDataServiceFactory.QueryViewData<FormLayoutViewData>(session, formLayout, childDepth, filter);
            }

            if (formDesignerSettings != null)
            {
                resultViewData.FormDesignerSettings = ViewDataServiceFactory.QueryViewData<FormDesignerSettingsViewData>(session, formDesignerSettings, childDepth, filter);
            }

            if (formLayoutAutoGeneratorForm != null)
            {
                resultViewData.FormLayoutAutoGeneratorDialog = ViewDataServiceFactory.QueryViewData<FormLayoutAutoGeneratorDialogData>(session, formLayoutAutoGeneratorForm, childDepth, filter);
            }
        }

        protected override void CopyToEntity(RiaSession session, Form targetEntity, FormDesignerWindowData sourceViewData)
        {
            // A null id marks a target that has no entity id yet, which selects the create-rights
            // check below instead of the write-rights check.
            EntityId oldEntityId = EntityService.GetEntityId(session, targetEntity);

            #region Übernahme aus Entity-Designer

            // A new form requires the Create flag on its owner's access kind. For an existing
            // form, Write is required on the form itself. In both cases an access kind of exactly
            // None is let through without throwing, and the exception reports the required and the
            // actual kind.
            if (oldEntityId == null && targetEntity != null && targetEntity.Owner != null)
            {
                EntityId ownerEntityId = EntityService.GetEntityId(session, targetEntity.Owner);
                if (ownerEntityId != null && !ownerEntityId.ElementAccessKind.HasFlag(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Create)
                && ownerEntityId.ElementAccessKind != Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.None)
                    throw new InsufficientAccessRightsException(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Create, ownerEntityId.ElementAccessKind);
            }
            else if (oldEntityId != null && !oldEntityId.ElementAccessKind.HasFlag(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Write)
                && oldEntityId.ElementAccessKind != Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.None)
                throw new InsufficientAccessRightsException(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Write, oldEntityId.ElementAccessKind);

            #endregion

            // The Layout must be present in the view data, since it is serialized unconditionally.
            targetEntity.FormLayout = sourceViewData.Layout.Serialize(false);

            // Per-user settings are written only when the view data carries them and a database
            // user exists. Otherwise any stored settings are left as they are.
            if (sourceViewData.FormDesignerSettings != null)
            {
                DatabaseUser databaseUser = session.GetDatabaseUserOrDefault();
                if (databaseUser != null) 
                {
                    FormDesignerSettings settings = databaseUser.GetFormDesignerSettings(session).FirstOrDefault(presettings=> presettings.Form!=null && presettings.Form.Equals(targetEntity));
                    if (settings == null)
                    {
                        // When the user has no settings for this form yet, a new record is created
                        // with an empty name and the global stereotype for FormDesignerSettings,
                        // linked to both the form and the user.
                        settings = new FormDesignerSettings(session)
                        {
                            Name = String.Empty,
                            StereoType = session.GetGlobalStereoTypeByType(typeof (FormDesignerSettings)),
                            Form = targetEntity,
                            DatabaseUser = databaseUser,
                        };
                    }
                    // View data values are copied onto the settings entity before it is saved.
                    ViewDataServiceFactory.UpdateViewData(session, settings, sourceViewData.FormDesignerSettings);
                    session.SaveOrUpdate(settings);
                }
            }

            // Cleanup receives the new layout after it has been written to the form.
            FormSettingServices.CleanupFormSettings(session,targetEntity,sourceViewData.Layout);

            targetEntity.UsageKind = sourceViewData.FormUsageKind;

            // The context query instance is synced in four cases. A null id clears it, and an id
            // that differs even when versions are ignored loads that other instance. Ids that
            // match ignoring version and also compare equal with == only take over the edited name
            // and save the instance. Ids that match ignoring version but fail == throw a
            // MultiUserException for an element locked by another user.
            EntityId oldContextQueryInstanceId = targetEntity.ContextQueryInstance == null ? null : EntityService.GetEntityId(session, targetEntity.ContextQueryInstance);
            if (sourceViewData.ContextQueryInstanceId == null)
            {
                targetEntity.ContextQueryInstance = null;
            }
            else if (!sourceViewData.ContextQueryInstanceId.EqualsIgnoreVersion(oldContextQueryInstanceId))
            {
                targetEntity.ContextQueryInstance = EntityService.QueryEntity<QueryInstance>(session, sourceViewData.ContextQueryInstanceId);
            }
            else if (oldContextQueryInstanceId == sourceViewData.ContextQueryInstanceId)
            {
                targetEntity.ContextQueryInstance.Name = sourceViewData.ContextQueryInstanceName;
                session.SaveOrUpdate(targetEntity.ContextQueryInstance);
            }
            else
            {
                throw new MultiUserException(MultiUserExceptionKind.ElementLockByAnotherUser);
            }

            // The form is saved before its owned child references are reconciled against the view
            // data's ChildFormReferences.
            session.SaveOrUpdate(targetEntity);

            ViewDataServiceFactory.SaveOwnedEntityList(session,targetEntity,targetEntity.ChildFormReferences, sourceViewData.ChildFormReferences);
        }

        /// <summary>
        /// IPackage is tested before IElement, so a parent implementing both gets Package set. A
        /// wrapper is unwrapped through GetInstance and handled recursively. Any other non-null
        /// parent returns null. A null parent reaches GetType and throws NullReferenceException.
        /// </summary>
        protected override Form CreateEntity(RiaSession session, object parentEntity)
        {
            Form entity = null;

            if (parentEntity is IPackage)
            {
                IPackage package = (IPackage)parentEntity;
                entity = new Form();
                entity.Package = package;
            }
            else if (parentEntity is IElement)
            {
                IElement parentElement = (IElement)parentEntity;
                entity = new Form();
                parentElement.AddItemToOwnedElements(entity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return entity;
        }
    }
}
