/*
 * Wraps a view model shown in a workspace pane and derives a display name and a stereotype
 * hierarchy string from it by reflection. Assigning Content triggers both derivations. The name
 * comes from an AlternativePaneContentName or Name string property, falling back to the localized
 * type name. The hierarchy comes from a StereoTypeHierarchy or StereoTypeName property. Only Name
 * and StereoTypeHierarchy are copied to and from WorkspacePaneContentViewData, and changing either
 * one reruns Validate before raising its change notification.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Constants = Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.Constants;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels
{
    [ViewModel(typeof(WorkspacePaneContentViewData))]
    public class WorkspacePaneContentViewModel : ValidatingViewModel
    {

        #region Validation

        /// <summary>
        /// Each Validate* method below passes null as the error for its property name, so a run
        /// records no error for Content, Name, Settings, StereoTypeHierarchy or
        /// ContentViewModelTypeFullName.
        /// </summary>
        protected override void Validate()
        {
            ValidateContent();
            ValidateName();
            ValidateSettings();
            ValidateStereoTypeHierarchy();
            ValidateContentViewModelTypeFullName();
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (WorkspacePaneContentViewData)viewData;
            // Assigning through the setters means each changed value reruns Validate and raises
            // its notification; Content, Settings and ContentViewModelTypeFullName are left as
            // they are.
            Name = data.Name;
            StereoTypeHierarchy = data.StereoTypeHierarchy;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (WorkspacePaneContentViewData)viewData;
            data.Name = Name;
            data.StereoTypeHierarchy = StereoTypeHierarchy;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        private ViewModel _content;
        public ViewModel Content
        {
            get
            {
                return _content;
            }
            set
            {
                if (_content != value)
                {
                    // Name and StereoTypeHierarchy are derived before the Content notification
                    // fires, so their notifications come first. Setting Content to null leaves
                    // both derived values unchanged.
                    _content = value;
                    InitNameFromContent();
                    InitStereoTypeHierarchyFromContent();
                    FirePropertyChanged("Content");
                }
            }
        }

        private string _name;
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                if (_name != value)
                {
                    string oldValue = _name;
                    _name = value;
                    // Validate runs only on a real change, and before listeners are notified.
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        private void ValidateContent()
        {
            string errorString = null;
            SetValidationError("Content", errorString);
        }

        private void ValidateName()
        {
            string errorString = null;
            SetValidationError("Name", errorString);
        }

        /// <summary>
        /// Returns the empty string for null Content. Otherwise a string value of
        /// AlternativePaneContentName wins, then a string value of Name. A missing property, a
        /// non-string or null value, or any exception from reflection falls through to localizing
        /// the content's full type name.
        /// </summary>
        public string GetContentName()
        {
            if (Content == null)
            {
                return string.Empty;
            }

            try
            {
                PropertyInfo property = Content.GetType().GetProperty("AlternativePaneContentName");
                if (property == null)
                {
                    property = Content.GetType().GetProperty("Name");
                }


                if (property != null)
                {
                    object value = property.GetValue(Content, null);

                    if (value is string)
                    {
                        return (string)value;
                    }
                }
            }
            catch (Exception)
            {
            }
            //we want to operate lazily inside workspaces, therefore calling localize after attempting to retrieve Name property before
            string content = LocalizationService.Localize(Content.GetType().FullName);
            // A localized result that begins with "@" is discarded, and the method returns the
            // empty string instead.
            if (!content.StartsWith("@"))
            {
                return content;
            }

            return string.Empty;
        }

        private void InitNameFromContent()
        {
            if (Content == null)
            {
                return;
            }

            Name = GetContentName();
        }

        /// <summary>
        /// When the content type has both properties, StereoTypeHierarchy is preferred over
        /// StereoTypeName. When it has neither, the hierarchy is set to the empty string.
        /// </summary>
        private void InitStereoTypeHierarchyFromContent()
        {
            if (Content == null)
            {
                return;
            }

            try
            {
                string hierarchyResult = string.Empty;
                var contentType = Content.GetType();

                var stereoTypeHierarchyInfo = contentType.GetProperty("StereoTypeHierarchy");
                var stereoTypeNameInfo = contentType.GetProperty("StereoTypeName");

                if (stereoTypeHierarchyInfo != null)
                {
                    // A null property value makes ToString throw; the exception is swallowed below
                    // and StereoTypeHierarchy keeps its previous value.
                    hierarchyResult = stereoTypeHierarchyInfo.GetValue(Content, null).ToString();
                }
                else if (stereoTypeNameInfo != null)
                {
                    hierarchyResult = stereoTypeNameInfo.GetValue(Content, null).ToString();
                }

                StereoTypeHierarchy = hierarchyResult;
            }
            catch (Exception)
            { }
        }

        private Settings.WorkspacePaneContentSettings _settings;
        public Settings.WorkspacePaneContentSettings Settings
        {
            get
            {
                return _settings;
            }
            set
            {
                // Unlike Name and StereoTypeHierarchy, changing Settings raises the notification
                // without running Validate, and Settings is not part of either view data copy.
                if (_settings != value)
                {
                    _settings = value;
                    FirePropertyChanged("Settings");
                }
            }
        }
        private void ValidateSettings()
        {
            string errorString = null;
            SetValidationError("Settings", errorString);
        }

        private string _stereoTypeHierarchy;
        public string StereoTypeHierarchy
        {
            get
            {
                return _stereoTypeHierarchy;
            }
            set
            {
                if (_stereoTypeHierarchy != value)
                {
                    string oldValue = _stereoTypeHierarchy;
                    _stereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged("StereoTypeHierarchy");
                }
            }
        }

        /// <summary>
        /// Plain auto-property: setting it neither validates nor notifies, and it is not copied to
        /// or from the view data.
        /// </summary>
        public string ContentViewModelTypeFullName { get; set; }

        private void ValidateStereoTypeHierarchy()
        {
            string errorString = null;
            SetValidationError("StereoTypeHierarchy", errorString);
        }

        private void ValidateContentViewModelTypeFullName()
        {
            string errorString = null;
            SetValidationError("ContentViewModelTypeFullName", errorString);
        }

        #endregion
    }
}
