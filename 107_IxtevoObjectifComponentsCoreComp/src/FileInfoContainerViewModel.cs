/*
 * Holds three child lists of file info models (text, code and binary) and exposes each one as a
 * read-only observable view. Outside code changes a list only through its CreateItemIn and
 * RemoveItemFrom methods. The framework rebuilds the lists through AddChild and
 * CopyFromViewDataCollection and reads them back through GetChildren and GetViewDataCollection.
 * The order text, code, binary is kept in every one of these methods.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    [ViewModel(typeof(FileInfoContainerViewData))]
    public class FileInfoContainerViewModel : ValidatingViewModel
    {
        /// <summary>
        /// The writable lists; they are passed to ReadOnlyObservableCollection, so
        /// ViewModelCollection must derive from ObservableCollection of the item type.
        /// </summary>
        private readonly ViewModelCollection<TextFileInfoModel> _textFileInfos = new ViewModelCollection<TextFileInfoModel>();
        private readonly ViewModelCollection<CodeFileInfoModel> _codeFileInfos = new ViewModelCollection<CodeFileInfoModel>();
        private readonly ViewModelCollection<BinaryFileInfoModel> _binaryFileInfos = new ViewModelCollection<BinaryFileInfoModel>();

        public FileInfoContainerViewModel()
        {
            // The read-only wrappers are built once and follow later adds and removes on the lists
            // they wrap, so bindings made to them stay valid.
            TextFileInfos = new ReadOnlyObservableCollection<TextFileInfoModel>(_textFileInfos);
            CodeFileInfos = new ReadOnlyObservableCollection<CodeFileInfoModel>(_codeFileInfos);
            BinaryFileInfos = new ReadOnlyObservableCollection<BinaryFileInfoModel>(_binaryFileInfos);
        }

        public ReadOnlyObservableCollection<TextFileInfoModel> TextFileInfos { get; private set; }

        /// <summary>
        /// With localInitialization true, the item is built here and initialised with this
        /// container's EntityId and this model as parent. Otherwise ViewModelService creates and
        /// initialises it. In both cases it is appended to the text list and returned.
        /// </summary>
        public TextFileInfoModel CreateItemInTextFileInfos(bool localInitialization)
        {
            TextFileInfoModel createdItem;
            if (localInitialization)
            {
                createdItem = new TextFileInfoModel();
                createdItem.InitNew(EntityId, this);
            }
            else
            {
                createdItem = ViewModelService.InitViewModel<TextFileInfoModel>(this);
            }

            // Uses the Add overload that takes this model, unlike AddChild, which adds the item
            // and then sets the parent separately.
            _textFileInfos.Add(this, createdItem);
            return createdItem;
        }

        public void RemoveItemFromTextFileInfos(TextFileInfoModel item)
        {
            _textFileInfos.Remove(item);
        }

        public ReadOnlyObservableCollection<CodeFileInfoModel> CodeFileInfos { get; private set; }

        public CodeFileInfoModel CreateItemInCodeFileInfos(bool localInitialization)
        {
            CodeFileInfoModel createdItem;
            if (localInitialization)
            {
                createdItem = new CodeFileInfoModel();
                createdItem.InitNew(EntityId, this);
            }
            else
            {
                createdItem = ViewModelService.InitViewModel<CodeFileInfoModel>(this);
            }

            _codeFileInfos.Add(this, createdItem);
            return createdItem;
        }

        public void RemoveItemFromCodeFileInfos(CodeFileInfoModel item)
        {
            _codeFileInfos.Remove(item);
        }

        protected override void Validate()
        {
            ValidateTextFileInfos();
            ValidateCodeFileInfos();
            ValidateBinaryFileInfos();
        }

        /// <summary>
        /// Starts from the base children and appends every text, then code, then binary item.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var result = base.GetChildren();

            result.AddRange(_textFileInfos.Cast<ViewModel>());
            result.AddRange(_codeFileInfos.Cast<ViewModel>());
            result.AddRange(_binaryFileInfos.Cast<ViewModel>());

            return result;
        }

        /// <summary>
        /// Chooses the list by matching the property name exactly; any other name goes to the base
        /// class. The parent is set to this model in every case, including the base path, and a
        /// child of the wrong type makes the cast throw.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "TextFileInfos")
            {
                _textFileInfos.Add((TextFileInfoModel)childViewModel);
            }
            else if (propertyName == "CodeFileInfos")
            {
                _codeFileInfos.Add((CodeFileInfoModel)childViewModel);
            }
            else if (propertyName == "BinaryFileInfos")
            {
                _binaryFileInfos.Add((BinaryFileInfoModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Each list is synchronised with its matching view data collection, with this model passed
        /// as the parent.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (FileInfoContainerViewData)viewData;
            _textFileInfos.CopyFromViewDataCollection(this, data.TextFileInfos);
            _codeFileInfos.CopyFromViewDataCollection(this, data.CodeFileInfos);
            _binaryFileInfos.CopyFromViewDataCollection(this, data.BinaryFileInfos);
        }

        /// <summary>
        /// Replaces the three view data collections with collections built from the current items.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (FileInfoContainerViewData)viewData;
            data.TextFileInfos = _textFileInfos.GetViewDataCollection<TextFileInfoData>();
            data.CodeFileInfos = _codeFileInfos.GetViewDataCollection<CodeFileInfoData>();
            data.BinaryFileInfos = _binaryFileInfos.GetViewDataCollection<BinaryFileInfoData>();
        }

        /// <summary>
        /// Observes only this model's own EntityId, and nothing when it is null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
        }
        
        public ReadOnlyObservableCollection<BinaryFileInfoModel> BinaryFileInfos { get; private set; }

        public BinaryFileInfoModel CreateItemInBinaryFileInfos(bool localInitialization)
        {
            BinaryFileInfoModel createdItem;
            if (localInitialization)
            {
                createdItem = new BinaryFileInfoModel();
                createdItem.InitNew(EntityId, this);
            }
            else
            {
                createdItem = ViewModelService.InitViewModel<BinaryFileInfoModel>(this);
            }

            _binaryFileInfos.Add(this, createdItem);
            return createdItem;
        }

        public void RemoveItemFromBinaryFileInfos(BinaryFileInfoModel item)
        {
            _binaryFileInfos.Remove(item);
        }

        /// <summary>
        /// The three list validators each pass a null message to SetValidationError under the
        /// list's property name.
        /// </summary>
        private void ValidateTextFileInfos()
        {
            string validationMessage = null;
            SetValidationError("TextFileInfos", validationMessage);
        }

        private void ValidateCodeFileInfos()
        {
            string validationMessage = null;
            SetValidationError("CodeFileInfos", validationMessage);
        }

        private void ValidateBinaryFileInfos()
        {
            string validationMessage = null;
            SetValidationError("BinaryFileInfos", validationMessage);
        }
    }

}
