namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas.Enums {
	/// <summary>
	/// How a tree-query grid column filter compares a row value with the filter value; the grid
	/// offers the kinds that fit the column's value kind.
	/// </summary>
	public enum GridColumnFilterConditionKind {
		Equal,
		NotEqual,
		Less,
		LessEqual,
		Greater,
		GreaterEqual,
		Contains,
		DoesNotContain
	}
}
