using Xunit;

public class SmokeTests
{
	[Fact]
	public void MenuStartsAndShows ()
	{
		using (Session s = new Session ()) {
			Assert.Contains ("scene: MainMenu", s.Show ());
		}
	}
}
