/*
 * Holds a document's data format, content and list of diagrams for display, filled from
 * DocumentDiagramsViewData by CopyFromViewData. The two string properties raise change
 * notifications only when a new value differs from the stored one. The diagram list is refreshed
 * through CopyFromViewDataCollection with this model as parent. The model's own EntityId, when
 * set, is the only observed entity.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels
{
    [ViewModel(typeof(DocumentDiagramsViewData))]
    public class DocumentDiagramsViewModel : ViewModel
    {
        private string _dataFormat;
        public string DataFormat
        {
            get
            {
                return _dataFormat;
            }

            // With an internal setter, code outside the assembly can only read this value, and it
            // is normally filled from view data.
            internal set
            {
                if (_dataFormat == value)
                {
                    return;
                }

                _dataFormat = value;
                FirePropertyChanged(nameof(DataFormat));
            }
        }

        private string _content;
        public string Content
        {
            get
            {
                return _content;
            }

            internal set
            {
                if (_content == value)
                {
                    return;
                }

                _content = value;
                FirePropertyChanged(nameof(Content));
            }
        }

        #region Diagrams
        /// <summary>
        /// The backing list is owned by this model. Diagrams exposes only read-only wrappers over
        /// it, so the list changes through CopyFromViewData.
        /// </summary>
        private readonly ViewModelCollection<DiagramViewModel> _diagrams = new ViewModelCollection<DiagramViewModel>();
        public ReadOnlyObservableCollection<DiagramViewModel> Diagrams
        {
            // Each get builds a new wrapper over the same list, so callers see later changes but
            // never get the same wrapper instance twice.
            get { return new ReadOnlyObservableCollection<DiagramViewModel>(_diagrams); }
        }
        #endregion

        protected override void CopyFromViewData(ViewData viewData)
        {
            DocumentDiagramsViewData documentDiagramsViewData = (DocumentDiagramsViewData)viewData;
            DataFormat = documentDiagramsViewData.DataFormat;
            Content = documentDiagramsViewData.Content;

            _diagrams.CopyFromViewDataCollection(this, documentDiagramsViewData.Diagrams);
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
    }
}
