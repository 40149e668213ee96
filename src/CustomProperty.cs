/*
 * Holds one named, typed property value with a description; clone builds a new instance from the
 * same four fields, so a reference-type value is shared, not copied.
 */
using System;

namespace CatapultAttack_Win
{
    public class CustomProperty
    {
        public string name;
        public object value;
        public Type type;
        public string description;

        public CustomProperty()
        {
        }

        public CustomProperty(string n, object v, Type t, string d)
        {
            name = n;
            value = v;
            type = t;
            description = d;
        }

        public CustomProperty clone()
        {
            return new CustomProperty(name, value, type, description);
        }
    }
}
