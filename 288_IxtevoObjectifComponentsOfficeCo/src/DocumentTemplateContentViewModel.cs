/*
 * Carries a document template's content and its context stereotype, filled from a
 * DocumentTemplateContentViewData, and returns only a computed checksum. It follows the same
 * pattern as the document content view model, but it has no Name and its context is a stereotype
 * id rather than an element id. Setters other than CalculatedChecksum are internal. Each setter
 * raises a change notification only when the value differs.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels
{
    /// <summary>
    /// The stored content of a document template: the large-data key of its file (TemplateContent),
    /// its file format, its context stereotype and the bookmarks, query instances and dashboard
    /// items it refers to.
    /// </summary>
    [ViewModel(typeof(DocumentTemplateContentViewData))]
    public class DocumentTemplateContentViewModel : ViewModel
    {
        private string _dataFormat;
        private string _templateContent;
        private EntityId _contextStereoTypeId;
        private string _contextStereoTypeName;
        private Dictionary<string, string> _existingBookmarks;
        private Dictionary<string, string> _existingQueryInstances;
        private Dictionary<string, string> _existingDashBoardItems;
        private string _calculatedChecksum;

        public string DataFormat
        {
            get { return _dataFormat; }
            internal set
            {
                if (_dataFormat != value)
                {
                    _dataFormat = value;
                    FirePropertyChanged("DataFormat");
                }
            }
        }

        /// <summary>
        /// Changes are detected by string equality. Reassigning identical text notifies nothing,
        /// while a switch from null to empty text does notify.
        /// </summary>
        public string TemplateContent
        {
            get { return _templateContent; }
            internal set
            {
                if (_templateContent != value)
                {
                    _templateContent = value;
                    FirePropertyChanged("TemplateContent");
                }
            }
        }

        /// <summary>
        /// ContextStereoTypeId is observed through GetObservedEntityIds. ContextStereoTypeName is
        /// only copied text and is not derived from the id here.
        /// </summary>
        public EntityId ContextStereoTypeId
        {
            get { return _contextStereoTypeId; }
            internal set
            {
                if (_contextStereoTypeId != value)
                {
                    _contextStereoTypeId = value;
                    FirePropertyChanged("ContextStereoTypeId");
                }
            }
        }

        public string ContextStereoTypeName
        {
            get { return _contextStereoTypeName; }
            internal set
            {
                if (_contextStereoTypeName != value)
                {
                    _contextStereoTypeName = value;
                    FirePropertyChanged("ContextStereoTypeName");
                }
            }
        }

        /// <summary>
        /// Dictionary setters compare references. Filling the held dictionary in place raises no
        /// notification; only assigning another dictionary object does.
        /// </summary>
        public Dictionary<string, string> ExistingBookmarks
        {
            get { return _existingBookmarks; }
            internal set
            {
                if (_existingBookmarks != value)
                {
                    _existingBookmarks = value;
                    FirePropertyChanged("ExistingBookmarks");
                }
            }
        }

        public Dictionary<string, string> ExistingQueryInstances
        {
            get { return _existingQueryInstances; }
            internal set
            {
                if (_existingQueryInstances != value)
                {
                    _existingQueryInstances = value;
                    FirePropertyChanged("ExistingQueryInstances");
                }
            }
        }

        public Dictionary<string, string> ExistingDashBoardItems
        {
            get { return _existingDashBoardItems; }
            internal set
            {
                if (_existingDashBoardItems != value)
                {
                    _existingDashBoardItems = value;
                    FirePropertyChanged("ExistingDashBoardItems");
                }
            }
        }

        /// <summary>
        /// Never filled from the view data, so it stays null until client code sets it. That value
        /// survives later CopyFromViewData calls.
        /// </summary>
        public string CalculatedChecksum
        {
            get { return _calculatedChecksum; }
            set
            {
                if (_calculatedChecksum != value)
                {
                    _calculatedChecksum = value;
                    FirePropertyChanged("CalculatedChecksum");
                }
            }
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException for any other view data type. The seven
            // properties are then set in order, and each notifies on its own.
            var data = (DocumentTemplateContentViewData) viewData;
            DataFormat = data.DataFormat;
            TemplateContent = data.TemplateContent;
            ContextStereoTypeId = data.ContextStereoTypeId;
            ContextStereoTypeName = data.ContextStereoTypeName;
            ExistingBookmarks = data.ExistingBookmarks;
            ExistingQueryInstances = data.ExistingQueryInstances;
            ExistingDashBoardItems = data.ExistingDashBoardItems;
        }

        /// <summary>
        /// Only the checksum of uploaded content goes back; the server keeps it with the entity.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            // The other fields of data are left as they were. CalculatedChecksum is written even
            // when it is null.
            var data = (DocumentTemplateContentViewData) viewData;
            data.CalculatedChecksum = CalculatedChecksum;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Nulls are skipped, so a template without a context stereotype yields only its own
            // id.
            if (EntityId != null) yield return EntityId;
            if (ContextStereoTypeId != null) yield return ContextStereoTypeId;
        }
    }
}
