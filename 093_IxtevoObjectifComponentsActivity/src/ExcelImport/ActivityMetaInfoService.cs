/*
 * Lists the built-in activity properties offered for import, in this order: identifier, start and
 * end dates, workload, resources and note.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.ArtefactImportServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ExcelImport
{
    public class ActivityMetaInfoService : ArtefactMetaInfoServiceBase<Activity, Activity>
    {
        /// <summary>
        /// Names come from nameof, so renaming an Activity property renames its entry here too.
        /// </summary>
        protected override IEnumerable<string> GetAvailableBuildInProperties()
        {
            yield return nameof(Activity.Identifier);
            yield return nameof(Activity.StartDate);
            yield return nameof(Activity.EndDate);
            yield return nameof(Activity.Workload);
            yield return nameof(Activity.ActivityResources);
            yield return nameof(Activity.Note);
        }

    }
}
