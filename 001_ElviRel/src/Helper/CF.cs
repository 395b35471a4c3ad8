/*
 * Copies property values from one object onto another by reflection, matching properties by name
 * and type, and returns the same target instance it was given.
 */
using System;
using System.Linq;
using System.Reflection;

namespace ElviRel.Helper
{
    public static class CF
    {
        public static TTarget MapTo<TSource, TTarget>(this TSource aSource, TTarget aTarget)
        {
            // Source properties come from the static type TSource, while target properties come
            // from the target's runtime type; public and non-public instance properties are both
            // included.
            var aSourceProps = typeof(TSource).GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic)
                .Where(aProp => aProp.CanRead)
                .Select(aProp => new { aProp.Name, Type = Nullable.GetUnderlyingType(aProp.PropertyType) ?? aProp.PropertyType })
                .ToList();

            var aTargetProps = aTarget.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic)
                .Where(aProp => aProp.CanWrite)
                .Select(aProp => new { aProp.Name, Type = Nullable.GetUnderlyingType(aProp.PropertyType) ?? aProp.PropertyType })
                .ToList();

            // The anonymous objects compare by both Name and Type, with Nullable unwrapped first,
            // so an int? Age on the source matches an int Age on the target, but never a long Age.
            var aReadWriteProps = aSourceProps.Intersect(aTargetProps).ToList();
            foreach (var aReadWriteProp in aReadWriteProps)
            {
                var value = aSource.GetType().GetProperty(aReadWriteProp.Name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic).GetValue(aSource, null);
                aTarget.GetType().GetProperty(aReadWriteProp.Name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic).SetValue(aTarget, value, null);
            }

            return aTarget;
        }
    }
}
