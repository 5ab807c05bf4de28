namespace JaltaRen.Tests
{
	public class PlaceholderTest
	{
		[Xunit.Fact]
		public void Runs() { }
	}
}
