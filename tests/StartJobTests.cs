using System.IO;
using Xunit;
using static Start;

// One test a job of shared/JOBS.md, through the start as a player drives it.
public class StartJobTests
{
	[Fact]
	public void Job01_FirstStartCopiesDatabasesGrantsStoreAndGoesToSelectLevel()
	{
		string data = NewData();
		string o = Run(data, "show");
		Assert.Contains("scene: SelectLevel", o);
		Assert.Contains("[store] give coin_currency 60 -> 60", o);
		Assert.Equal(60, LastInt(o, @"(?m)^coins: (\d+)"));
		Assert.True(File.Exists(Path.Combine(data, "data.db")) && File.Exists(Path.Combine(data, "map.db")));
		// The profile's coins went to the store once: a second start reads the store, not the profile.
		string again = Run(data, "show");
		Assert.DoesNotContain("[store] give coin_currency 60", again);
		Assert.Equal(60, LastInt(again, @"(?m)^coins: (\d+)"));
	}
}
