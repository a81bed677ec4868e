/*
 * Like HandleDoubleDirectoryProductKind with Cancel as zero, but with Overwrite in place of Merge
 * and an added Rename.
 */
namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas {
	public enum HandleDoubleFileProductKind {
		Cancel = 0,
		Overwrite = 1,
		Skip = 2,
		Rename = 3
	}
}
