using System.Linq;
using System.Reflection;
using TelleLio.Models.Enums;
using Xunit;

namespace TelleLio.Core.Tests
{
    public class HistoryReferenceTypesTests
    {
        /// <summary>The history's tap picks the screen by code, so a code shared by two kinds opens both.</summary>
        [Fact]
        public void EachKindOfHistoryEntryHasACodeOfItsOwn()
        {
            var codes = typeof(HistoryReferenceTypes).GetFields(BindingFlags.Public | BindingFlags.Static).Select(f => (string)f.GetValue(null)).ToList();
            Assert.Equal(codes.Count, codes.Distinct().Count());
        }
    }
}
