using System;
using System.Collections.Generic;

// Token: 0x020001C1 RID: 449
public class AnimationCurveDisplayer : UnityEngine.MonoBehaviour
{
	// Token: 0x0600157E RID: 5502 RVA: 0x0007CAB8 File Offset: 0x0007ACB8
	private void CheckListCount()
	{
		// Trims from the front (oldest first) until at most maxSavedValuesLocally - 1 values
		// remain, e.g. 5 keeps 4. The loop runs at most Count times, so a limit of 0 or less
		// empties the list.
		for (int i = this.values.Count - 1; i >= 0; i--)
		{
			if (this.values.Count <= this.maxSavedValuesLocally - 1)
			{
				break;
			}
			this.values.RemoveAt(0);
		}
	}

	// Token: 0x0600157F RID: 5503 RVA: 0x0007CB02 File Offset: 0x0007AD02
	public void AddValueToList(float value)
	{
		this.values.Add(value);
		// Listeners are called before trimming, so during the callback the list still holds one
		// value over the limit.
		Action<float> onValueAdded = this.OnValueAdded;
		if (onValueAdded != null)
		{
			onValueAdded(value);
		}
		this.CheckListCount();
	}

	// Token: 0x06001580 RID: 5504 RVA: 0x0007CB21 File Offset: 0x0007AD21
	public void ClearList()
	{
		this.values.Clear();
	}

	// Token: 0x0400131E RID: 4894
	public int maxSavedValuesLocally = 5;

	// Token: 0x0400131F RID: 4895
	public List<float> values;

	// Token: 0x04001320 RID: 4896
	public Action<float> OnValueAdded;
}
