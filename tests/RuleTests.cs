using UnityEngine;
using Xunit;

public class RuleTests
{
	[Fact]
	public void Md5SumIsTheLowercaseHexDigest()
	{
		HSController controller = new GameObject("HSController").AddComponent<HSController>();
		Assert.Equal("900150983cd24fb0d6963f7d28e17f72", controller.Md5Sum("abc"));
		Assert.Equal("d41d8cd98f00b204e9800998ecf8427e", controller.Md5Sum(""));
	}
}
