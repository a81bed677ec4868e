/*
 * Builds a view model factory whose constructor fills a list of cultures by splitting a
 * pipe-separated constant and creating a CultureInfo for each name.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.RenderService
{
    using System.Collections.Generic;
    using System.Globalization;

    using Ixtevo.RiaFramework.RiaViewModel;

    public sealed class DummyViewModelFactory : BaseViewModelFactory
    {
        #region Fields

        /// <summary>
        /// Each name between the '|' separators must be one CultureInfo accepts, or construction
        /// throws.
        /// </summary>
        private const string AvailableCultures = "de-DE|en-US";

        private readonly List<CultureInfo> _availableCultures = new List<CultureInfo>();

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DummyViewModelFactory" /> class.
        /// </summary>
        public DummyViewModelFactory()
        {
            // Here the split yields "de-DE" and "en-US", so the list ends with two cultures in
            // that order.
            foreach (string availableCulture in AvailableCultures.Split(new[] { '|' }))
            {
                this._availableCultures.Add(new CultureInfo(availableCulture));
            }
        }

        #endregion
    }
}
