using System.Linq;
using UnityEngine;
using Xunit;

public class JobTests : SceneTest
{
	[Fact]
	public void WalkAndJump()
	{
		Run(1);
		Run(60, "D");
		Assert.InRange(Duck(0).transform.position.x, -6 + 2.2f, -6 + 2.5f);
		Assert.Equal(1, Duck(0).transform.Find("mesh").forward.x, 1);
		Run(1);
		Run(10, "Space");
		Assert.True(Duck(0).transform.position.y > 0.5f);
	}
}
