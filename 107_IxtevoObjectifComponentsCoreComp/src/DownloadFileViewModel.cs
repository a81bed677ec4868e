/*
 * Carries a file name and its content as two bindable strings that are copied to and from
 * DownloadFileViewData. Each setter returns early on an equal value; otherwise it stores the
 * value, reruns Validate and then raises the change event. Neither validator checks anything, so
 * validation only passes null messages for Name and Content.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    [ViewModel(typeof(DownloadFileViewData))]
    public class DownloadFileViewModel : ValidatingViewModel
    {
        private string _name;
        private string _content;

        #region Properties

        public string Name
        {
            get { return _name; }
            set
            {
                // The string != operator compares values ordinally, so assigning an equal string
                // does nothing.
                if (_name != value)
                {
                    String oldValue = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        public string Content
        {
            get { return _content; }
            set
            {
                if (_content != value)
                {
                    String oldValue = _content;
                    _content = value;
                    Validate();
                    FirePropertyChanged("Content");
                }
            }
        }

        #endregion

        #region Initialization

        public DownloadFileViewModel()
        {
        }
        #endregion

        #region Validation

        protected override void Validate()
        {
            ValidateName();
            ValidateContent();
        }

        private void ValidateName()
        {
            string message = null;

            SetValidationError("Name", message);
        }

        private void ValidateContent()
        {
            string message = null;

            SetValidationError("Content", message);
        }

        #endregion

        #region Copy/Paste

        /// <summary>
        /// Assigns through the setters, so Validate can run up to twice during the copy, once for
        /// each property that changes.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            DownloadFileViewData viewDataCasted = (DownloadFileViewData)viewData;

            Name = viewDataCasted.Name;
            Content = viewDataCasted.Content;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            DownloadFileViewData viewDataCasted = (DownloadFileViewData)viewData;

            viewDataCasted.Name = Name;
            viewDataCasted.Content = Content;
        }

        #endregion

        /// <summary>
        /// Observes only the model's own id, and yields nothing when EntityId is null.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId; // this viewmodel.);
            }
        }
    }
}
