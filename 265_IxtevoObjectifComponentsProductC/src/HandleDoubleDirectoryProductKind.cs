/*
 * Cancel, being zero, is the value an unset field of this enum holds.
 */
namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas {
	public enum HandleDoubleDirectoryProductKind {
		Cancel = 0,
		Merge = 1,
		Skip = 2,
	}
}
