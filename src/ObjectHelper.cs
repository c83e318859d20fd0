using System.Web.Script.Serialization;

namespace Brimerel.MIP.Platform.Common
{
    /// <summary>
    /// helper class to serialize or deserialize objects,
    /// clone objects if the clone implementation is too lazy
    /// </summary>
    public static class ObjectHelper
    {
        /// <summary>
        /// serializes an object to json, needed to submit a job
        /// </summary>
        /// <param name="instance">object to be serialized</param>
        /// <returns></returns>
        public static string SerializeToJson(object instance)
        {
            // JavaScriptSerializer handles public properties and fields only, so private state is
            // not carried through.
            var serializer = new JavaScriptSerializer();
            return serializer.Serialize(instance);
        }

        /// <summary>
        /// deserializes a given json into the corresponding object instance
        /// </summary>
        /// <typeparam name="T">type of object to create</typeparam>
        /// <param name="json">given json string</param>
        /// <returns></returns>
        public static T DeserializeFromJson<T>(string json)
        {
            var serializer = new JavaScriptSerializer();
            return serializer.Deserialize<T>(json);
        }

        /// <summary>
        /// deserializes a given json into the corresponding object instance
        /// </summary>
        /// <param name="json">given json string</param>
        /// <param name="targetType">type of object to create</param>
        /// <returns></returns>
        public static object DeserializeFromJson(string json, System.Type targetType)
        {
            var serializer = new JavaScriptSerializer();
            return serializer.Deserialize(json, targetType);
        }

        /// <summary>
        /// clones a given object via json serialization
        /// </summary>
        /// <typeparam name="T">type of given object</typeparam>
        /// <param name="instance">object to clone</param>
        /// <returns></returns>
        public static T JsonClone<T>(T instance)
        {
            // The clone holds only what survives the JSON round trip. The type must be
            // deserializable as T, which typically needs a parameterless constructor, and
            // reference identity and cycles are not kept.
            string json = SerializeToJson(instance);
            return DeserializeFromJson<T>(json);

        }
    }
}
