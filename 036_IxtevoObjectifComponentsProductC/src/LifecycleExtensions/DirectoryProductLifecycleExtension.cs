using System;
using System.Data.SqlTypes;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.LifecycleExtension;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServices;
using DirectoryProduct = Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductServices.LifecycleExtensions
{
    /// <summary>
    /// Runs before a directory product is created and only touches CreationDate when it lies
    /// outside the SQL Server datetime range.
    /// </summary>
    public class DirectoryProductLifecycleExtension : LifecycleExtensionBase<DirectoryProduct>
    {
        public override void ExecutePreCreateOperation(RiaSession session, DirectoryProduct contextEntity, ViewData inputViewData)
        {
            // Prevent generating errors when the date is below the min or above the max SQL server date and just set the current date and time instead
            if (SqlDateTime.MinValue.Value > contextEntity.CreationDate || SqlDateTime.MaxValue.Value < contextEntity.CreationDate)
            {
                // The replacement is UTC even though the bounds are compared without regard to
                // kind; a DateTime.MinValue default lands here too.
                contextEntity.CreationDate = DateTime.UtcNow;
            }
        }
    }
}
