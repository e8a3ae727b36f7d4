/*
 * Tests the localized string lookups. Each key resolves only in its own set, Labels or Messages,
 * an unknown key gives null, and every public string property of both sets has text.
 */
using System.Linq;
using System.Reflection;
using BookItCore.AppLocalization;
using Xunit;

namespace TelleLio.Core.Tests
{
    public class LocalizationTests
    {
        [Fact]
        public void TryStringFor_FallsBackToItsOwnStandardSet()
        {
            Assert.Equal(Labels.common_ok, CustomResource.TryStringForLabel("common_ok"));
            Assert.Equal(Messages.common_pleaseWait, CustomResource.TryStringForMessage("common_pleaseWait"));
            Assert.Null(CustomResource.TryStringForMessage("common_ok"));
            Assert.Null(CustomResource.TryStringForLabel("common_pleaseWait"));
        }

        [Fact]
        public void TryStringFor_KeyInNoSet_GivesNull()
        {
            Assert.Null(CustomResource.TryStringForLabel("no_such_key"));
            Assert.Null(CustomResource.TryStringForMessage("no_such_key"));
        }

        [Fact]
        public void EveryKeyProperty_HasText()
        {
            // Reads every public static string property of both sets by reflection and names the
            // empty ones as Type.Property, so a failure lists each key that lacks text.
            var missing = new[] { typeof(Labels), typeof(Messages) }
                .SelectMany(t => t.GetProperties(BindingFlags.Public | BindingFlags.Static))
                .Where(p => p.PropertyType == typeof(string) && string.IsNullOrEmpty((string)p.GetValue(null)))
                .Select(p => p.DeclaringType.Name + "." + p.Name);
            Assert.Empty(missing);
        }
    }
}
