/*
 * Pipe end with a socket type. The static table pairs input types with output types, fuel with
 * fuel and water with water.
 */
using System.Collections.Generic;

public class PipeSocket : Pipe
{
	public static List<PipeSocketTypeConnection> TypeConnections;

	public PipeSocketType socketType;

	static PipeSocket()
	{
		List<PipeSocketTypeConnection> list = new List<PipeSocketTypeConnection>();
		list.Add(new PipeSocketTypeConnection(PipeSocketType.Input_Fuel, PipeSocketType.Output_Fuel));
		list.Add(new PipeSocketTypeConnection(PipeSocketType.Input_Water, PipeSocketType.Output_Water));
		TypeConnections = list;
	}
}
