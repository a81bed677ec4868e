/*
 * Plain holders that pair a property type with the elements referencing it, in two parallel
 * shapes: one over current entities and one over their revision counterparts. They carry no logic;
 * callers fill and read the properties directly.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices.DataObjects
{
    public class InverseUserProperty
    {
        public IPropertyType PropertyType { get; set; }

        public IList<InverseUserPropertyElement> ReferencingElements { get; set; }
	}

	public class InverseUserPropertyElement
	{
		public IElement Element { get; set; }
	}

    public class InverseUserPropertyRevision
    {
        public IPropertyTypeRevision PropertyType { get; set; }

        public IList<InverseUserPropertyElementRevision> ReferencingElements { get; set; }
    }

    public class InverseUserPropertyElementRevision
    {
        public IElementRevision Element { get; set; }
    }
}
