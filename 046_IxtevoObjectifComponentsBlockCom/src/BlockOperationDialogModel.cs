/*
 * Backs a dialog for editing a block operation: its description, declaration and name, an optional
 * element-state child, and the name and id of its request, response and source code. Values come
 * in from BlockOperationDialogData through CopyFromViewData and go back through CopyToViewData.
 * Most setters run the whole Validate pass before notifying, and that pass writes an error entry
 * for every property, though only an empty Name yields a message. Each id setter also recomputes
 * its CanOpen flag from the id, so those flags are derived and never copied from data.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
    /// <summary>
    /// Model root for a block operation dialog.
    /// </summary>
    [ViewModel( typeof( BlockOperationDialogData ) )]
    public class BlockOperationDialogModel : ValidatingViewModel, IDialogModel
    {
        public Action<ViewModel> ProcessResultAction { get; set; }

        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                // An unchanged value skips both validation and notification. Validate runs first,
                // so when listeners hear about Description, every property's error entry already
                // reflects the new state.
                if ( _description != value )
                {
                    var lastValue = _description;
                    _description = value;
                    Validate();
                    FirePropertyChanged( "Description" );
                }
            }
        }

        public string Declaration
        {
            get
            {
                return _declaration;
            }
            set
            {
                if ( _declaration != value )
                {
                    var lastValue = _declaration;
                    _declaration = value;
                    Validate();
                    FirePropertyChanged( "Declaration" );
                }
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                if ( _name != value )
                {
                    var lastValue = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged( "Name" );
                }
            }
        }

        public ElementStateViewModel Element
        {
            get
            {
                return _element;
            }
            set
            {
                // Reference comparison decides whether this is a change. A new element is linked
                // to this dialog as parent, validation runs, and then the event fires. Setting
                // null clears the field without linking anything.
                if ( !ReferenceEquals( _element, value ) )
                {
                    _element = value;
                    if ( _element != null )
                    {
                        _element.SetParentViewModel( this );
                    }
                    Validate();
                    FirePropertyChanged( "Element" );
                }
            }
        }

        protected override void Validate()
        {
            // Each helper calls SetValidationError for one property, so a full pass both sets new
            // errors and clears stale ones. For example, with Name "" the Name entry gets the
            // localized message and all fourteen other entries are reset to null. With Name "Op"
            // all fifteen entries are null.
            ValidateDescription();
            ValidateDeclaration();
            ValidateName();
            ValidateElement();
            ValidateIsReadOnly();
            ValidateRequestName();
            ValidateRequestId();
            ValidateResponseName();
            ValidateResponseId();
            ValidateSourceCodeName();
            ValidateSourceCodeId();
            ValidateCanOpenSourceCode();
            ValidateCanOpenResponse();
            ValidateCanOpenRequest();
            ValidateProcessResultAction();
        }

        private void ValidateDescription()
        {
            string message = null;
            SetValidationError( "Description", message );
        }

        private void ValidateDeclaration()
        {
            string message = null;
            SetValidationError( "Declaration", message );
        }

        private void ValidateName()
        {
            string message = null;
            // Both null and "" fail this check. A whitespace-only name such as " " passes, because
            // IsNullOrEmpty does not trim.
            if ( string.IsNullOrEmpty( _name ) )
            {
                message = LocalizationService.Localize( "GenericDialog_Validation_NameIsEmpty" );
            }
            SetValidationError( "Name", message );
        }

        private void ValidateElement()
        {
            string message = null;
            SetValidationError( "Element", message );
        }

        protected override List<ViewModel> GetChildren()
        {
            var result = base.GetChildren();
            // The element field is added even when null, so the returned list may contain a null
            // entry.
            result.Add( _element );
            return result;
        }

        protected override void AddChild( ViewModel childViewModel, string propertyName )
        {
            // The element is stored directly in the field, which skips the Element setter's
            // Validate call and notification. The parent link is still set below for every child.
            if (propertyName == "Element")
            {
#pragma warning disable S4158
                _element = (ElementStateViewModel)childViewModel;
#pragma warning restore S4158
            }
            else
            {
                base.AddChild( childViewModel, propertyName );
            }

            childViewModel.SetParentViewModel( this );
        }

        protected override void CopyFromViewData( ViewData viewData )
        {
            // The cast throws InvalidCastException if the data is not a BlockOperationDialogData.
            var typedViewData = (BlockOperationDialogData)viewData;

            // Every assignment goes through its setter, so Validate can run once per changed
            // property while the copy is only half done. For example, when Description changes
            // first, Name is checked against its old value, and the error is settled only when
            // Name or a later property triggers validation again. IsReadOnly, ProcessResultAction
            // and the CanOpen flags are not read from the data; the flags follow from the id
            // setters.
            Description = typedViewData.Description;
            Declaration = typedViewData.Declaration;
            Name = typedViewData.Name;
            RequestName = typedViewData.RequestName;
            RequestId = typedViewData.RequestId;
            ResponseName = typedViewData.ResponseName;
            ResponseId = typedViewData.ResponseId;
            SourceCodeName = typedViewData.SourceCodeName;
            SourceCodeId = typedViewData.SourceCodeId;
            // The factory receives this dialog as parent. Missing element data clears Element to
            // null, which also re-validates and notifies if a child was set.
            Element = typedViewData.Element != null ? ViewModelFactory.GetOrCreate<ElementStateViewModel>( this, typedViewData.Element ) : null;
        }

        protected override void CopyToViewData( ViewData viewData )
        {
            // The cast throws InvalidCastException if the data is not a BlockOperationDialogData.
            var operationData = (BlockOperationDialogData)viewData;

            // Only the editable and descriptive values are written back. IsReadOnly and the
            // CanOpen flags stay in the view model.
            operationData.Description = Description;
            operationData.Declaration = Declaration;
            operationData.Name = Name;
            operationData.RequestName = RequestName;
            operationData.RequestId = RequestId;
            operationData.ResponseName = ResponseName;
            operationData.ResponseId = ResponseId;
            operationData.SourceCodeName = SourceCodeName;
            operationData.SourceCodeId = SourceCodeId;
            // The element is converted back to its own ElementStateViewData, and a missing element
            // is written as null.
            operationData.Element = Element != null ? Element.GetViewData<Objectif.Components.CoreComponent.CoreViewDatas.ElementStateViewData>() : null;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // The sequence yields up to four ids, in the order dialog, request, response and
            // source code, and any that are null are skipped.
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (RequestId != null)
            {
                yield return RequestId;
            }
            if (ResponseId != null)
            {
                yield return ResponseId;
            }
            if (SourceCodeId != null)
            {
                yield return SourceCodeId;
            }
        }
        public bool IsReadOnly
        {
            get
            {
                return _isReadOnly;
            }
            set
            {
                // Unlike the text and id setters, this one neither validates nor depends on other
                // properties; it only notifies on a real change.
                if ( _isReadOnly != value )
                {
                    _isReadOnly = value;
                    FirePropertyChanged( "IsReadOnly" );
                }
            }
        }

        private void ValidateIsReadOnly()
        {
            string message = null;
            SetValidationError( "IsReadOnly", message );
        }
        public string RequestName
        {
            get
            {
                return _requestName;
            }
            set
            {
                if ( _requestName != value )
                {
                    var lastValue = _requestName;
                    _requestName = value;
                    Validate();
                    FirePropertyChanged( "RequestName" );
                }
            }
        }

        public EntityId RequestId
        {
            get
            {
                return _requestId;
            }
            set
            {
                // This setter has no early exit. It always stores the value, recomputes
                // CanOpenRequest and re-validates, and fires RequestId only when the id changes
                // with the version ignored.
                var currentValue = _requestId;
                _requestId = value;
                // A request can be opened only when three things hold: the id is set, it has list
                // access, and it is not a RevisionEntityId marked as a deleted revision stub. For
                // example, a deleted stub gives false even though it is non-null.
                CanOpenRequest = _requestId != null && _requestId.HasListAccessKind() && !( _requestId is RevisionEntityId && ( (RevisionEntityId)_requestId ).IsDeletedRevisionStub );
                Validate();
                if ( ( currentValue == null && _requestId != null ) || ( currentValue != null && !currentValue.EqualsIgnoreVersion( _requestId ) ) )
                {
                    FirePropertyChanged( "RequestId" );
                }
            }
        }

        public string ResponseName
        {
            get
            {
                return _responseName;
            }
            set
            {
                if ( _responseName != value )
                {
                    var lastValue = _responseName;
                    _responseName = value;
                    Validate();
                    FirePropertyChanged( "ResponseName" );
                }
            }
        }

        public EntityId ResponseId
        {
            get
            {
                return _responseId;
            }
            set
            {
                var currentValue = _responseId;
                _responseId = value;
                // CanOpenResponse follows the same three conditions as CanOpenRequest, applied to
                // the response id.
                CanOpenResponse = _responseId != null && _responseId.HasListAccessKind() && !( _responseId is RevisionEntityId && ( (RevisionEntityId)_responseId ).IsDeletedRevisionStub );
                Validate();
                if ( ( currentValue == null && _responseId != null ) || ( currentValue != null && !currentValue.EqualsIgnoreVersion( _responseId ) ) )
                {
                    FirePropertyChanged( "ResponseId" );
                }
            }
        }

        public string SourceCodeName
        {
            get
            {
                return _sourceCodeName;
            }
            set
            {
                if ( _sourceCodeName != value )
                {
                    var lastValue = _sourceCodeName;
                    _sourceCodeName = value;
                    Validate();
                    FirePropertyChanged( "SourceCodeName" );
                }
            }
        }

        public EntityId SourceCodeId
        {
            get
            {
                return _sourceCodeId;
            }
            set
            {
                var currentValue = _sourceCodeId;
                _sourceCodeId = value;
                // CanOpenSourceCode follows the same three conditions, applied to the source code
                // id.
                CanOpenSourceCode = _sourceCodeId != null && _sourceCodeId.HasListAccessKind() && !( _sourceCodeId is RevisionEntityId && ( (RevisionEntityId)_sourceCodeId ).IsDeletedRevisionStub );
                Validate();
                if ( ( currentValue == null && _sourceCodeId != null ) || ( currentValue != null && !currentValue.EqualsIgnoreVersion( _sourceCodeId ) ) )
                {
                    FirePropertyChanged( "SourceCodeId" );
                }
            }
        }

        private void ValidateRequestName()
        {
            string message = null;
            SetValidationError( "RequestName", message );
        }

        private void ValidateRequestId()
        {
            string message = null;
            SetValidationError( "RequestId", message );
        }

        private void ValidateResponseName()
        {
            string message = null;
            SetValidationError( "ResponseName", message );
        }

        private void ValidateResponseId()
        {
            string message = null;
            SetValidationError( "ResponseId", message );
        }

        private void ValidateSourceCodeName()
        {
            string message = null;
            SetValidationError( "SourceCodeName", message );
        }

        private void ValidateSourceCodeId()
        {
            string message = null;
            SetValidationError( "SourceCodeId", message );
        }
        public bool CanOpenSourceCode
        {
            get
            {
                return _canOpenSourceCode;
            }
            set
            {
                // The early return keeps the frequent recomputation from the id setters quiet when
                // the flag's value does not change.
                if ( _canOpenSourceCode == value )
                {
                    return;
                }
                _canOpenSourceCode = value;
                FirePropertyChanged( "CanOpenSourceCode" );
            }
        }

        public bool CanOpenResponse
        {
            get
            {
                return _canOpenResponse;
            }
            set
            {
                if ( _canOpenResponse == value )
                {
                    return;
                }
                _canOpenResponse = value;
                FirePropertyChanged( "CanOpenResponse" );
            }
        }

        public bool CanOpenRequest
        {
            get
            {
                return _canOpenRequest;
            }
            set
            {
                if ( _canOpenRequest == value )
                {
                    return;
                }
                _canOpenRequest = value;
                FirePropertyChanged( "CanOpenRequest" );
            }
        }

        private void ValidateCanOpenSourceCode()
        {
            string message = null;
            SetValidationError( "CanOpenSourceCode", message );
        }
        private void ValidateCanOpenResponse()
        {
            string message = null;
            SetValidationError( "CanOpenResponse", message );
        }
        private void ValidateCanOpenRequest()
        {
            string message = null;
            SetValidationError( "CanOpenRequest", message );
        }

        private void ValidateProcessResultAction()
        {
            string message = null;
            SetValidationError( "ProcessResultAction", message );
        }

        private string _description;
        private string _declaration;
        private string _name;
        private bool _isReadOnly;
        private string _requestName;
        private EntityId _requestId;
        private string _responseName;
        private EntityId _responseId;
        private string _sourceCodeName;
        private EntityId _sourceCodeId;
        /// <summary>
        /// These three flags are written only by the matching id setters. Neither CopyFromViewData
        /// nor CopyToViewData transfers them.
        /// </summary>
        private bool _canOpenSourceCode;
        private bool _canOpenResponse;
        private bool _canOpenRequest;
        private ElementStateViewModel _element;
    }
}
