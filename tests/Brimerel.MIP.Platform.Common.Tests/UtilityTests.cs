/*
 * Tests the shared helpers: JSON round trips, registry access, reflection and timing for tests, a
 * microsecond stopwatch and small lookups. The registry tests write real keys under a random
 * subkey in both LocalMachine and CurrentUser and delete them again in Dispose. They depend on the
 * Windows registry and on write access to LocalMachine. The other classes need no setup.
 */
using System;
using System.Linq;
using System.Threading;
using MicroLibrary;
using Microsoft.Win32;
using Xunit;

namespace Brimerel.MIP.Platform.Common.Tests
{
    public class ObjectHelperTests
    {
        public class Sample
        {
            public string Name { get; set; }

            public int[] Values { get; set; }
        }

        [Fact]
        public void SerializesDeserializesAndClonesThroughJson()
        {
            var sample = new Sample { Name = "plate", Values = new[] { 1, 2 } };

            string json = ObjectHelper.SerializeToJson(sample);
            // Compact output, with properties in declaration order.
            Assert.Equal("{\"Name\":\"plate\",\"Values\":[1,2]}", json);
            Assert.Equal(new[] { 1, 2 }, ObjectHelper.DeserializeFromJson<Sample>(json).Values);
            Assert.Equal("plate", ((Sample)ObjectHelper.DeserializeFromJson(json, typeof(Sample))).Name);

            // The clone is a JSON round trip, so even the array is a new instance with equal
            // elements.
            Sample clone = ObjectHelper.JsonClone(sample);
            Assert.NotSame(sample, clone);
            Assert.NotSame(sample.Values, clone.Values);
            Assert.Equal(sample.Values, clone.Values);
        }
    }

    /// <summary>
    /// Classes in the same named xUnit collection do not run in parallel with each other.
    /// </summary>
    [Collection("Console")]
    public class RegistryManagerTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets its own GUID-named key
        /// and no test sees another test's values.
        /// </summary>
        private readonly string _root = @"SOFTWARE\BrimerelTests\" + Guid.NewGuid().ToString("N");
        private readonly RegistryManager _registry = new RegistryManager();

        public void Dispose()
        {
            // throwOnMissingSubKey is false because a test may never have created the subtree in
            // one of the hives.
            Registry.LocalMachine.DeleteSubKeyTree(_root, false);
            Registry.CurrentUser.DeleteSubKeyTree(_root, false);
        }

        [Fact]
        public void WritesAndReadsLocalMachineValues()
        {
            string key = _root + @"\reader";

            Assert.True(_registry.WriteLocalMachineStringKey(key, "Model", "R-200"));
            Assert.True(_registry.WriteLocalMachineDWORDKey(key, "Wells", 384));

            Assert.Equal("R-200", _registry.ReadLocalMachineStringKeyValue(key, "Model"));
            Assert.Equal(384, _registry.ReadLocalMachineDWORDKeyValue(key, "Wells"));
            Assert.Equal("R-200", _registry.ReadLocalMachineStringKeyValueWin32RegistryHive(key, "Model"));
            // Only the direct child names of the root are returned.
            Assert.Equal(new[] { "reader" }, _registry.GetLocalMachineSubKeyNames(_root));
        }

        [Fact]
        public void GivesNullOrMinusOneForWhatIsMissing()
        {
            string key = _root + @"\reader";
            _registry.WriteLocalMachineStringKey(key, "Model", "R-200");

            Assert.Null(_registry.ReadLocalMachineStringKeyValue(key, "Serial"));
            Assert.Null(_registry.ReadLocalMachineStringKeyValue(_root + @"\Missing", "Model"));
            Assert.Null(_registry.ReadLocalMachineKey(null, "Model"));
            // A missing string value gives null, but a missing DWORD gives -1.
            Assert.Equal(-1, _registry.ReadLocalMachineDWORDKeyValue(key, "Wells"));
            Assert.Null(_registry.ReadLocalMachineStringKeyValueWin32RegistryHive(key, "Serial"));
            // A key with no subkeys gives null, not an empty array. Null key paths or value names
            // make writes return false.
            Assert.Null(_registry.GetLocalMachineSubKeyNames(key));
            Assert.Null(_registry.GetLocalMachineSubKeyNames(null));
            Assert.False(_registry.WriteLocalMachineStringKey(null, "Model", "R-200"));
            Assert.False(_registry.WriteLocalMachineStringKey(key, null, "R-200"));
        }

