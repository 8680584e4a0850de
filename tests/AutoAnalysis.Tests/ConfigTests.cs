using System.Globalization;
using RaldeNia;
using Xunit;

namespace AutoAnalysis.Tests
{
	public class ConfigTests
	{
		[Fact]
		public void GettersTellPresentMissingAndEmptyKeysApart()
		{
			Assert.Equal(42, Config.GetInteger("TestInt", NumberStyles.Integer));
			Assert.True(Config.GetBool("TestBool"));
			Assert.Equal("x", Config.GetString("TestText"));

			// A missing key takes the default where one is given, and throws where none is.
			Assert.Equal(7, Config.GetInteger("NoSuchKey", NumberStyles.Integer, 7));
			Assert.Equal("d", Config.GetString("NoSuchKey", "d"));
			Assert.Throws<ConfigException>(() => Config.GetString("NoSuchKey"));

			// An empty value is not absent: the default does not apply and the mandatory read fails.
			Assert.Equal(string.Empty, Config.GetString("TestEmpty", "d"));
			Assert.Throws<ConfigException>(() => Config.GetInteger("TestEmpty", NumberStyles.Integer, 7));
			Assert.Throws<ConfigException>(() => Config.GetInteger("TestText", NumberStyles.Integer));
		}

		[Fact]
		public void PositiveIntRefusesZeroAndAZeroDefault()
		{
			Assert.Equal(42, Config.GetPositiveInt("TestInt", NumberStyles.Integer));
			Assert.Throws<ConfigException>(() => Config.GetPositiveInt("TestZero", NumberStyles.Integer));
			Assert.Throws<ConfigException>(() => Config.GetPositiveInt("NoSuchKey", NumberStyles.Integer, 0));
		}
	}
}
