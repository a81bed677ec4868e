/*
 * Holds the settings of a JSON schema API entry as five strings: Variables, Query, OperationType,
 * QueryPath and QueryType. Each setter ignores an unchanged value, stores the new one, runs
 * Validate across all five fields and then raises the change notice. The copy methods move all
 * five between the model and JsonSchemaApiViewData, so a load followed by a save returns the same
 * values.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
  [ViewModel(typeof (JsonSchemaApiViewData))]
  public class JsonSchemaApiViewModel : ValidatingViewModel
  {
    private string _variables;
    private string _query;
    private string _queryType;
    private string _operationType;
    private string _queryPath;

    /// <summary>
    /// String inequality decides the guard. Re-entering the same text fires nothing, but null
    /// versus empty counts as a change.
    /// </summary>
    public string Variables
    {
      get => this._variables;
      set
      {
        if (!(this._variables != value))
          return;
        string variables = this._variables;
        this._variables = value;
        this.Validate();
        this.FirePropertyChanged(nameof (Variables));
      }
    }

    public string Query
    {
      get => this._query;
      set
      {
        if (!(this._query != value))
          return;
        string query = this._query;
        this._query = value;
        this.Validate();
        this.FirePropertyChanged(nameof (Query));
      }
    }

    public string OperationType
    {
      get => this._operationType;
      set
      {
        if (!(this._operationType != value))
          return;
        string operationType = this._operationType;
        this._operationType = value;
        this.Validate();
        this.FirePropertyChanged(nameof (OperationType));
      }
    }

    public JsonSchemaApiViewModel()
    {
    }

    /// <summary>
    /// Calls five per-field checks on every change, with QueryPath and QueryType last. Each one
    /// passes a null message for its own property name.
    /// </summary>
    protected override void Validate()
    {
      this.ValidateVariables();
      this.ValidateQuery();
      this.ValidateOperationType();
      this.ValidateQueryPath();
      this.ValidateQueryType();
    }

    private void ValidateVariables()
    {
      string message = null;
      this.SetValidationError("Variables", message);
    }

    private void ValidateQuery()
    {
      string message = null;
      this.SetValidationError("Query", message);
    }

    private void ValidateOperationType()
    {
      string message = null;
      this.SetValidationError("OperationType", message);
    }

    /// <summary>
    /// QueryPath and QueryType are assigned after the first three. Because every assignment uses a
    /// setter, a load can raise up to five notices and five full validation passes.
    /// </summary>
    protected override void CopyFromViewData(ViewData viewData)
    {
      JsonSchemaApiViewData jsonSchemaApiViewData = (JsonSchemaApiViewData) viewData;
      this.Variables = jsonSchemaApiViewData.Variables;
      this.Query = jsonSchemaApiViewData.Query;
      this.OperationType = jsonSchemaApiViewData.OperationType;
      this.QueryPath = jsonSchemaApiViewData.QueryPath;
      this.QueryType = jsonSchemaApiViewData.QueryType;
    }

    /// <summary>
    /// Plain getter reads with no validation. Every field is written, null ones included.
    /// </summary>
    protected override void CopyToViewData(ViewData viewData)
    {
      JsonSchemaApiViewData jsonSchemaApiViewData = (JsonSchemaApiViewData) viewData;
      jsonSchemaApiViewData.Variables = this.Variables;
      jsonSchemaApiViewData.Query = this.Query;
      jsonSchemaApiViewData.OperationType = this.OperationType;
      jsonSchemaApiViewData.QueryPath = this.QueryPath;
      jsonSchemaApiViewData.QueryType = this.QueryType;
    }

    /// <summary>
    /// Only the entry's own EntityId is observed, and only when it is set.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (this.EntityId != null)
        yield return this.EntityId;
    }

    /// <summary>
    /// QueryPath and QueryType use the same store, validate and notify sequence as the properties
    /// above.
    /// </summary>
    public string QueryPath
    {
      get => this._queryPath;
      set
      {
        if (!(this._queryPath != value))
          return;
        string queryPath = this._queryPath;
        this._queryPath = value;
        this.Validate();
        this.FirePropertyChanged(nameof (QueryPath));
      }
    }

    public string QueryType
    {
      get => this._queryType;
      set
      {
        if (!(this._queryType != value))
          return;
        string queryType = this._queryType;
        this._queryType = value;
        this.Validate();
        this.FirePropertyChanged(nameof (QueryType));
      }
    }

    private void ValidateQueryPath()
    {
      string message = null;
      this.SetValidationError("QueryPath", message);
    }

    private void ValidateQueryType()
    {
      string message = null;
      this.SetValidationError("QueryType", message);
    }
  }
}
