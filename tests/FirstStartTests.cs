using UnityEngine;
using Xunit;

public class FirstStartTests
{
	[Fact]
	public void FirstStartReachesTheMainMenu()
	{
		Play.Start();
		var t = System.Diagnostics.Stopwatch.StartNew();
		bool ok = Host.RunUntil(() => Host.Sounds.Count > 0, 20);
		Console.WriteLine(Play.Said + " " + Time.time + " " + t.Elapsed);
		Assert.True(ok);
	}
}
