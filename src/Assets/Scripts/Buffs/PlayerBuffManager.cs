/*
 * Player buff manager that, after the base setup, caches the scene's screen effect manager and a
 * Network_Player found in this object or its children.
 */
using UnityEngine;

public class PlayerBuffManager : BuffManager
{
    [HideInInspector]
    public ScreenEffectManager screenEffectManager;
    [HideInInspector]
    public Network_Player player;
    protected override void Start()
    {
        base.Start();
        screenEffectManager = ComponentManager<ScreenEffectManager>.Value;
        player = GetComponentInChildren<Network_Player>();
    }
}
