/*
 * Socket tied to a tank; in the editor, an empty connectedTank is filled from a Tank on itself or
 * its parents.
 */
using UnityEngine;

public class PipeSocket_Tank : PipeSocket
{
	public Tank connectedTank;

	public string text = string.Empty;

	private void OnValidate()
	{
		if (connectedTank == null)
		{
			connectedTank = GetComponentInParent<Tank>();
		}
	}
}
