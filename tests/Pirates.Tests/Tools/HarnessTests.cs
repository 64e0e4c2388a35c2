using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace Pirates.Tests.Tools
{
	/// <summary>The console harness (src/MVCContext) as its own program, built with the solution.</summary>
	public class HarnessTests
	{
		private static string HarnessPath()
		{
			var dir = new DirectoryInfo(AppContext.BaseDirectory);
			while (dir != null && !Directory.Exists(Path.Combine(dir.FullName, "src", "MVCContext")))
			{
				dir = dir.Parent;
			}
			Assert.NotNull(dir);
			return Directory.GetFiles(Path.Combine(dir.FullName, "src", "MVCContext", "bin"), "MVCContext.dll", SearchOption.AllDirectories)
				.OrderByDescending(File.GetLastWriteTimeUtc).First();
		}

		[Fact]
		public void TheHarnessTicksRunsItsTaskQueuesAndEndsOnE()
		{
			var start = new ProcessStartInfo("dotnet", "\"" + HarnessPath() + "\"")
			{
				RedirectStandardInput = true,
				RedirectStandardOutput = true,
				UseShellExecute = false
			};
			using (var harness = Process.Start(start))
			{
				// The queue is handed to the scheduler after the first tick and run by the ticks that follow.
				Assert.Equal("Tick:1", harness.StandardOutput.ReadLine());
				Assert.Equal("Tick:2", harness.StandardOutput.ReadLine());
				Assert.Equal("Tick:3", harness.StandardOutput.ReadLine());

				harness.StandardInput.WriteLine("x");
				harness.StandardInput.WriteLine("e");
				Assert.True(harness.WaitForExit(5000));
				Assert.Equal(0, harness.ExitCode);
			}
		}
	}
}
