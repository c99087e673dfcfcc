using System;
using System.IO;
using System.Linq;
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

                return (Criteria<T>)formatter.Deserialize(stream);
            }
        }
    }
}
