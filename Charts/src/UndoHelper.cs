/*
 * Snapshots the public read-write properties marked with a Category attribute when it is
 * constructed, and writes those values back on Undo. Save and Undo apply the same property filter
 * to the same type, so each property Undo writes has a saved entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.ComponentModel;

namespace WellaRio
{
    public class UndoHelper
    {
        private object instance;
        Dictionary<PropertyInfo, object> state = new Dictionary<PropertyInfo, object>();

        public UndoHelper( object obj )
        {
            instance = obj;
            Save( obj );
        }
        public void Undo()
        {
            foreach( PropertyInfo pi in GetProperties( instance.GetType() ) )
            {
                if( pi.IsDefined( typeof( CategoryAttribute ), false ) && pi.CanRead && pi.CanWrite )
                {
                    pi.SetValue( instance, state[pi], null );
                }
            }
        }

        private void Save( object obj )
        {
            foreach( PropertyInfo pi in GetProperties( obj.GetType() ) )
            {
                if( pi.IsDefined( typeof( CategoryAttribute ), false ) && pi.CanRead && pi.CanWrite )
                {
                    // Stores the value the getter returned, so for a reference type Undo restores
                    // that same object, not its earlier contents.
                    state.Add( pi, pi.GetValue( obj, null ) );
                }
            }
        }

        private List<PropertyInfo> GetProperties( Type type )
        {
            List<PropertyInfo> list = type.GetProperties().ToList<PropertyInfo>();

            // Walks up the base types, adding each one's properties too, and stops once the base
            // type is object.
            if( type.BaseType != typeof( object ) )
            {
                list.AddRange( GetProperties( type.BaseType ) );
            }

            return list;
        }
    }
}
