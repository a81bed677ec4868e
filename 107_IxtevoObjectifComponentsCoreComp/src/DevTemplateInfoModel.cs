/*
 * Holds a template name and a list of BinaryFileInfoModel children, mirrored to and from a
 * DevTemplateInfoData. Views read the children through a read-only wrapper around a private
 * ViewModelCollection. GetChildren and AddChild report and attach the items of that collection.
 * CopyFromViewData fills both values from the data, and CopyToViewData writes them back, with the
 * list rebuilt as BinaryFileInfoData items.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary>
    /// View model of a DevTemplateInfoData: its values, copied from and to the view data, with a change
    /// notice for each property that changes.
    /// </summary>
    [ViewModel(typeof(DevTemplateInfoData))]
    public partial class DevTemplateInfoModel : ViewModel
    {
        /// <summary>
        /// The only store of the export file models. SystemExportFileInfos is a live read-only view
        /// of it, so every change here reaches bound views while outside code cannot add or remove
        /// items.
        /// </summary>
        private readonly ViewModelCollection<BinaryFileInfoModel> _systemExportFileInfos = new ViewModelCollection<BinaryFileInfoModel>();

        public DevTemplateInfoModel()
        {
            // Wrapped once, in the constructor. The collection is never replaced, so this wrapper
            // stays valid for the model's whole life.
            SystemExportFileInfos = new ReadOnlyObservableCollection<BinaryFileInfoModel>(_systemExportFileInfos);
        }

        private String _templateName;
        public String TemplateName
        {
            get { return _templateName; }
            set
            {
                if (!Equals(_templateName, value))
                {
                    _templateName = value;
                    FirePropertyChanged(nameof(TemplateName));
                }
            }
        }

        public ReadOnlyObservableCollection<BinaryFileInfoModel> SystemExportFileInfos { get; private set; }

        /// <summary>
        /// Appends the export file models to the base list, so a walk over the child tree reaches
        /// each of them.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var result = base.GetChildren();
            result.AddRange(_systemExportFileInfos.Cast<ViewModel>());
            return result;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case nameof(SystemExportFileInfos):
                    _systemExportFileInfos.Add((BinaryFileInfoModel)childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    // Returns here so that the SetParentViewModel call below runs only for
                    // children this class stored itself.
                    return;
            }

            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (DevTemplateInfoData)viewData;
            TemplateName = data.TemplateName;
            // The collection is filled from the data's items, with this model passed in alongside
            // them.
            _systemExportFileInfos.CopyFromViewDataCollection(this, data.SystemExportFileInfos);
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (DevTemplateInfoData)viewData;
            data.TemplateName = TemplateName;
            // Assigns a newly built collection of view data from the current models instead of
            // editing the one the data held before.
            data.SystemExportFileInfos = _systemExportFileInfos.GetViewDataCollection<BinaryFileInfoData>();
        }
    }
}
