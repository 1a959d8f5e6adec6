using System.Collections.Generic;

public class PipeGroup
{
	private List<Pipe> pipes = new List<Pipe>();

	public void AddPipe(Pipe pipe)
	{
		if (pipe.pipeGroup != null && pipe.pipeGroup != this)
		{
			pipe.pipeGroup.pipes.Remove(pipe);
		}
		pipe.pipeGroup = this;
		pipes.AddUniqueOnly(pipe);
	}

	public void AddPipes(List<Pipe> pipesToAdd)
	{
		foreach (Pipe pipe in pipesToAdd)
		{
			AddPipe(pipe);
		}
	}

	public List<Pipe> GetPipesCopy()
	{
		return new List<Pipe>(pipes);
	}

	public bool IsStable()
	{
		return pipes.Exists(pipe => pipe != null && !pipe.isAboutToBeDestroyed);
	}

	public void DestroyGroup()
	{
		PipeGroupManager.RemovePipeGroup(this);
	}

	public void ClearPipes()
	{
		foreach (Pipe pipe in pipes)
		{
			if (pipe != null && pipe.pipeGroup == this)
			{
				pipe.pipeGroup = null;
			}
		}
		pipes.Clear();
	}
}
