using UnityEngine;

[CreateAssetMenu(fileName = "GameModeValue", menuName = "Raft/GameModeValue")]
public class SO_GameModeValue : ScriptableObject
{
    public GameMode gameMode;
    public GameModeValue.PlayerSpecificVariables playerSpecificVariables = new GameModeValue.PlayerSpecificVariables();
    public GameModeValue.NourishmentVariables nourishmentVariables = new GameModeValue.NourishmentVariables();
    public GameModeValue.ToolVariables toolVariables = new GameModeValue.ToolVariables();
    public GameModeValue.SpecialEffectsVariables specialEffectsVariables = new GameModeValue.SpecialEffectsVariables();
    public GameModeValue.RaftSpecificVariables raftSpecificVariables = new GameModeValue.RaftSpecificVariables();
    public GameModeValue.AchievementVariables achievementVariables = new GameModeValue.AchievementVariables();
    public GameModeValue.TameVariables boarVariables = new GameModeValue.TameVariables();
    public GameModeValue.DamageVariables bearVariables = new GameModeValue.DamageVariables();
    public GameModeValue.DamageVariables ratVariables = new GameModeValue.DamageVariables();
    public GameModeValue.PufferfishVariables pufferfishVariables = new GameModeValue.PufferfishVariables();
    public GameModeValue.SpawnVariables stonebirdVariables = new GameModeValue.SpawnVariables();
    public GameModeValue.SeagullVariables seagullVariables = new GameModeValue.SeagullVariables();
    public GameModeValue.DomesticVariables domesticVariables = new GameModeValue.DomesticVariables();
}
