/*
 * Tracks which remote network players are inside this area, polling every frame or on a timer. A
 * player counts as inside when GetNormalizedDistanceToPoint, taken at their center or feet,
 * returns above zero. Each check builds a new list and calls the add hook for newcomers. It then
 * swaps the list in and raises OnPlayersInAreaChanged when membership differs, and calls the
 * remove hook for players who left. Subclasses react through the virtual hooks, and SetAreaActive
 * pauses polling.
 */
using System.Collections.Generic;
using UnityEngine;

public class AreaZone_PlayerCounter : AreaZone
{
    public enum PlayerCheckPosition
    {
        CENTER, FEET
    }

    public System.Action OnPlayersInAreaChanged;

    public List<Network_Player> playersInArea = new List<Network_Player>();

    [SerializeField] private bool useInterval;
    [SerializeField] private float checkForPlayerInterval;
    [SerializeField] private PlayerCheckPosition playerCheckPosition;

    /// <summary>
    /// Seconds accumulated since the last interval check; only OnCheckForPlayersInterval resets it,
    /// so an override that skips base would leave it growing and check every frame.
    /// </summary>
    [SerializeField] private float checkForPlayerTimer;

    /// <summary>
    /// Static, so it is looked up once and then shared by every counter.
    /// </summary>
    private static Dravelin_Network network;

    public bool PlayersIsInArea => playersInArea.ContainsItems();

    protected bool isAreaActive = true;

    protected virtual void Update()
    {
        if (!isAreaActive)
        {
            return;
        }

        if (!useInterval)
        {
            CheckForPlayers();
        }
        else
        {
            checkForPlayerTimer += Time.deltaTime;
            // For example, with an interval of 0.5 at 60 fps, about 30 frames pass between checks.
            if (checkForPlayerTimer >= checkForPlayerInterval)
            {
                OnCheckForPlayersInterval();
            }
        }

    }

    /// <summary>
    /// Checks for all remote users if they are in the area
    /// </summary>
    public void CheckForPlayers()
    {
        if (network == null)
        {
            network = ComponentManager<Dravelin_Network>.Value;
        }

        if (network != null)
        {
            List<Network_Player> temp = new List<Network_Player>();
            foreach (var item in network.remoteUsers.Values)
            {
                if (item != null)
                {
                    Vector3 checkPos = Vector3.zero;
                    switch (playerCheckPosition)
                    {
                        case PlayerCheckPosition.CENTER:
                            checkPos = item.transform.position;
                            break;
                        case PlayerCheckPosition.FEET:
                            checkPos = item.FeetPosition;
                            break;
                    }

                    // Zero counts as outside; only positive values add the player.
                    if (GetNormalizedDistanceToPoint(checkPos) > 0)
                    {
                        temp.Add(item);
                        if (!playersInArea.Contains(item))
                            OnAddNewPlayer(item);
                    }
                }
            }

            // Keeps the old list so players absent from the new scan can be reported after the
            // swap.
            List<Network_Player> previous = playersInArea;
            // Equal counts can still hide different members, so the else branch compares entries
            // one by one.
            if (playersInArea.Count != temp.Count) // assumption as the list generation logic can be complicated
            {
                playersInArea = temp;

                OnPlayersInAreaChanged?.Invoke();
            }
            else
            {
                foreach (var item in playersInArea)
                {
                    // Null entries in the old list are skipped, so they alone never raise the
                    // change event.
                    if (item == null || temp.Contains(item))
                        continue;

                    playersInArea = temp;
                    OnPlayersInAreaChanged?.Invoke();
                    break;
                }
            }

            // Remove hooks run after the event, once the new list is already in place.
            foreach (var item in previous)
            {
                if (item != null && !temp.Contains(item))
                    OnRemovePlayer(item);
            }
        }
    }

    public void SetAreaActive(bool value)
    {
        isAreaActive = value;
    }

    protected virtual void OnAddNewPlayer(Network_Player player)
    {

    }

    protected virtual void OnRemovePlayer(Network_Player player)
    {

    }

    protected virtual void OnCheckForPlayersInterval()
    {
        checkForPlayerTimer = 0;

        CheckForPlayers();
    }
}
