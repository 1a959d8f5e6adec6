using System;

public static class GameModeValue
{
    [Serializable]
    public class PlayerSpecificVariables
    {
        public bool giveStartingItems = true;
        public bool unlimitedResources;
        public bool recieveFallDamage = true;
    }

    [Serializable]
    public class NourishmentVariables
    {
        public float thirstDecrementRateMultiplier = 1f;
    }

    [Serializable]
    public class ToolVariables
    {
        public bool areToolsIndestructible;
        public float toolDurabilityLossMultiplier = 1f;
    }

    [Serializable]
    public class SpecialEffectsVariables
    {
        public float damageOverTimeMultiplier = 1f;
    }

    [Serializable]
    public class RaftSpecificVariables
    {
        public bool isRaftAlwaysAnchored;
        public bool handleRaftCollision = true;
    }

    [Serializable]
    public class AchievementVariables
    {
        public bool trackAchievments = true;
    }

    [Serializable]
    public class TameVariables
    {
        public bool isTame;
    }

    [Serializable]
    public class DamageVariables
    {
        public float damageMultiplier = 1f;
    }

    [Serializable]
    public class SpawnVariables
    {
        public bool shouldSpawn = true;
    }

    [Serializable]
    public class PufferfishVariables
    {
        public bool isTame;
        public bool shouldSpawn = true;
    }

    [Serializable]
    public class SeagullVariables
    {
        public bool attacksCrops = true;
    }

    [Serializable]
    public class DomesticVariables
    {
        public float startHunger;
        public float hungerGain;
        public float starveTime;
    }
}
