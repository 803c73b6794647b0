using Melmeto.Launcher;
using Xunit;

namespace Melmeto.Tests.Launcher
{
	public class MethodCallerTests
	{
		public class Target
		{
			public bool Called;
			public void ShowWizard() { Called = true; }
		}

		[Fact]
		public void CallsTheNamedMethodAndReturnsZero_ElseTwo()
		{
			var target = new Target();
			Assert.Equal(0, MethodCaller.CallMethod(target, "ShowWizard"));
			Assert.True(target.Called);
			Assert.Equal(2, MethodCaller.CallMethod(target, "NoSuchMethod"));
		}
	}
}
