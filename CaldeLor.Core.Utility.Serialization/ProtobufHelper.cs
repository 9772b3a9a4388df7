namespace CaldeLor.Core.Utility.Serialization
{
    using System;
    using System.Linq;

    /// <summary>
    /// Methods for serializing and deserializing.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "StyleCop.CSharp.DocumentationRules",
        "SA1650:ElementDocumentationMustBeSpelledCorrectly",
        Justification = "Protobuf is the name of an included 3rd Party library.")]
    public static class ProtobufHelper
    {
        /// <summary>
        /// A ProtoBuf RuntimeTypeModel.
        /// </summary>
        private static readonly ProtoBuf.Meta.RuntimeTypeModel RuntimeTypeModelObject = ProtoBuf.Meta.TypeModel.Create();

        /// <summary>
        /// Gets a RuntimeTypeModel with null value default.
        /// </summary>
        public static ProtoBuf.Meta.RuntimeTypeModel RuntimeTypeModel
        {
            get
            {
                RuntimeTypeModelObject.UseImplicitZeroDefaults = false;
                return RuntimeTypeModelObject;
            }
        }

        /// <summary>
        /// Determines is a type is Registered with the model.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns>A bool indicating if the type is registered with the model.</returns>
        public static bool IsRegistered(System.Type type)
        {
            return RuntimeTypeModel.GetTypes().Cast<ProtoBuf.Meta.MetaType>().Any(metaType => metaType.Type == type);
        }

        /// <summary>
        /// Serializes an object to a binary array.
        /// </summary>
        /// <typeparam name="T">The type argument.</typeparam>
        /// <param name="obj">The object to serialize.</param>
        /// <returns>A serialized binary array.</returns>
        public static byte[] Serialize<T>(T obj)
        {
            byte[] bytes;

            if (obj == null)
            {
                bytes = null;
            }
            else
            {
                using (var memoryStream = new System.IO.MemoryStream())
                {
                    RuntimeTypeModel.Serialize(memoryStream, obj);
                    bytes = memoryStream.ToArray();
                }
            }

            return bytes;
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
                obj = Activator.CreateInstance<T>();

                using (var memoryStream = new System.IO.MemoryStream())
                {
                    memoryStream.Write(array, 0, array.Length);
                    memoryStream.Seek(0, System.IO.SeekOrigin.Begin);
                    obj = (T)RuntimeTypeModel.Deserialize(memoryStream, obj, obj.GetType());
                }
            }

            return obj;
        }

        public static T Deserialize<T>(System.IO.Stream stream)
        {
            T obj;

            if (stream == null)
            {
                obj = default(T);
            }
            else
            {
                obj = Activator.CreateInstance<T>();
                obj = (T)RuntimeTypeModel.Deserialize(stream, obj, obj.GetType());
            }

            return obj;
        }
    }
}
