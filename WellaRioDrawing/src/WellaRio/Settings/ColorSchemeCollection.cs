/*
 * A serializable list of ColorScheme values; its three constructors only forward to the matching
 * List constructors.
 */
using System;
using System.Collections.Generic;

namespace WellaRio.Settings
{
    [Serializable()]
    public class ColorSchemeCollection : List<ColorScheme>
    {
        public ColorSchemeCollection()
            : base()
        { }
        
        public ColorSchemeCollection(IEnumerable<ColorScheme> collection) : base(collection)
        {
        }
        
        public ColorSchemeCollection(int capacity) : base(capacity)
        {
        }
    }
}
