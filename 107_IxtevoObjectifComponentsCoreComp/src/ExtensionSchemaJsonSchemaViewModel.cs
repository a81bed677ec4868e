/*
 * View model holding a JSON schema text and its name, copied one to one from and to an
 * ExtensionSchemaJsonSchemaViewData. Each setter re-runs Validate only when the value changes, but
 * both checks clear errors and never set one. Only the view model's own EntityId is reported as
 * observed.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

[ViewModel(typeof(ExtensionSchemaJsonSchemaViewData))]
public class ExtensionSchemaJsonSchemaViewModel : ValidatingViewModel
{
    private string _schema;

    private string _name;


    public string Schema
    {
        get { return _schema; }
        set
        {
            // String inequality compares by value, so assigning the same text again neither
            // validates nor notifies.
            if (_schema != value)
            {
                string oldSchemaValue = _schema;

                _schema = value;

                Validate();
                FirePropertyChanged("Schema");
            }
        }
    }

    public string Name
    {
        get { return _name; }
        set
        {
            if (_name != value)
            {
                string oldNameValue = _name;

                _name = value;

                Validate();
                FirePropertyChanged("Name");
            }
        }
    }

    public ExtensionSchemaJsonSchemaViewModel()
    {
    }

    protected override void Validate()
    {
        ValidateSchema();
        ValidateName();
    }

    private void ValidateSchema()
    {
        // A null error only clears any existing error for Schema.
        const string validationError = null;

        SetValidationError("Schema", validationError);
    }

    private void ValidateName()
    {
        const string validationError = null;

        SetValidationError("Name", validationError);
    }

    protected override void CopyFromViewData(ViewData viewData)
    {
        var extensionSchemaJsonSchemaViewData = (ExtensionSchemaJsonSchemaViewData)viewData;

        // Assigning through the setters means each loaded value that differs from the current one
        // raises a change notification.
        Schema = extensionSchemaJsonSchemaViewData.Schema;
        Name = extensionSchemaJsonSchemaViewData.Name;
    }

    protected override void CopyToViewData(ViewData viewData)
    {
        var extensionSchemaJsonSchemaViewData = (ExtensionSchemaJsonSchemaViewData)viewData;

        extensionSchemaJsonSchemaViewData.Schema = Schema;
        extensionSchemaJsonSchemaViewData.Name = Name;
    }

    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
        if (EntityId != null)
        {
            yield return EntityId;
        }
    }
}
