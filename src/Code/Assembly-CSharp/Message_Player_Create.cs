using System;
using Steamworks;

[Serializable]
public class Message_Player_Create : Message_NetworkBehaviour
{
	public ulong s;
	public RGD_Settings_Character characterSettings;
	public bool dead;
	public bool noteBookOpen;
	public bool i;

	public CSteamID SteamID => new CSteamID(s);

	public bool Anim_UsingInstrument => i;

	public Message_Player_Create(Messages type, Network_Player player) : base(type, player)
	{
		s = player.steamID.m_SteamID;
		characterSettings = player.characterSettings;
		dead = player.PlayerScript.IsDead;
		noteBookOpen = player.NoteBookUI != null && player.NoteBookUI.isDisplayed;
		i = player.Animator.IsInFullBodyAnimation(PlayerFullBodyAnimation.PLAYING_INSTRUMENT);
	}
}
