public enum PlayerAnimation
{
    None,
    Index_0_Idle,
    Index_1_Point,
    Index_2_Hook,
    Index_3_SweepNet,
    Index_7_CarryPlayer,
    Trigger_GrabItem,
    Trigger_ItemHitTrigger,
    Trigger_Jump,
    Trigger_Plant
}
