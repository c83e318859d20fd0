namespace Brimerel.MIP.Platform.Common
{
    using System;
    using System.Diagnostics;
    using System.Linq;
    using System.Reflection;
    using System.Web.Script.Serialization;

    /// <summary>
    /// Test helpers
    /// </summary>
    public sealed class UnitTestCategory
    {
        /// <summary>
        /// Tests which take not more than 15 seconds to run.
        /// </summary>
        public const string Fast = "Fast";

        /// <summary>
        /// Tests wich take more than 15 seconds
        /// </summary>
        public const string Slow = "Slow";

        /// <summary>
        /// Long running integration tests
        /// </summary>
        public const string IntegrationTest = "IntegrationTest";

        /// <summary>
        /// Requires clean database before running them.
        /// </summary>
        public const string RequiresCleanDatabase = "RequiresCleanDatabase";

        /// <summary>
        /// Changes database state.
        /// </summary>
        public const string MakesDataBaseChanges = "MakesDataBaseChanges";

        /// <summary>
        /// Tests which should run on developer machines only and not in CI
        /// </summary>
        public const string DevelopmentTime = "DevelopmentTimeOnly";

        /// <summary>
        /// Tests which require predefined data in the db before running
        /// </summary>
        public const string RequiresPredefinedData = "RequiresPredefinedData";

        /// <summary>
        /// Test which should only run on developer machines.
        /// If you run the tests on dupes, some test data will be generated.
        /// So you should exclude those tests.
        /// </summary>
        public const string DataCreation = "DataCreation";

        /// <summary>
        /// Prevents a default instance of the <see cref="UnitTestCategory"/> class from being created.
        /// </summary>
        private UnitTestCategory()
        {
        }
    }

    /// <summary>
    /// Test helper functions
    /// </summary>
    public static class UnitTestHelper
    {
        /// <summary>
        /// Returns a non-public method.
        /// </summary>
        /// <param name="methodName">The method name.</param>
        /// <param name="o">The type.</param>
        /// <returns>MethodInfo for the given method.</returns>
        public static MethodInfo GetMethod(string methodName, object o)
        {
            // o must not be null; GetType on a null reference throws NullReferenceException.
            var type = o.GetType();
            return GetMethod(methodName, type);
        }

        /// <summary>
        /// Returns a non-public method.
        /// </summary>
        /// <param name="methodName">The method name.</param>
        /// <param name="t">The type.</param>
        /// <returns>MethodInfo for the given method.</returns>
        public static MethodInfo GetMethod(string methodName, Type t)
        {
            // Only the given type's own and inherited instance methods are searched; private
            // methods of base types are not found. Overloads with the same name throw
            // AmbiguousMatchException.
            return t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        }

        /// <summary>
        /// Gets the value of a non-public field of an object.
        /// </summary>
        /// <param name="fieldName">The name of the property to get.</param>
        /// <param name="o">The object to get the property value from.</param>
        /// <returns>The property value</returns>
        public static object GetFieldValue(string fieldName, object o)
        {
            // Returns null both when the field is missing and when its value is null; callers
            // cannot tell the two apart.
            var field = GetField(fieldName, o.GetType());
            if (field != null)
            {
                return field.GetValue(o);
            }

            return null;
        }

        /// <summary>
        /// Gets the non-public field of a type.
        /// </summary>
        /// <param name="fieldName">The name of the property to get.</param>
        /// <param name="type">The object to get the property value from.</param>
        /// <returns>The property value</returns>
        public static FieldInfo GetField(string fieldName, Type type)
        {
            FieldInfo fieldInfo = null;

            // Walks up the base types because GetField does not return private fields declared on
            // a base class.
            while (type != null && fieldInfo == null)
            {
                fieldInfo = type.GetField(fieldName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                type = type.BaseType;
            }

            return fieldInfo;
        }

        /// <summary>
        /// Gets the value of a non-public property of an object.
        /// </summary>
        /// <param name="propertyName">The name of the property to get.</param>
        /// <param name="o">The object to get the property value from.</param>
        /// <returns>The property value</returns>
        public static object GetPropertyValue(string propertyName, object o)
        {
            var property = GetProperty(propertyName, o.GetType());
            if (property != null)
            {
                return property.GetValue(o);
            }

            return null;
        }

        /// <summary>
        /// Gets the non-public property of an object.
        /// </summary>
        /// <param name="propertyName">The name of the property to get.</param>
        /// <param name="type">The type to get the property from.</param>
        /// <returns>The property value</returns>
        public static PropertyInfo GetProperty(string propertyName, Type type)
        {
            PropertyInfo propertyInfo = null;

            // Same walk as GetField, so private properties of base classes are also found; the
            // first match, from the most derived type, wins.
            while (type != null && propertyInfo == null)
            {
                propertyInfo = type.GetProperty(propertyName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                type = type.BaseType;
            }

            return propertyInfo;
        }

        /// <summary>
        /// Measure the execution time of the given method.
        /// </summary>
        /// <param name="action">Method to measure.</param>
        /// <returns>Execution time in TimeSpan</returns>
        public static TimeSpan Time(Action action)
        {
            var sw = Stopwatch.StartNew();
            // Wall-clock time, so waits and other threads' scheduling are counted as well.
            action();
            sw.Stop();
            return sw.Elapsed;
        }

        /// <summary>
        /// Measure the execution time of the given method.
        /// </summary>
        /// <param name="action">Method to measure.</param>
        /// <returns>Execution time in TimeSpan</returns>
        public static TimeSpan ProcessorTime(Action action)
        {
            // Counts CPU time for all threads of the process, not only the action, so concurrent
            // work adds to the result.
            var before = Process.GetCurrentProcess().TotalProcessorTime;
            action();
            return Process.GetCurrentProcess().TotalProcessorTime - before;
        }

        /// <summary>
        /// Asserts two complex objects. The actual and expected should be semantically the same.
        /// For instance, the order of the items in a collection should be the same.
        /// The method returns true if they are the same and false if there is a difference.
        ///
        /// Because we use a JSon serializer to compare the values, it is important to know
        /// what can be serialized and what not.
        ///
        /// http://stackoverflow.com/questions/3279926/can-all-net-and-c-sharp-types-be-json-serialized-and-deserialized
        /// </summary>
        /// <param name="expected">The expected.</param>
        /// <param name="actual">The actual.</param>
        /// <returns>true if both objects are semantically the same; otherwise false</returns>
        public static bool AssertValues(object expected, object actual)
        {
            // Comparison is by JSON text, so member order, collection order and serializer limits
            // such as cycles all affect the result.
            var ser = new JavaScriptSerializer();
            var expectedJson = ser.Serialize(expected);
            var actualJson = ser.Serialize(actual);
            var equals = string.Equals(expectedJson, actualJson);

            // The difference arrays are for inspection in a debugger only; they compare position
            // by position, so one inserted character makes every later position differ.
            if (!equals)
            {
                // need this to identify the point where the problem is.
                var actualDifference = Enumerable.Range(0, expectedJson.Length > actualJson.Length ? actualJson.Length : expectedJson.Length).Where(i => actualJson[i] != expectedJson[i]).Select(i => Convert.ToChar(actualJson[i])).ToArray();
                var expectedDifference = Enumerable.Range(0, expectedJson.Length > actualJson.Length ? actualJson.Length : expectedJson.Length).Where(i => actualJson[i] != expectedJson[i]).Select(i => Convert.ToChar(expectedJson[i])).ToArray();
            }

            return equals;
        }
    }
}
