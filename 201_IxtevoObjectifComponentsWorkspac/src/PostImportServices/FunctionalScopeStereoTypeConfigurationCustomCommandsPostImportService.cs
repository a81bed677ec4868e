/*
 * Rewrites the form ids inside the hidden-command settings of imported functional scope stereotype
 * configurations so they point at forms in the target system. The creation path reads only
 * inserted entities and the merge path reads inserted plus updated ones. Both pass them, grouped
 * by functional scope, to one verification routine. That routine parses each configuration's
 * HiddenCommands XML and decodes each command name with CommandInfo. It then maps the source
 * form's XMI id to a target entity id through the import context, and writes back and saves only
 * the configurations where at least one name changed.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Settings;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Enumerations;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceServices.PostImportServices
{
    public class FunctionalScopeStereoTypeConfigurationCustomCommandsPostImportService : PostImportServiceBase
    {
        /// <summary>
        /// Splits stored command names; GetCommandName rebuilds them with a literal "#", so the two
        /// must change together.
        /// </summary>
        private static readonly char[] UserDefinedCommandSeparator = { '#' };
        /// <summary>
        /// Builds a source form's XMI id from the form id in a command name, e.g. form id 42 gives
        /// "Form_42", which is then compared against XmiEntityInfo.XmiId.
        /// </summary>
        private static readonly string FormXmiIdPattern = "Form_{0}";

        public override bool IsNecessaryPostImportServiceForAllImportKinds => true;

        /// <summary>
        /// New and Delta imports qualify; a Variant import qualifies only when it is not a variant
        /// in the project; any other import type is skipped.
        /// </summary>
        public override bool CanExecutePostSystemCreationOperation(RiaSession session, ImportContextBase importContextBase)
        {
            switch (importContextBase.Configuration.ImportType)
            {
                case ImportType.New:
                    return true;

                case ImportType.Variant:
                    return !importContextBase.Configuration.IsVariantInProject;

                case ImportType.Delta:
                    return true;

                default:
                    return false;
            }
        }

        public override bool CanExecutePostSystemMergeOperation(RiaSession session, ImportContextBase importContextBase)
        {
            // A variant template merge is rejected before the import type is considered.
            if (importContextBase.Configuration.MergeContext == VariantMergeContext.VariantTemplate)
            {
                return false;
            }

            switch (importContextBase.Configuration.ImportType)
            {
                // Merge and Compare qualify; MergeVariant qualifies only when it is not a variant
                // in the project; everything else is skipped.
                case ImportType.Merge:
                case ImportType.Compare:
                    return true;

                case ImportType.MergeVariant:
                    return !importContextBase.Configuration.IsVariantInProject;

                default:
                    return false;
            }
        }

        public override void ExecutePostSystemCreationOperation(RiaSession session, ImportContextBase importContextBase, IEnumerable<EntityId> insertedEntities, IEnumerable<EntityId> updatedEntities, IEnumerable<EntityId> deletedEntities)
        {
            // Only newly inserted configurations are examined on creation; updated and deleted ids
            // are ignored.
            IEnumerable<IGrouping<FunctionalScope, FunctionalScopeStereotypeConfiguration>> configurationsByScopes = GetEntities<FunctionalScopeStereotypeConfiguration>(session, insertedEntities.ToList())
                .GroupBy(i => i.FunctionalScope);

            VerifyFunctionalScopeStereoTypeConfigurationUserDefinedCommands(session, importContextBase, configurationsByScopes);
        }

        public override void ExecutePostSystemMergeOperation(RiaSession session, ImportContextBase importContextBase, IEnumerable<EntityId> insertedEntities, IEnumerable<EntityId> updatedEntities, IEnumerable<EntityId> deletedEntities)
        {
            // Union combines inserted and updated ids and drops duplicates as EntityId equality
            // defines them, so such a configuration is handled once.
            IEnumerable<IGrouping<FunctionalScope, FunctionalScopeStereotypeConfiguration>> configurationsByScopes = GetEntities<FunctionalScopeStereotypeConfiguration>(session, insertedEntities.Union(updatedEntities).ToList())
                .GroupBy(i => i.FunctionalScope);

            VerifyFunctionalScopeStereoTypeConfigurationUserDefinedCommands(session, importContextBase, configurationsByScopes);
        }

        private void VerifyFunctionalScopeStereoTypeConfigurationUserDefinedCommands(RiaSession session, ImportContextBase importContextBase, IEnumerable<IGrouping<FunctionalScope, FunctionalScopeStereotypeConfiguration>> configurationsByScopes)
        {
            // Created per call, so resolved mappings are shared across all configurations of one
            // run but never outlive it.
            IDictionary<string, string> xmiIdToTargetFormId = new Dictionary<string, string>();

            foreach (IGrouping<FunctionalScope, FunctionalScopeStereotypeConfiguration> group in configurationsByScopes)
            {
                foreach (FunctionalScopeStereotypeConfiguration configuration in group)
                {
                    // Tracks whether any command in this configuration was rewritten, so unchanged
                    // configurations are neither reserialized nor saved.
                    bool isConfigChanged = false;

                    FunctionalScopeCommandConfigurationList commandConfigList = FunctionalScopeCommandConfigurationList.FromXml(configuration.HiddenCommands);

                    foreach (FunctionalScopeCommandConfiguration commandConfig in commandConfigList.CommandConfigurations)
                    {
                        CommandInfo cmdInfo = new CommandInfo(commandConfig.CommandName);

                        // Only names with a form part (two or four '#'-separated parts) carry a
                        // form id to remap; plain and malformed names stay as stored.
                        if (cmdInfo.IsValid && cmdInfo.IsUserDefinedCommand)
                        {
                            string xmiId = string.Format(FormXmiIdPattern, cmdInfo.FormId);

                            if (TryGetTargetFormId(importContextBase, xmiIdToTargetFormId, xmiId, out string targetFormId))
                            {
                                cmdInfo.FormId = targetFormId;
                                // The name is rebuilt from its parsed parts with the new form id,
                                // e.g. "Open#42" becomes "Open#" followed by the target id; a
                                // four-part create command keeps its entity type and stereotype.
                                commandConfig.CommandName = cmdInfo.GetCommandName();
                                isConfigChanged = true;
                            }
                        }
                    }

                    if (isConfigChanged)
                    {
                        // Edits to commandConfig live only in the parsed list until it is
                        // serialized back over the stored XML here.
                        configuration.HiddenCommands = FunctionalScopeCommandConfigurationList.ToXml(commandConfigList);

                        session.SaveOrUpdate(configuration);
                    }
                }
            }
        }

        private static bool TryGetTargetFormId(ImportContextBase importContextBase, IDictionary<string, string> xmiIdToTargetFormId, string fromXmiId, out string targetFormId)
        {
            targetFormId = string.Empty;

            // A cache hit returns at once; only successful lookups are cached, so an unresolved id
            // rescans the mapping every time it appears.
            if (xmiIdToTargetFormId.TryGetValue(fromXmiId, out targetFormId))
            {
                return true;
            }

            // Scans every mapping entry, skipping entries whose value is null, for those whose
            // source XMI id matches.
            List<KeyValuePair<string, XmiEntityInfo>> sourceEntityInfo = importContextBase.EntityIdToSourceEntityInfoMapping
                .Where(v => v.Value?.XmiId == fromXmiId).ToList();

            // Same parameter can be used multiple times, so return only if result is unique.
            if (sourceEntityInfo.Count != 1)
            {
                return false;
            }

            targetFormId = sourceEntityInfo[0].Key;

            // If the target form was not imported and does not exists in the target system return.
            if (string.IsNullOrWhiteSpace(targetFormId))
            {
                return false;
            }

            // Cache the result to avoid calling original mapping table, when it is possible.
            xmiIdToTargetFormId.Add(fromXmiId, targetFormId);

            return true;
        }

        /// <summary>
        /// Parsed view of one stored command name, split on '#' into name, form id and, for create
        /// commands, entity type and stereotype.
        /// </summary>
        private class CommandInfo
        {
            /// <summary>
            /// Starts valid with null optional parts; only the part count decides the shape. Split
            /// keeps empty entries, so "Open#" yields two parts with an empty form id, and an empty
            /// name yields one part.
            /// </summary>
            public CommandInfo(string configurationCommandName)
            {
                EntityType = null;
                StereoType = null;
                FormId = null;

                IsValid = true;

                string[] parts = configurationCommandName.Split(UserDefinedCommandSeparator);

                switch (parts.Length)
                {
                    case 1:
                        Name = parts[0];
                        break;

                    case 2:
                        IsUserDefinedCommand = true;
                        Name = parts[0];
                        FormId = parts[1];
                        break;

                    case 4:
                        IsUserDefinedCommand = true;
                        IsUserDefinedCreateCommand = true;
                        Name = parts[0];
                        FormId = parts[1];
                        EntityType = parts[2];
                        StereoType = parts[3];
                        break;

                    // Three parts, or five or more, mark the name invalid, so the service never
                    // rewrites it.
                    default:
                        IsValid = false;
                        break;
                }
            }

            /// <summary>
            /// Reassembles the name from its parts; an invalid instance gives an empty string,
            /// though the service calls this only on valid user-defined commands.
            /// </summary>
            public string GetCommandName()
            {
                if (!IsValid)
                {
                    return string.Empty;
                }

                if (!IsUserDefinedCommand)
                {
                    return Name;
                }

                if (IsUserDefinedCreateCommand)
                {
                    return Name + "#" + FormId + "#" + EntityType + "#" + StereoType;
                }

                return Name + "#" + FormId;
            }

            public string EntityType { get; }

            /// <summary>
            /// The only settable part, so the service can swap in the target form id before calling
            /// GetCommandName.
            /// </summary>
            public string FormId { get; set; }

            public bool IsUserDefinedCommand { get; }

            public bool IsUserDefinedCreateCommand { get; }

            public bool IsValid { get; }

            public string Name { get; }

            public string StereoType { get; }
        }
    }
}
