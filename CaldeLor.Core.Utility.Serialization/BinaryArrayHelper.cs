namespace CaldeLor.Core.Utility.Serialization
{
    using System.IO;
    using System.Runtime.Serialization.Formatters.Binary;

    /// <summary>
    /// Methods for serializing and deserializing.
    /// </summary>
    public static class BinaryArrayHelper
    {
        /// <summary>
        /// Serializes an object to a binary array.
        /// </summary>
        /// <typeparam name="T">The type argument.</typeparam>
        /// <param name="obj">The object to serialize.</param>
        /// <returns>A serialized binary array.</returns>
        public static byte[] Serialize<T>(T obj)
        {
            var binaryFormatter = new BinaryFormatter();
            byte[] array;

            if (obj == null)
            {
                array = null;
            }
            else
            {
                using (var memoryStream = new MemoryStream())
                {
                    binaryFormatter.Serialize(memoryStream, obj);
                    array = memoryStream.ToArray();
                }
            }

            return array;
        }

        /// <summary>
        /// Deserializes an object from a binary array.
        /// </summary>
        /// <typeparam name="T">The type argument.</typeparam>
        /// <param name="array">The binary array.</param>
        /// <returns>A deserialized object.</returns>
        public static T Deserialize<T>(byte[] array)
        {
            T obj;

            if (array == null)
            {
                obj = default(T);
            }
            else
            {
                var binaryFormatter = new BinaryFormatter();

                using (var memoryStream = new MemoryStream())
                {
                    memoryStream.Write(array, 0, array.Length);
                    memoryStream.Seek(0, SeekOrigin.Begin);
                    obj = (T)binaryFormatter.Deserialize(memoryStream);
                }
            }

            return obj;
        }
    }
}
