using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.Converter
{
    /// <summary>
    /// base class for a value converter with configurable unit
    /// </summary>
    /// <typeparam name="TUnitType">
    /// type of unit
    /// </typeparam>
    public abstract class UnitConverterBase<TUnitType> : IUnitConverter
    {
        /// <summary>
        /// current unit, default unit to use in conversions
        /// </summary>
        protected TUnitType Unit;

        /// <summary>
        /// Implementations receive an already typed unit; the object-typed overloads below check
        /// the type and convert before calling them.
        /// </summary>
        public abstract string ConvertToString(RiaSession session, object value, TUnitType unit);

        public abstract string ConvertToString(RiaSession session, IElement elementContext, object value, TUnitType unit);

        public abstract double Convert(RiaSession session, object value, TUnitType unit);

        public abstract double Convert(RiaSession session, IElement elementContext, object value, TUnitType unit);

        public abstract object ConvertBack(RiaSession session, object value, object unit);

        public abstract TUnitType Parse(object unitAsObject);

        /// <summary>
        /// used to initialize the unit type for a specific project instance
        /// </summary>
        /// <param name="session">
        /// session context
        /// </param>
        public virtual void Init(RiaSession session)
        {
        }

        /// <summary>
        /// Uses the current default unit, which Init may have set.
        /// </summary>
        public string ConvertToString(RiaSession session, object value)
        {
            return ConvertToString(session, value, Unit);
        }

        /// <summary>
        /// A null unit means the default unit; any other value must already be a TUnitType, because
        /// it is cast rather than parsed.
        /// </summary>
        public string ConvertToString(RiaSession session, IElement elementContext, object value, object unit)
        {
            if (unit == null)
            {
                return ConvertToString(session, elementContext, value, Unit);
            }

            if (!(unit is TUnitType))
            {
                throw new ArgumentException(string.Format("unit must be of type {0}", typeof(TUnitType).Name));
            }

            return ConvertToString(session, elementContext, value, (TUnitType)unit);
        }

        public double Convert(RiaSession session, object value)
        {
            return Convert(session, value, Unit);
        }

        public double Convert(RiaSession session, IElement elementContext, object value, object unit)
        {
            if (unit == null)
            {
                // With a null unit this overload uses the default unit and passes
                // elementContext on, like ConvertToString.
                return Convert(session, elementContext, value, Unit);
            }

            if (!(unit is TUnitType))
            {
                throw new ArgumentException(string.Format("unit must be of type {0}", typeof(TUnitType).Name));
            }

            return Convert(session, elementContext, value, (TUnitType)unit);
        }

        /// <summary>
        /// Returns the unit boxed as an object so callers typed only against IUnitConverter can
        /// read it.
        /// </summary>
        public object DefaultUnit()
        {
            return Unit;
        }
    }
}