        [Fact]
        public void ReadsCurrentUserValues()
        {
            // The value is written through Registry directly, so only RegistryManager's
            // current-user read path is under test.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(_root))
            {
                key.SetValue("Language", "de");
            }

            Assert.Equal("de", _registry.ReadCurrentUserStringKeyValue(_root, "Language"));
            Assert.Null(_registry.ReadCurrentUserStringKeyValue(_root, null));
            Assert.Null(_registry.ReadCurrentUserKey(null, "Language"));
        }
    }

    public class UnitTestHelperTests
    {
        public class Base
        {
            private readonly string _secret = "base field";

            private string Hidden
            {
                get { return "base property"; }
            }
        }

        public class Derived : Base
        {
            private int Twice(int value)
            {
                return 2 * value;
            }
        }

        [Fact]
        public void ReachesNonPublicMembersThroughBaseTypes()
        {
            var derived = new Derived();

            // Reflection on a derived type does not return the private members of its base class,
            // so these lookups succeed only by walking up to Base. Unknown names give null rather
            // than an exception.
            Assert.Equal("base field", UnitTestHelper.GetFieldValue("_secret", derived));
            Assert.Equal("base property", UnitTestHelper.GetPropertyValue("Hidden", derived));
            Assert.Equal(6, UnitTestHelper.GetMethod("Twice", derived).Invoke(derived, new object[] { 3 }));
            Assert.Null(UnitTestHelper.GetFieldValue("_missing", derived));
            Assert.Null(UnitTestHelper.GetPropertyValue("Missing", derived));
        }

        [Fact]
        public void MeasuresTimeAndComparesValues()
        {
            // The 45 ms floor leaves room for timer granularity below the 50 ms sleep. Processor
            // time needs CPU-bound work, since a sleep uses none.
            Assert.True(UnitTestHelper.Time(() => Thread.Sleep(50)) >= TimeSpan.FromMilliseconds(45));
            Assert.True(UnitTestHelper.ProcessorTime(() => Enumerable.Range(0, 3000000).Select(i => Math.Sqrt(i)).Sum()) > TimeSpan.Zero);

            // Values are compared by content, including array elements in order, so the reordered
            // array fails.
            Assert.True(UnitTestHelper.AssertValues(new { Name = "a", Values = new[] { 1, 2 } }, new { Name = "a", Values = new[] { 1, 2 } }));
            Assert.False(UnitTestHelper.AssertValues(new { Name = "a", Values = new[] { 1, 2 } }, new { Name = "a", Values = new[] { 2, 1 } }));
        }
    }

    public class SmallHelperTests
    {
        [Fact]
        public void MeasuresMicroseconds()
        {
            var stopwatch = new MicroStopwatch();
            stopwatch.Start();
            Thread.Sleep(20);
            stopwatch.Stop();

            // Both readings come from the same stopped stopwatch, so they must agree within one
            // microsecond.
            double microseconds = stopwatch.Elapsed.TotalMilliseconds * 1000;
            Assert.True(stopwatch.ElapsedMicroseconds > 0);
            Assert.InRange(stopwatch.ElapsedMicroseconds, microseconds - 1, microseconds + 1);
        }

        [Fact]
        public void AnswersTheSmallHelpers()
        {
            // Isx86 is true exactly when the process is 32-bit. APoint.None has -1 for both
            // coordinates.
            Assert.Equal(!Environment.Is64BitProcess, AssemblyTools.Isx86());
            Assert.Equal(-1, APoint.None.X);
            Assert.Equal(-1, APoint.None.Y);
            Assert.Equal(Snake.Movement.NotSupported, EnumUtil.GetValues<Snake.Movement>().First());
            Assert.Equal(9, EnumUtil.GetValues<Snake.Movement>().Count());
            // ToList enumerates the result, so the ArgumentException for a type that is not an
            // enum is reached whether the check runs eagerly or lazily.
            Assert.Throws<ArgumentException>(() => EnumUtil.GetValues<int>().ToList());
        }
    }
}
