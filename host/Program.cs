/*
 * Builds the main or test-panel scene, runs one frame, then reads one command per line until end
 * of input, printing "unknown command" for rejected or unparsable ones and the status after each
 * accepted one, with the maze first for "show".
 */
using System;

public static class Program
{
	// dotnet run --project host [-- TestPanel], then one command a line
	public static void Main(string[] args)
	{
		if(args.Length > 0 && args[0] == "TestPanel")
			Scene.BuildTestPanel();
		else
			Scene.BuildMain();
		Scene.Frames(Scene.FrameTime);
		Console.WriteLine(Scene.Status());

		string line;
		while((line = Console.ReadLine()) != null)
		{
			bool known;
			try
			{
				known = Scene.Run(line);
			}
			catch(FormatException)
			{
				known = false;
			}
			if(!known)
			{
				Console.WriteLine("unknown command: " + line.Trim());
				continue;
			}
			if(line.Trim() == "show")
			{
				Console.Write(Scene.Show());
			}
			Console.WriteLine(Scene.Status());
		}
	}
}
