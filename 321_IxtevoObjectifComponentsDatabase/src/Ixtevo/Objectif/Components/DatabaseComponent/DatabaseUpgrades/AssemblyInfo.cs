using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseCommon;

// The schema version the upgrade packages of this assembly lead to: UpgradeActions, the server's
// compatibility check (065) and the full-text manager (299) read it. The last package is
// From_276_To_277.
[assembly: UpgradeSchemaToVersion("ixteVo_PL", 277)]
