/*
 * A spec element with attribute values, typed by SpecObjectType.
 */
using System;
namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ReqIfModel
{
    public class SpecObject : SpecElementWithAttributes
    {
        public SpecObjectType Type { get; set; }
    }
}
