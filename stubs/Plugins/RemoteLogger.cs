// Stand-in for the remote log plug-in: Enable only reports that remote logging was asked for.
using System;

public static class RemoteLogger
{
	public static void Enable()
	{
		Console.WriteLine("[RemoteLogger] enabled");
	}
}
