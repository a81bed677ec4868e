/*
 * Holds the editor state for a bookmark that places a diagram graphic, and converts it to and from
 * bookmark XML. The bookmark is named after the diagram view, and validation needs a bookmark id
 * within the length limit and a diagram name. When no diagram name is set, reading it picks the
 * first entry from AvailableDiagramViewDataNames, and Validate gives an empty id a new GUID.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreConstants;

namespace Ixtevo.Objectif.Components.WordComponent.WordAddinViewModels
{
    public class DiagramGraphicTabViewModel : BookmarkEditorViewModel
    {
        private readonly ObservableCollection<string> _availableDiagramViewDataNames = new ObservableCollection<string>();
        
        private string _diagramViewDataName = string.Empty;
        private bool _allowUpscaling;
        private bool _entityOrStereotypeIsDiagram;

        #region Properties

        public string DiagramViewDataName
        {
            get
            {
                // Lazy default: an empty name takes the first available entry when it is read, and
                // stays null if the collection is empty.
                if (string.IsNullOrEmpty(_diagramViewDataName)) 
                {
                    _diagramViewDataName = _availableDiagramViewDataNames.FirstOrDefault();
                }
                return _diagramViewDataName;
            }
            set
            {
                // Null becomes empty, so the next read of the getter picks a default again.
                _diagramViewDataName = value ?? string.Empty ;
                NotifyPropertyChanged(nameof(DiagramViewDataName));
                NotifyPropertyChanged(nameof(BookmarkName));
                Validate();
            }
        }


        public ObservableCollection<string> AvailableDiagramViewDataNames
        {
            get { return _availableDiagramViewDataNames; }
        }

        #endregion

        #region Overrides, instance methods

        public override XElement ToXml()
        {
            XElement bookmarkElement =
                new XElement(OFFICEDOCUMENT.XML_TAG_BOOKMARK_ROOT,
                      new XAttribute(OFFICEDOCUMENT.XML_ATTRIBUTE_BOOKMARK_KIND, OFFICEDOCUMENT.BOOKMARK_KIND_DIAGRAM_GRAPHIC),
                      new XAttribute(OFFICEDOCUMENT.XML_ATTRIBUTE_BOOKMARK_NAME, this.BookmarkName),
                      new XElement(OFFICEDOCUMENT.XML_TAG_DIAGRAM_VIEW_NAME, this.DiagramViewDataName),
                      new XElement(OFFICEDOCUMENT.XML_TAG_IMAGE_ALLOW_UPSCALING, this.AllowUpscaling)
                   );

            return bookmarkElement;
        }

        /// <summary>
        /// Returns null without a bookmark root or diagram name element. BookmarkID and
        /// MaxBookmarkNameLength are set before DiagramViewDataName because its setter runs
        /// Validate, which checks both values. Upscaling text other than true or false makes
        /// bool.Parse throw.
        /// </summary>
        public static DiagramGraphicTabViewModel FromXml(string bookmarkName, XElement bookmarkElement, int maxBookmarkNameLength)
        {
            if ((bookmarkElement == null) || (bookmarkElement.Name != OFFICEDOCUMENT.XML_TAG_BOOKMARK_ROOT))
            {
                return null;
            }

            XElement diagramNameElement = bookmarkElement.Element(OFFICEDOCUMENT.XML_TAG_DIAGRAM_VIEW_NAME);
            if (diagramNameElement == null)
            {
                return null;
            }
            
            XElement allowUpscalingElement = bookmarkElement.Element(OFFICEDOCUMENT.XML_TAG_IMAGE_ALLOW_UPSCALING);
            bool allowUpscaling = allowUpscalingElement != null && bool.Parse(allowUpscalingElement.Value);

            DiagramGraphicTabViewModel result = new DiagramGraphicTabViewModel
            {
                BookmarkID = bookmarkName ?? string.Empty,
                MaxBookmarkNameLength = maxBookmarkNameLength,
                DiagramViewDataName = diagramNameElement.Value,
                AllowUpscaling = allowUpscaling, 
            };
            return result;
        }

        /// <summary>
        /// Only the base state is cleared; DiagramViewDataName and AllowUpscaling keep their
        /// values.
        /// </summary>
        public override void Clear()
        {
            base.Clear();
        }

        protected override bool Validate()
        {
            if (string.IsNullOrEmpty(BookmarkID))
            {
                // The "N" format gives 32 hex digits with no hyphens, so a MaxBookmarkNameLength
                // under 32 leaves such a bookmark invalid.
                BookmarkID = Guid.NewGuid().ToString("N");
            }
            // Reading DiagramViewDataName here can set the field to its first-entry default.
            return this.IsValid = !(string.IsNullOrEmpty(BookmarkID)) && (BookmarkID.Length <= MaxBookmarkNameLength) &&
                                  !string.IsNullOrEmpty(DiagramViewDataName);
        }

        #endregion

        public bool AllowUpscaling
        {
            get { return _allowUpscaling; }
            set
            {
                _allowUpscaling = value;
                NotifyPropertyChanged(nameof(AllowUpscaling));
            }
        }

        /// <summary>
        /// A notifying flag that nothing in this class reads.
        /// </summary>
        public bool EntityOrStereotypeIsDiagram
        {
            get { return _entityOrStereotypeIsDiagram; }
            set
            {
                _entityOrStereotypeIsDiagram = value;
                NotifyPropertyChanged(nameof(EntityOrStereotypeIsDiagram));
            }
        }

        /// <summary>
        /// Reads the field directly rather than through the defaulting getter, so it stays empty
        /// until a name is set or the getter has filled it in.
        /// </summary>
        public override string BookmarkName  => _diagramViewDataName;  
    }
}
