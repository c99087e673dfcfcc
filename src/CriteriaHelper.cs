/*
 * Converts a Criteria<T> to and from BinaryFormatter bytes or their Base64 text. Deserialization
 * goes through a nested binder that resolves each named type and rejects any type outside an
 * allow-list. Only types from this library's assembly or T's assembly, primitives, enums and a few
 * listed framework value and collection types can be rebuilt.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace Bravaria.Linq.Criterion
{
    /// <summary>
    /// <see cref="Criteria{T}"/>のヘルパークラス
    /// </summary>
    public static class CriteriaHelper
    {
        /// <summary>
        /// 文字列にシリアライズ
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public static string SerializeToString<T>(Criteria<T> criteria)
            where T : class
        {
            var bytes = SerializeToBinary<T>(criteria);

            // Base64 lets the binary payload be carried as plain text.
            return Convert.ToBase64String(bytes);
        }

        /// <summary>
        /// 文字列からデシリアライズ
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static Criteria<T> DeserializeFromString<T>(string source)
            where T : class
        {
            // Blank text is rejected as null before decoding; malformed Base64 still throws from
            // Convert.FromBase64String.
            if (string.IsNullOrWhiteSpace(source))
            {
                throw new ArgumentNullException("source");
            }

            return DeserializeFromBinary<T>(Convert.FromBase64String(source));
        }

        /// <summary>
        /// バイナリにシリアライズ
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public static byte[] SerializeToBinary<T>(Criteria<T> criteria)
            where T : class
        {
            if (criteria == null)
            {
                throw new ArgumentNullException("criteria");
            }

            using (var stream = new MemoryStream())
            {
                var formatter = new BinaryFormatter();

                formatter.Serialize(stream, criteria);

                return stream.ToArray();
            }
        }

        /// <summary>
        /// バイナリからデシリアライズ
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static Criteria<T> DeserializeFromBinary<T>(byte[] bytes)
            where T : class
        {
            if (bytes == null)
            {
                throw new ArgumentNullException("bytes");
            }

            using (var stream = new MemoryStream(bytes))
            {
                var formatter = new BinaryFormatter();
                // The binder is set only when deserializing; serializing needs no type checks.
                formatter.Binder = new CriteriaBinder<T>();

                return (Criteria<T>)formatter.Deserialize(stream);
            }
        }

        /// <summary>
        /// 検索条件を組み立てる型だけをデシリアライズさせるバインダー
        /// </summary>
        private class CriteriaBinder<T> : SerializationBinder
            where T : class
        {
            /// <summary>
            /// Generic entries are open definitions, compared against the definition of each bound
            /// type. The last entry is looked up by name because that comparer type is not public.
            /// </summary>
            private static readonly Type[] AllowedTypes =
            {
                typeof(object), typeof(string), typeof(decimal), typeof(DateTime), typeof(DateTimeOffset), typeof(TimeSpan), typeof(Guid),
                typeof(Nullable<>), typeof(List<>), typeof(Dictionary<,>), typeof(KeyValuePair<,>), Type.GetType("System.Collections.Generic.GenericEqualityComparer`1"),
            };

            public override Type BindToType(string assemblyName, string typeName)
            {
                // The type is looked up without throwing, so an unknown name ends in the same
                // SerializationException as a disallowed one.
                var type = Type.GetType(typeName + ", " + assemblyName, false);

                if (type == null || !IsAllowed(type))
                {
                    throw new SerializationException("type not allowed: " + typeName);
                }

                return type;
            }

            private static bool IsAllowed(Type type)
            {
                // An array is allowed exactly when its element type is, so the object[] holding
                // lambda arguments passes.
                if (type.IsArray)
                {
                    return IsAllowed(type.GetElementType());
                }

                // Every generic argument is checked recursively, so List<string> passes but
                // Dictionary<string, X> fails unless X is itself allowed.
                if (type.IsGenericType && !type.GetGenericArguments().All(IsAllowed))
                {
                    return false;
                }

                var definition = type.IsGenericType ? type.GetGenericTypeDefinition() : type;

                // The check is by assembly as well as by listed type, so any type defined in T's
                // assembly or in this library is accepted.
                return definition.Assembly == typeof(CriteriaHelper).Assembly || definition.Assembly == typeof(T).Assembly
                    || definition.IsPrimitive || definition.IsEnum || AllowedTypes.Contains(definition);
            }
        }
    }
}
