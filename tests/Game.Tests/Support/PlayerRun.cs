using System;
using System.Diagnostics;
using System.IO;

namespace Game.Tests.Support
{
	// Runs player/ (the start, then --open/--click acts) in its own process, as the README's start command does:
	// the game keeps its state in statics for the life of a process, as in Unity.
	public sealed class PlayerRun
	{
		public int ExitCode;
		public string Output;

		public static PlayerRun Start(params string[] args)
		{
			var info = new ProcessStartInfo("dotnet")
			{
				RedirectStandardOutput = true,
				RedirectStandardError = true,
				UseShellExecute = false,
			};
			info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Player.dll"));
			foreach (string arg in args)
			{
				info.ArgumentList.Add(arg);
			}
			using (var process = Process.Start(info))
			{
				process.ErrorDataReceived += (sender, e) => { };
				process.BeginErrorReadLine();
				string output = process.StandardOutput.ReadToEnd();
				if (!process.WaitForExit(120000))
				{
					process.Kill(true);
				}
				return new PlayerRun { ExitCode = process.ExitCode, Output = output };
			}
		}

		public bool Shows(string line)
		{
			return Output.Contains(line);
		}
	}
}
