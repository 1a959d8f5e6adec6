using System.Collections.Generic;
using UnityEngine;

public class PipeGroupManager : MonoBehaviour
{
	private static Dictionary<Vector3, Pipe> trackedPipes = new Dictionary<Vector3, Pipe>();

	private static List<PipeGroup> pipeGroups = new List<PipeGroup>();

	private void OnDestroy()
	{
		trackedPipes.Clear();
		pipeGroups.Clear();
	}

	public static void TrackPipe(Vector3 snappedPosition, Pipe pipe)
	{
		BlockCreator.SnapBuildPosition(ref snappedPosition);
		trackedPipes[snappedPosition] = pipe;
	}

	public static void UntrackPipe(Vector3 snappedPosition)
	{
		BlockCreator.SnapBuildPosition(ref snappedPosition);
		trackedPipes.Remove(snappedPosition);
	}

	public static Pipe GetPipeFromPosition(Vector3 snappedPosition)
	{
		BlockCreator.SnapBuildPosition(ref snappedPosition);
		Pipe pipe;
		return trackedPipes.TryGetValue(snappedPosition, out pipe) ? pipe : null;
	}

	public static PipeGroup CreateNewPipeGroup()
	{
		PipeGroup pipeGroup = new PipeGroup();
		pipeGroups.Add(pipeGroup);
		return pipeGroup;
	}

	public static void RemovePipeGroup(PipeGroup pipeGroup)
	{
		if (pipeGroup != null)
		{
			pipeGroup.ClearPipes();
			pipeGroups.Remove(pipeGroup);
		}
	}
}
