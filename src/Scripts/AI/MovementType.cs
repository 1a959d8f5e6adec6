public enum MovementType
{
    None,
    Translate,
    Translate_Simple,
    NavmeshAgent,
    CharacterController,
    Rigidbody,
    Rigidbody_LookObstruction,
    GoldenRule
}
