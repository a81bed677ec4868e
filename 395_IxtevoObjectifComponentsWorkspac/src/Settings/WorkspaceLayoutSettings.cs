/*
 * Captures the pane tree of a workspace view model as an XML-serializable settings object and
 * reads it back. CreateWorkspaceSettings refuses to save while any pane content lacks its Content,
 * then prunes panes through GetPanesToSave. It builds a WorkspacePaneSettings tree recursively,
 * taking structure from the view models and size, collapse, active content and pinning from the
 * matching WorkspacePaneLayoutSettings entry. Each kept content is stored by the id
 * SerializationId builds, and contents without a usable id are dropped. Serialize and
 * CreateFromSerializedString use XmlSerializer, and reading returns null for blank or unreadable
 * text.
 */
using log4net;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Constants = Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.Constants;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Settings
{
    public class WorkspaceLayoutSettings
    {
        /// <summary>
        /// Exclusion is by exact runtime type, so subclasses of RelationshipBrowserViewModel are
        /// still saved.
        /// </summary>
        private static List<Type> _typesNotToBeSaved = new List<Type> { typeof(RelationshipBrowserViewModel) };

        public List<WorkspacePaneSettings> WorkspacePanes { get; set; }

        public string Serialize()
        {
            // GetType() gives the runtime type, so a derived instance is serialized with its own
            // type's shape.
            XmlSerializer serializer = new XmlSerializer(GetType());
            StringWriter stringWriter = new StringWriter();
            serializer.Serialize(stringWriter, this);
            return stringWriter.ToString();
        }

        public static WorkspaceLayoutSettings CreateFromSerializedString(string serializedData)
        {
            if (string.IsNullOrWhiteSpace(serializedData))
            {
                return null;
            }

            WorkspaceLayoutSettings workspaceSettings = null;
            // Any deserialization error is swallowed, so malformed or unrelated XML yields null
            // just like blank input.
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(WorkspaceLayoutSettings));
                StringReader reader = new StringReader(serializedData);
                workspaceSettings = (WorkspaceLayoutSettings)serializer.Deserialize(reader);
            }
            catch (Exception)
            {
            }

            return workspaceSettings;
        }

        public static string CreateWorkspaceLayout(WorkspaceViewModel workspaceViewModel, IEnumerable<WorkspacePaneLayoutSettings> paneLayoutSettings)
        {
            var settings = CreateWorkspaceSettings(workspaceViewModel, paneLayoutSettings);
            if (settings == null)
            {
                // An empty string means nothing was saved, which happens when some pane content
                // has no Content yet.
                return string.Empty;
            }
            else
            {
                return settings.Serialize();
            }
        }

        public static WorkspaceLayoutSettings CreateWorkspaceSettings(WorkspaceViewModel workspaceViewModel, IEnumerable<WorkspacePaneLayoutSettings> paneLayoutSettings)
        {
            // Refuses to take a snapshot while any pane content enumerated by WithChildren over
            // WorkspacePanes lacks Content. This also keeps IsInvalidContent and
            // IsRevisionViewModel below from being reached with null.
            if (workspaceViewModel.WorkspacePanes.WithChildren(pane => pane.WorkspacePanes)
                                      .SelectMany(pane => pane.WorkspacePaneContents.Where(paneContent => paneContent.Content == null))
                                      .Any())
            {
                return null;
            }

            var setting = new WorkspaceLayoutSettings();
            var paneListToSave = new List<WorkspacePaneViewModel>();
            // paneListToSave is the flat list of every pane to keep, at any depth. Only top-level
            // panes are tested here, and CreatePaneSettings uses the same list to filter children.
            foreach (var pane in workspaceViewModel.WorkspacePanes)
            {
                paneListToSave.AddRange(GetPanesToSave(pane));
            }
            var panesWithContentToSave = new List<WorkspacePaneSettings>();
            foreach (var pane in workspaceViewModel.WorkspacePanes)
            {
                if (paneListToSave.Contains(pane))
                {
                    panesWithContentToSave.Add(CreatePaneSettings(pane, paneLayoutSettings, paneListToSave));
                }
            }
            setting.WorkspacePanes = panesWithContentToSave;
            return setting;
        }

        private static WorkspacePaneSettings CreatePaneSettings(WorkspacePaneViewModel workspacePane, IEnumerable<WorkspacePaneLayoutSettings> paneLayoutSettings, IEnumerable<WorkspacePaneViewModel> panesToSave)
        {
            var paneSetting = new WorkspacePaneSettings();
            paneSetting.PaneInstanceId = workspacePane.InstanceId;
            if (paneLayoutSettings != null)
            {
                // The first layout entry with the same PaneInstanceId supplies size, size type,
                // collapse, active content and pinning. Without one, or with a null collection,
                // these keep their defaults: 0, null, false, null and false.
                var matchingPaneSettings = paneLayoutSettings.FirstOrDefault(setting => setting.PaneInstanceId == workspacePane.InstanceId);

                if (matchingPaneSettings != null)
                {
                    paneSetting.Size = matchingPaneSettings.Size;
                    paneSetting.SizeType = matchingPaneSettings.SizeType;
                    paneSetting.IsCollapsed = matchingPaneSettings.IsCollapsed;
                    paneSetting.ActiveContentInstanceId = matchingPaneSettings.ActiveContentInstanceId;
                    paneSetting.IsNavigationPinned = matchingPaneSettings.IsNavigationPinned;
                }
            }

            paneSetting.SplitterOrientation = workspacePane.SplitterOrientation;
            paneSetting.Position = workspacePane.Position;
            paneSetting.PaneKind = workspacePane.PaneKind;

            var workspacePaneList = new List<WorkspacePaneSettings>();
            foreach (var childPane in workspacePane.WorkspacePanes)
            {
                if (panesToSave.Contains(childPane))
                {
                    workspacePaneList.Add(CreatePaneSettings(childPane, paneLayoutSettings, panesToSave));
                }
            }
            paneSetting.WorkspacePanes = workspacePaneList;

            var paneContentList = new List<WorkspacePaneContentSettings>();
            foreach (var paneContent in workspacePane.WorkspacePaneContents)
            {
                var paneContentSetting = CreatePaneContentSettings(paneContent);
                // Contents with no saveable id are skipped, as are revision view models. Because
                // of the && order, IsRevisionViewModel is read only for contents that passed
                // IsInvalidContent.
                if (paneContentSetting != null && !paneContent.Content.IsRevisionViewModel)
                {
                    paneContentList.Add(paneContentSetting);
                }
            }
            paneSetting.WorkspacePaneContents = paneContentList;

            return paneSetting;
        }

        private static WorkspacePaneContentSettings CreatePaneContentSettings(WorkspacePaneContentViewModel workspacePaneContent)
        {
            if (IsInvalidContent(workspacePaneContent.Content))
            {
                return null;
            }

            var paneContentSetting = new WorkspacePaneContentSettings();
            paneContentSetting.PaneContentInstanceId = workspacePaneContent.InstanceId;
            paneContentSetting.Name = workspacePaneContent.Name;
            paneContentSetting.StereoTypeHierarchy = workspacePaneContent.StereoTypeHierarchy;
            // This is null for Added or Deleted view models, which drops the content below; states
            // not handled there throw.
            paneContentSetting.ContentViewSerializationId = SerializationId.GetSerializationIdForViewModel(workspacePaneContent.Content);

            if (string.IsNullOrEmpty(paneContentSetting.ContentViewSerializationId))
            {
                return null;
            }
            return paneContentSetting;
        }

        private static List<WorkspacePaneViewModel> GetPanesToSave(WorkspacePaneViewModel currentPane)
        {
            var panesToSave = new List<WorkspacePaneViewModel>();
            foreach (var childPane in currentPane.WorkspacePanes)
            {
                panesToSave.AddRange(GetPanesToSave(childPane));
            }
            // Children are processed first, so a pane is kept whenever any descendant is kept.
            // Otherwise it is kept if it has at least one valid content or no contents at all; a
            // pane whose only content is a RelationshipBrowserViewModel, for example, fails this
            // test.
            if (panesToSave.Any() || currentPane.WorkspacePaneContents.Any(pane => !IsInvalidContent(pane.Content)) || !currentPane.WorkspacePaneContents.Any())
            {
                panesToSave.Add(currentPane);
            }
            else if (currentPane.PaneKind == Constants.WorkspacePaneKind.Content)
            {
                // A Content pane with only invalid contents is still kept when its parent pane has
                // any Content-kind child. That check also counts the current pane if it is listed
                // among the parent's WorkspacePanes.
                var parentPane = currentPane.ParentViewModel as WorkspacePaneViewModel;
                if (parentPane != null)
                {
                    if (parentPane.WorkspacePanes.Any(pane => pane.PaneKind == Constants.WorkspacePaneKind.Content))
                    {
                        panesToSave.Add(currentPane);
                    }
                }
            }
            return panesToSave;
        }

        //Will return True if the viewModel type is not allowed to be saved in the workspace or if it has no entityId.
        private static bool IsInvalidContent(ViewModel viewModel)
        {
            // Output view models count as valid even without an EntityId. Any other view model
            // needs an EntityId and a type outside the exclusion list.
            if (viewModel is OutputViewModel)
            {
                return false;
            }
            if (viewModel.EntityId == null)
            {
                return true;
            }

            return _typesNotToBeSaved.Contains(viewModel.GetType());
        }
    }
}
