// The start: boots the game on the engine stand-in and reads the player's typed commands
// (tap Class.Method [arg], type Object text, show, wait seconds, quit) while frames run.
using System;
using System.Collections.Concurrent;
using System.Threading;

public static class Program
{
	public static int Main(string[] args)
	{
		GameHost host = new GameHost();
		host.Boot(null);
		Console.WriteLine("started: scene " + host.SceneName);

		BlockingCollection<string> lines = new BlockingCollection<string>();
		Thread reader = new Thread(() => {
			string line;
			while ((line = Console.ReadLine()) != null) {
				lines.Add(line);
			}
			lines.CompleteAdding();
		});
		reader.IsBackground = true;
		reader.Start();

		while (!host.QuitRequested) {
			string line;
			if (lines.TryTake(out line)) {
				string output = host.Exec(line);
				if (output.Length > 0) {
					Console.WriteLine(output);
				}
			}
			else if (lines.IsCompleted) {
				break;
			}
			else {
				host.Frame();
				Thread.Sleep(1);
			}
		}
		host.Shutdown();
		return 0;
	}
}
