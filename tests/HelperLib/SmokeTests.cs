using Xunit;
namespace Tests.HelperLib { public class SmokeTests { [Fact] public void Runs() { Assert.True(true); } } }
