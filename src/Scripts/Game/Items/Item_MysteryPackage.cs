/*
 * Opens a package item by channeling: while use is held, particles and a sound play, and releasing
 * the button stops them. A finished channel picks a random loot item, teaches it through the
 * research table, removes one package and reselects the animation. Only the local player's copy
 * fetches the research table and subscribes to the channel-finished and release events.
 */
using UnityEngine;
using FMODUnity;

public class Item_MysteryPackage : UseableItem
{
    [SerializeField]
    private Item_Base itemMysteryPackage;

    [SerializeField]
    private SO_MysteryPackageLoot so_loot;

    [SerializeField]
    private ParticleSystem openParticles;

    [SerializeField]
    private StudioEventEmitter emitter_openPackage;

    private Inventory_ResearchTable researchTable;

    #region CustomMethods
    protected override void Start()
    {
        base.Start();

        // Remote copies return before subscribing, so they never react to channel completion or to
        // the button being released.
        if (!playerNetwork.IsLocalPlayer)
            return;

        researchTable = ComponentManager<Inventory_ResearchTable>.Value;

        OnChannelFinished += ChannelFinished;
        OnReleaseUseButton += UseButtonReleased;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Matches Start: only the local copy subscribed, so only it unsubscribes.
        if (!playerNetwork.IsLocalPlayer)
            return;

        OnChannelFinished -= ChannelFinished;
        OnReleaseUseButton -= UseButtonReleased;
    }

    private void UseButtonReleased()
    {
        if (emitter_openPackage != null)
            emitter_openPackage.Stop();

        StopParticles();
    }

    private void ChannelFinished()
    {
        if (playerNetwork.IsLocalPlayer)
        {
            ExtractLoot();
            playerNetwork.Inventory.RemoveItem(itemMysteryPackage.UniqueName, 1);
            playerNetwork.Animator.ReselectAnimation();
        }
    }

    public override bool ChannelItem()
    {
        // ChannelItem is called from the base Update on every frame that use is held, so
        // PlayParticles runs on each of those frames.
        PlayParticles();
        return base.ChannelItem();
    }

    protected override void OnStartChanneling()
    {
        base.OnStartChanneling();

        if (emitter_openPackage != null)
            emitter_openPackage.PlaySafe();
    }

    private void PlayParticles()
    {
        if (openParticles != null)
        {
            // Reparented to the player's parent, which takes the effect out from under the item;
            // it is then placed at the item's position and tipped -90 degrees on x.
            openParticles.transform.SetParent(playerNetwork.transform.parent);
            openParticles.transform.localEulerAngles = new Vector3(-90, 0, 0);
            openParticles.transform.position = transform.position;

            openParticles.PlaySafe();
        }
    }

    private void StopParticles()
    {
        if (openParticles != null)
            openParticles.Stop();
    }
    private void ExtractLoot()
    {
        // Null means nothing was rolled, so nothing is learned.
        Item_Base loot = so_loot.GetRandomItemFromPossibles();

        if (loot == null)
            return;

        bool hasBaseLearned = false;
        Item_Base baseSkin = loot.settings_recipe.baseSkinItem;
        // Swaps the rolled item for its base skin item when that base is a different item that is
        // not yet learned, not learned from the start and hidden in the research table; e.g.
        // rolling a skin whose hidden base is still unknown teaches the base instead.
        if (baseSkin != null && baseSkin.UniqueIndex != loot.UniqueIndex && baseSkin.settings_recipe.Learned == false && baseSkin.settings_recipe.LearnedFromBeginning == false && baseSkin.settings_recipe.HiddenInResearchTable == true)
            hasBaseLearned = true;

        if (hasBaseLearned)
            loot = baseSkin;

        if (loot == null)
            return;

        // Learning goes through the research table's networked call, tagged with the local
        // player's steam id.
        researchTable.LearnItemNetworked(loot, playerNetwork.steamID);
    }
    #endregion
}
