public enum EntityType
{
    None,
    Player,
    Enemy,
    Environment,
    FallDamage
}
