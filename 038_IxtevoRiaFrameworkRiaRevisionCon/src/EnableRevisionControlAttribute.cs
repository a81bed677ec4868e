/*
 * Marks an assembly with one read-only flag, set once in the constructor, saying whether revisions
 * are enabled.
 */
using System;

namespace Ixtevo.RiaFramework.RiaRevisionControl
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false)]
    public class EnableRevisionControlAttribute : Attribute
    {
        private readonly bool _revisionsEnabled;

        public EnableRevisionControlAttribute(bool revisionsEnabled)
        {
            _revisionsEnabled = revisionsEnabled;
        }

        /// <summary>
        /// Virtual, so a subclass may return its own value instead of the stored flag.
        /// </summary>
        public virtual bool RevisionsEnabled
        {
            get { return _revisionsEnabled; }
        }
    }
}
