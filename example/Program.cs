using System;

// Reads the commands of ExampleHost.Usage from standard input, one a line, and prints what each printed.
var host = new ExampleHost();
Console.Write(host.StartOutput);
for (string line; !host.Ended && (line = Console.ReadLine()) != null;)
{
	Console.Write(host.Run(line));
	if (line.Trim() == "quit") break;
}
