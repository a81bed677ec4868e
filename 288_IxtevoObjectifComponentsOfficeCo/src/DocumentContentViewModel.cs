/*
 * Carries a stored document's content and its context, filled from a DocumentContentViewData, and
 * sends back only a checksum. Every property except CalculatedChecksum has an internal setter, so
 * outside this assembly the content can only be read while the checksum can be set. Each setter
 * notifies only on a real change. CopyFromViewData never touches CalculatedChecksum, so a checksum
 * set before a reload stays in place. GetObservedEntityIds reports the entity itself and its
 * context element.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels
{
    /// <summary>
    /// The stored content of a document: the large-data key of its file (Content), its file format,
    /// its context element and the bookmarks, query instances and dashboard items it refers to.
    /// </summary>
    [ViewModel(typeof(DocumentContentViewData))]
    public class DocumentContentViewModel : ViewModel
    {
        private string _name;
        private string _dataFormat;
        private string _content;
        private EntityId _contextElementId;
        private string _contextElementName;
        private string _contextStereoTypeName;
        private Dictionary<string, string> _existingBookmarks;
        private Dictionary<string, string> _existingQueryInstances;
        private Dictionary<string, string> _existingDashBoardItems;
        private string _calculatedChecksum;

        /// <summary>
        /// String setters use the string equality operator. Assigning text equal to the current
        /// value, for example "docx" over "docx", raises nothing, while null over "" counts as a
        /// change and notifies.
        /// </summary>
        public string Name
        {
            get { return _name; }
            internal set
            {
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged("Name");
                }
            }
        }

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

        public string Content
        {
            get { return _content; }
            internal set
            {
                if (_content != value)
                {
                    _content = value;
                    FirePropertyChanged("Content");
                }
            }
        }

        /// <summary>
        /// ContextElementId is the only id here that is also observed. ContextElementName and
        /// ContextStereoTypeName arrive as plain text, and this class does not keep them in step
        /// with the id.
        /// </summary>
        public EntityId ContextElementId
        {
            get { return _contextElementId; }
            internal set
            {
                if (_contextElementId != value)
                {
                    _contextElementId = value;
                    FirePropertyChanged("ContextElementId");
                }
            }
        }

        public string ContextElementName
        {
            get { return _contextElementName; }
            internal set
            {
                if (_contextElementName != value)
                {
                    _contextElementName = value;
                    FirePropertyChanged("ContextElementName");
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
        /// The three dictionary setters compare by reference. Changing the held dictionary in place
        /// and assigning the same instance again raises no notification; only a different
        /// dictionary object does.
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
        /// This value is never read from the view data, so it stays null until client code assigns
        /// it.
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
            // Nine properties are copied in this order, and each raises its own notification if it
            // changed. The cast throws InvalidCastException for any other view data type.
            var data = (DocumentContentViewData) viewData;
            Name = data.Name;
            DataFormat = data.DataFormat;
            Content = data.Content;
            ContextElementId = data.ContextElementId;
            ContextElementName = data.ContextElementName;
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
            var data = (DocumentContentViewData) viewData;
            data.CalculatedChecksum = CalculatedChecksum;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Null ids are skipped. A document with no context element yields only its own id, or
            // nothing if EntityId is null as well.
            if (EntityId != null) yield return EntityId;
            if (ContextElementId != null) yield return ContextElementId;
        }
    }
}
