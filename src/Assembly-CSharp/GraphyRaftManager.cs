using UnityEngine;
using UnityEngine.UI;

// Token: 0x020002B5 RID: 693
public class GraphyRaftManager : MonoBehaviour
{
	// Token: 0x06001A23 RID: 6691 RVA: 0x0009B783 File Offset: 0x00099983
	private void Start()
	{
		this.DisablePanels();
	}

	// Token: 0x06001A24 RID: 6692 RVA: 0x0009B78C File Offset: 0x0009998C
	private void Update()
	{
		// The network is looked up lazily until it exists. The panel stays inert before that.
		if (this.network == null)
		{
			this.network = ComponentManager<Dravelin_Network>.Value;
		}
		if (this.network == null)
		{
			return;
		}
		if (!Dravelin_Network.InMenuScene && MyInput.GetButtonDown("GameInfo") && CanvasHelper.ActiveMenu == MenuType.None && !ChatTextFieldController.IsChatWindowSelected)
		{
			this.TogglePanels();
		}
		// Text is refreshed only while at least one panel is visible. Ping is shown with one
		// decimal.
		if (this.panelIndex >= 0)
		{
			this.text_Ping.text = this.network.Ping.ToString("F1");
			this.text_NetworkSent.text = this.network.TotalKiloBytesSentPerSecond.ToString();
		}
	}

	// Token: 0x06001A25 RID: 6693 RVA: 0x0009B840 File Offset: 0x00099A40
	private void DisablePanels()
	{
		// -1 means every panel is hidden.
		this.panelIndex = -1;
		for (int i = 0; i < this.panelsToToggle.Length; i++)
		{
			this.panelsToToggle[i].SetActiveSafe(false);
		}
	}

	// Token: 0x06001A26 RID: 6694 RVA: 0x0009B874 File Offset: 0x00099A74
	private void TogglePanels()
	{
		// Each press reveals one more panel cumulatively, then wraps to hidden. For example, with
		// 3 panels: -1, 0, 1, 2, -1.
		this.panelIndex++;
		if (this.panelIndex >= this.panelsToToggle.Length)
		{
			this.panelIndex = -1;
		}
		for (int i = 0; i < this.panelsToToggle.Length; i++)
		{
			this.panelsToToggle[i].SetActiveSafe(i <= this.panelIndex);
		}
		// The background shows whenever any panel is visible.
		this.backgroundImage.SetActiveSafe(this.panelIndex != -1);
	}

	// Token: 0x0400196E RID: 6510
	public GameObject[] panelsToToggle;

	// Token: 0x0400196F RID: 6511
	public GameObject backgroundImage;

	// Token: 0x04001970 RID: 6512
	public Text text_Ping;

	// Token: 0x04001971 RID: 6513
	public Text text_NetworkSent;

	// Token: 0x04001972 RID: 6514
	private Dravelin_Network network;

	// Token: 0x04001973 RID: 6515
	private int panelIndex;
}
