/*
 * Checks that two of eight files done shows as 25 percent progress.
 */
using Xunit;

namespace BrasaLio.Castleon.Launcher.Tests
{
	public class ViewModelTests
	{
		[Fact]
		public void ProgressIsThePercentageOfFilesDone()
		{
			ViewModel model = new ViewModel { ProgressMax = 8, Current = 2 };
			Assert.Equal(25, model.Progress);
		}
	}
}
