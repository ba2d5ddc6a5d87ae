/*
 * Extension methods that expose Type properties as method calls, so code can write type.IsClass()
 * and similar. Each body just returns the matching property of the given Type.
 */
namespace TinyIoC
{
    using System;
    using System.Reflection;

    /// <summary>
    /// Types Extender
    /// </summary>
    static class ReverseTypeExtender
    {
        public static bool IsClass(this Type type)
        {
            // There are no parentheses here, so this reads the Type property rather than calling
            // this extension recursively.
            return type.IsClass;
        }

        public static bool IsAbstract(this Type type)
        {
            return type.IsAbstract;
        }

        public static bool IsInterface(this Type type)
        {
            return type.IsInterface;
        }

        public static bool IsPrimitive(this Type type)
        {
            return type.IsPrimitive;
        }

        public static bool IsValueType(this Type type)
        {
            return type.IsValueType;
        }

        public static bool IsGenericType(this Type type)
        {
            return type.IsGenericType;
        }

        public static bool IsGenericParameter(this Type type)
        {
            return type.IsGenericParameter;
        }

        public static bool IsGenericTypeDefinition(this Type type)
        {
            return type.IsGenericTypeDefinition;
        }

        /// <summary>
        /// For object and for interfaces the property is null, so this returns null too.
        /// </summary>
        public static Type BaseType(this Type type)
        {
            return type.BaseType;
        }

        public static Assembly Assembly(this Type type)
        {
            return type.Assembly;
        }
    }
}
