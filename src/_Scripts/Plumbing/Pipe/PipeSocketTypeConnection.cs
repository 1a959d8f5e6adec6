/// <summary>
/// Pairs an input socket type with its matching output socket type.
/// </summary>
public class PipeSocketTypeConnection
{
	public PipeSocketType input;

	public PipeSocketType output;

	public PipeSocketTypeConnection(PipeSocketType input, PipeSocketType output)
	{
		this.input = input;
		this.output = output;
	}
}
