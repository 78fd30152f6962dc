// The start: `dotnet run --project host [-- script-file]`. Builds the first scene, then reads commands
// from the file or standard input, one a line.
using System;
using System.IO;

public static class Program
{
	public static int Main(string[] args)
	{
		GameHost host = new GameHost();
		host.Start();
		TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
		string line;
		bool running = true;
		while (running && (line = input.ReadLine()) != null)
		{
			if (args.Length > 0) Console.WriteLine("> " + line);
			running = host.Command(line);
		}
		host.Quit();
		return 0;
	}
}
