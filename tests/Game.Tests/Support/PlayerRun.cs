using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using Xunit;

namespace Game.Tests.Support
{
	// Runs player/ (the start, then --open/--click acts) in its own process, as the README's start command does:
	// the game keeps its state in statics for the life of a process, as in Unity.
	public sealed class PlayerRun
	{
		/// <summary>
		/// Set only by End.
		/// </summary>
		public int ExitCode;
		readonly StringBuilder output = new StringBuilder();
		Process process;

		public string Output
		{
			get
			{
				// Lines are appended on the process's reader thread, so reads lock too.
				lock (output)
				{
					return output.ToString();
				}
			}
		}

		public static PlayerRun Start(params string[] args)
		{
			// Blocks until the process ends, at most 5 minutes.
			return Begin(args).End();
		}

		// The start, then the acts and a second of the battle; the run ends well.
		public static PlayerRun Acts(params string[] acts)
		{
			var args = new System.Collections.Generic.List<string> { "--seconds", "1" };
			args.AddRange(acts);
			var run = Start(args.ToArray());
			Assert.Equal(0, run.ExitCode);
			return run;
		}

		// Starts the run and returns at once; its output grows as it prints (for players that play at the same time).
		public static PlayerRun Begin(params string[] args)
		{
			var info = new ProcessStartInfo("dotnet")
			{
				RedirectStandardOutput = true,
				RedirectStandardError = true,
				UseShellExecute = false,
			};
			// Player.dll from the test's own output folder.
			info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Player.dll"));
			foreach (string arg in args)
			{
				info.ArgumentList.Add(arg);
			}
			var run = new PlayerRun();
			run.process = Process.Start(info);
			run.process.OutputDataReceived += (sender, e) =>
			{
				lock (run.output)
				{
					// e.Data is null at the end of the stream, and AppendLine(null) adds an empty
					// line.
					run.output.AppendLine(e.Data);
				}
			};
			// Standard error is read and dropped so a full pipe never stalls the child.
			run.process.ErrorDataReceived += (sender, e) => { };
			run.process.BeginOutputReadLine();
			run.process.BeginErrorReadLine();
			return run;
		}

		// Waits until the run shows `line` (false if it ends first or after 3 minutes).
		public bool WaitFor(string line)
		{
			var watch = Stopwatch.StartNew();
			while (!Shows(line) && !process.HasExited && watch.Elapsed < TimeSpan.FromMinutes(3))
			{
				Thread.Sleep(200);
			}
			// Checked once more, so a line printed just before exit or the timeout counts.
			return Shows(line);
		}

		public PlayerRun End()
		{
			// 300000 ms is 5 minutes; after that the whole process tree is killed.
			if (!process.WaitForExit(300000))
			{
				process.Kill(true);
			}
			// The parameterless wait also lets the asynchronous output handlers finish, so Output
			// is complete.
			process.WaitForExit();
			ExitCode = process.ExitCode;
			process.Dispose();
			return this;
		}

		public bool Shows(string line)
		{
			// A substring anywhere in the output, not a whole line.
			return Output.Contains(line);
		}
	}
}
