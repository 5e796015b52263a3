using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace Handelabra
{
    public static class GenericObjectExtensions
    {
        /// <summary>
        /// The item as a sequence of one.
        /// </summary>
        public static IEnumerable<T> ToEnumerable<T>(this T item)
        {
            return new T[] { item };
        }

        /// <summary>
        /// A deep copy of a serializable object graph, made by writing it out and reading it back
        /// as the saved-game code does. The known types name classes the graph holds; binary
        /// serialization records every type itself, so they need no registration here.
        /// </summary>
        public static object Copy(this object source, Type[] knownTypes)
        {
            using (MemoryStream stream = new MemoryStream())
            {
#pragma warning disable SYSLIB0011
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Serialize(stream, source);
                stream.Position = 0;
                return formatter.Deserialize(stream);
#pragma warning restore SYSLIB0011
            }
        }
    }
}
