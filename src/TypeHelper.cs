/*
 * Reflection helpers that fetch an object's first attribute of a given kind, including inherited
 * ones, and build objects through a public parameterless constructor from a Type or a type name.
 */
using System;
namespace Peltaro {
    public static class TypeHelper {
        public static T GetCustomAttribute<T>(object obj) where T:Attribute {
            var c = obj.GetType().GetCustomAttributes(typeof(T), true);
            if (c.Length == 0) {
                return null;
            }
            return c[0] as T;
        }
        public static T CreateInstance<T>(Type type) where T:class {
            return CreateInstance(type) as T;
        }
        public static object CreateInstance(Type type) {
            if (type == null) {
                return null;
            }
            return type.GetConstructor(Type.EmptyTypes).Invoke(null);
        }
        public static object CreateInstance(string typename) {
            if(string.IsNullOrEmpty(typename)){
                return null;
            }
            // A name that does not resolve gives a null Type, so the result is null.
            return CreateInstance(Type.GetType(typename));
        }
    }
}
