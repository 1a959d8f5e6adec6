using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Steamworks;
using UnityEngine;
using Xunit;

public class JoinTests
{
    private static Dravelin_Network Network => ComponentManager<Dravelin_Network>.Value;

    [Fact]
    public void ASecondProcessJoinsThroughTheConnectArgument()
    {
        Game.Load(Scenes.MainScene);
        using (Joiner single = new Joiner(31001, null))
        {
            single.WaitFor("InitiateResult recieved = Fail_AllowNoFriends");
            Assert.DoesNotContain("soundmanager was null", single.Output);
        }

        HostJoinableGame();
        using (Joiner wrong = new Joiner(31002, "nope"))
        {
            wrong.WaitFor("InitiateResult recieved = Fail_WrongPassword");
        }
        Assert.Single(Network.remoteUsers);

        // A friends-only game: the host's friends are the two joiners below, not this stranger.
        Environment.SetEnvironmentVariable("STEAM_FRIENDS", "76561198000031003,76561198000031004");
        Network.HostGame(RequestJoinAuthSetting.ALLOW_FRIENDS, "pw");
        using (Joiner stranger = new Joiner(31008, "pw"))
        {
            stranger.WaitFor("InitiateResult recieved = Fail_NotFriendWithHost");
        }

        double timeout = SteamNetworking.SessionTimeout;
        try
        {
            using (Joined(31003))
            {
                SteamNetworking.SessionTimeout = 1;
            }
            // The joiner's game is closed: the host sees it gone when the save it tells the joiners of goes unanswered.
            ComponentManager<PauseMenu>.Value.Button_SaveGame();
            Until(() => Network.remoteUsers.Count == 1, "the host to see the closed joiner leave");
        }
        finally
        {
            SteamNetworking.SessionTimeout = timeout;
        }

        using (Joiner joiner = Joined(31004))
        {
            string saved = Path.Combine(joiner.DataPath, "User", "RemoteWorlds", SaveAndLoad.WorldGuid + ".rgd");
            Network.LeaveGame(DisconnectReason.SelfDisconnected, SceneName.Lobby, true);
            Until(() => File.Exists(saved), "the joiner to save its player as the host leaves", () => joiner.Output);
        }
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void TheStartRunsTheWorldForTheGivenTimeAndQuits()
    {
        ProcessStartInfo start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true };
        foreach (string arg in new[] { Path.Combine(AppContext.BaseDirectory, "Host.dll"), Scenes.MainScene, "2" })
        {
            start.ArgumentList.Add(arg);
        }
        start.Environment["STEAM_ID"] = "76561198000031020";
        start.Environment["RAFT_DATA_PATH"] = Path.Combine(Game.DataPath, "Start");
        using Process process = Process.Start(start);
        System.Threading.Tasks.Task<string> errors = process.StandardError.ReadToEndAsync();
        string output = process.StandardOutput.ReadToEnd();
        Assert.True(process.WaitForExit(60000));
        Assert.Equal(0, process.ExitCode);
        Assert.DoesNotContain("Error", output + errors.Result);
    }

    [Fact]
    public void TheJoinerHasTheHostsBlocksChatsAndIsCarriedDownedToTheHostsBed()
    {
        HostJoinableGame();
        Network_Player host = Network.GetLocalPlayer();
        Game.GiveMaterials(host, "Bed");
        Bed bed = (Bed)Game.Build(host, "Bed", new Vector3(1.5f, 0.1f, 0f));

        using (Joiner joiner = Joined(31005))
        {
            Network_Player remote = Network.remoteUsers[joiner.Id];
            joiner.Type("Ahoy from the raft");
            Until(() => Chats().Contains((joiner.Name, "Ahoy from the raft")), "the joiner's chat line", () => joiner.Output);

            Network.hostNetwork.DamageEntity(remote.Stats, null, 200f, remote.transform.position);
            Until(() => remote.PlayerScript.IsDead, "the joiner to go down", () => joiner.Output);
            // The host steps aboard, where the joiner lies, so that both drift on with the raft while the host aims.
            host.transform.SetParent(GameManager.Singleton.lockedPivot);
            Face(host, remote.transform);
            Game.Press(KeyCode.E);
            Assert.Same(remote, host.RessurectComponent.CarriedPlayer);
            // Aboard again (the joiner may have lain in the sea off the raft's back edge, where the raft drifted on from them).
            host.transform.SetParent(GameManager.Singleton.lockedPivot);
            Face(host, bed.transform);
            Game.Press(KeyCode.E);
            // The joiner finds the bed by the index the host gave it and is revived in it.
            Until(() => !remote.PlayerScript.IsDead && remote.BedComponent.Sleeping && bed.Busy, "the joiner to be revived in the bed", () => joiner.Output);
            Assert.False(host.RessurectComponent.IsCarrying);
            Assert.DoesNotContain("Error:", joiner.Output);
        }
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void TheJoinerHasTheHostsWoundedMamaBearAndSeesItDie()
    {
        HostJoinableGame();
        AI_NetworkBehaviour bear = ComponentManager<Network_Host_Entities>.Value.CreateAINetworkBehaviour(AI_NetworkBehaviourType.MamaBear, new Vector3(200f, 0f, 0f));
        Network.hostNetwork.DamageEntity(bear.networkEntity, null, 300f, bear.transform.position, Vector3.up, EntityType.Player);

        using (Joiner joiner = Joined(31006))
        {
            // The joiner's bear has the health it had on the host: the last blow kills it there too, which unlocks the kill.
            Until(() => File.Exists(joiner.Stats), "the joiner to store its stats", () => joiner.Output);
            Assert.DoesNotContain("ach_mamaBearKill", File.ReadAllText(joiner.Stats));
            Network.hostNetwork.DamageEntity(bear.networkEntity, null, 100f, bear.transform.position, Vector3.up, EntityType.Player);
            Until(() => File.ReadAllText(joiner.Stats).Contains("ach_mamaBearKill"), "the bear to die on the joiner", () => joiner.Output);
            Assert.DoesNotContain("Error:", joiner.Output);
        }
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void TheHostsCockpitLaunchRunsOnTheJoinerAndUnlocksItsAchievement()
    {
        // Peaceful: no boar of the landmark charges the host at the keypad.
        Landmark landmark = HostJoinableGameAtTheLandmark(GameMode.Peaceful);

        using (Joiner joiner = Joined(31007))
        {
            Transform keypad = landmark.transform.Find("CockpitLaunch/Keypad");
            Vector3 stand = keypad.TransformPoint(Vector3.right);
            Network_Player player = Network.GetLocalPlayer();
            player.transform.SetParent(null);
            player.transform.position = new Vector3(stand.x, landmark.transform.position.y + 1.9f, stand.z);
            Game.Frames(2);
            // The host types the launch code on the keypad.
            Game.Use(keypad.Find("Button4"));
            Game.Use(keypad.Find("Button2"));
            // The launch message runs the joiner's own launch, whose end unlocks the achievement that its Steam stores.
            Until(() => File.Exists(joiner.Stats) && File.ReadAllText(joiner.Stats).Contains(nameof(AchievementType.ach_tangaroa_cockpitLaunch)), "the joiner to store the cockpit launch achievement", () => joiner.Output);
            Assert.DoesNotContain("Error:", joiner.Output);
        }
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void TheJoinersRaftFollowsTheHostsToTheLandmarkWhoseAchievementItUnlocks()
    {
        Landmark landmark = HostJoinableGameAtTheLandmark();
        Transform raft = ComponentManager<Raft>.Value.transform;

        using (Joiner joiner = Joined(31009))
        {
            // The host's raft sails up to the landmark; the joiner's player stands on its own raft, which follows.
            raft.position = landmark.transform.position + new Vector3(10f, 0f, 0f);
            Until(() => File.Exists(joiner.Stats) && File.ReadAllText(joiner.Stats).Contains(nameof(AchievementType.ach_radiotower)), "the joiner to reach the landmark", () => joiner.Output);
            Assert.DoesNotContain("Error:", joiner.Output);
        }
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void TheJoinerLetsGoOfTheHostsThrownAnchor()
    {
        HostJoinableGame();
        Network_Player host = Network.GetLocalPlayer();
        Raft raft = ComponentManager<Raft>.Value;
        Game.GiveMaterials(host, "Anchor_Throwable");
        // On the foundation in front of the spawn point, where the joiner will stand; the host throws from beside it.
        Anchor_Throwable_Stand stand = Game.Build(host, "Anchor_Throwable", new Vector3(0f, 0.1f, 1.5f)).GetComponentInChildren<Anchor_Throwable_Stand>();
        host.transform.localPosition = new Vector3(1.5f, host.transform.localPosition.y, 0f);

        using (Joiner joiner = Joined(31010))
        {
            Network_Player remote = Network.remoteUsers[joiner.Id];
            Game.Use(stand);
            Game.Press(KeyCode.Mouse0);
            Until(() => raft.IsAnchored, "the thrown anchor to hold the raft");
            TurnTo(joiner, remote, stand.transform.position);
            joiner.Type("{E}");
            Until(() => stand == null && !raft.IsAnchored, "the joiner's E to free the raft", () => joiner.Output);
            Assert.DoesNotContain("Error:", joiner.Output);
        }
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void TheJoinersELightsTheHostsFireworkWhichLaunches()
    {
        HostJoinableGame();
        Network_Player host = Network.GetLocalPlayer();
        Game.GiveMaterials(host, "Firework");
        Block_Firework firework = (Block_Firework)Game.Build(host, "Firework", new Vector3(0f, 0.1f, 1.5f));
        // The host stands 0.8 m beside the firework.
        Vector3 deck = firework.transform.position;
        host.transform.position = new Vector3(deck.x + 0.8f, host.transform.position.y, deck.z);

        using (Joiner joiner = Joined(31011))
        {
            // The host's copy of the joiner first settles on the way the joiner faces.
            Wait(2);
            TurnTo(joiner, Network.remoteUsers[joiner.Id], firework.transform.position);
            joiner.Type("{E}");
            Firework rocket = null;
            Until(() => (rocket = UnityEngine.Object.FindObjectOfType<Firework>()) != null, "the joiner's E to launch the host's firework", () => joiner.Output);
            Vector3 burst = rocket.transform.position;
            // Follows the rocket each frame until it bursts (it never sinks under the sea).
            Until(() => rocket == null || (burst = rocket.transform.position).y < 0f, "the rocket to burst");
            Assert.True(burst.y - deck.y > 5f, "the rocket burst " + (burst.y - deck.y) + " m above the deck");
            Until(() => firework == null, "the spent firework block to be removed");
            Assert.DoesNotContain("Error:", joiner.Output);
        }
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void TheJoinerHarvestsThePotatoPlantOnTheIslandWhichIsGoneForTheHost()
    {
        Landmark landmark = HostJoinableGameAtTheLandmark(GameMode.Peaceful);
        Transform raft = ComponentManager<Raft>.Value.transform;
        // The host anchors the raft beside the island's edge, 20 m from its middle, in line with the plant on the island.
        PickupChanneling plant = landmark.GetComponentInChildren<PickupChanneling>();
        raft.position = landmark.transform.TransformPoint(new Vector3(-23f, 0f, -2f)).XZOnly() + Vector3.up * raft.position.y;
        Network_Player host = Network.GetLocalPlayer();
        Game.GiveMaterials(host, "Anchor_Stationary");
        Game.Use(Game.Build(host, "Anchor_Stationary", new Vector3(-1.5f, 0.1f, 0f)));

        using (Joiner joiner = Joined(31012))
        {
            Network_Player remote = Network.remoteUsers[joiner.Id];
            // The host's copy of the joiner first settles on the joiner's place and the way he faces. On its way in from the
            // world's origin it wakes the island's bear, which, like the mama bear, would hunt the joiner down before the
            // harvest: the host fells them.
            Wait(2);
            foreach (AI_NetworkBehaviour_Bear bear in UnityEngine.Object.FindObjectsOfType<AI_NetworkBehaviour_Bear>())
            {
                Network.hostNetwork.DamageEntity(bear.networkEntity, null, 1000f, bear.transform.position, Vector3.up, EntityType.Player);
            }
            // The joiner walks onto the island up to the plant, looking level, then looks down at it and holds E.
            for (int tries = 0; tries < 4 && remote.transform.position.DistanceXZ(plant.transform.position) > 2f; tries++)
            {
                TurnTo(joiner, remote, new Vector3(plant.transform.position.x, remote.CameraTransform.position.y, plant.transform.position.z));
                float walk = (remote.transform.position.DistanceXZ(plant.transform.position) - 1.5f) / 4.5f + 0.3f;
                joiner.Type(FormattableString.Invariant($"{{W {walk}}}"));
                // Until the walk, timed in the joiner's game time, has ended.
                Vector3 from;
                do
                {
                    from = remote.transform.position;
                    Wait(1);
                }
                while (Vector3.Distance(from, remote.transform.position) > 0.5f);
            }
            TurnTo(joiner, remote, plant.transform.position);
            joiner.Type("{E 4}");
            // Each of the two pulls of the harvest reaches the host: the first takes one yield, the last takes the plant.
            Until(() => plant.ItemsRemaining == 1, "the joiner's first pull to reach the host", () => joiner.Output);
            Until(() => plant == null, "the joiner's last pull to take the host's plant", () => joiner.Output);
            Assert.DoesNotContain("Error:", joiner.Output);
        }
        Assert.Empty(Game.Errors);
    }

    /// <summary>The joiner turns its camera (level until then) to the point and waits for the mouse look to follow.</summary>
    private static void TurnTo(Joiner joiner, Network_Player remote, Vector3 point)
    {
        Transform camera = remote.CameraTransform;
        Vector3 look = Quaternion.LookRotation(point - camera.position).eulerAngles;
        joiner.Type(FormattableString.Invariant($"{{Mouse X {Mathf.DeltaAngle(camera.eulerAngles.y, look.y) / remote.PlayerScript.mouseLookXScript.Sensitivity}}}"));
        joiner.Type(FormattableString.Invariant($"{{Mouse Y {-Mathf.DeltaAngle(0f, look.x) / remote.PlayerScript.mouseLookYScript.Sensitivity}}}"));
        Wait(3);
    }

    private static void Wait(double seconds)
    {
        Stopwatch clock = Stopwatch.StartNew();
        Until(() => clock.Elapsed.TotalSeconds > seconds, "time to pass");
    }

    /// <summary>Hosts a new game of the mode from the menu that anyone with the password "pw" may join.</summary>
    private static void HostJoinableGame(GameMode mode = GameMode.Normal)
    {
        Game.Load(Scenes.MainMenuScene, mode: mode);
        GameManager.IsInNewGame = true;
        SaveAndLoad.CurrentGameFileName = "Joined world";
        Network.HostGame(RequestJoinAuthSetting.ALLOW_ALL, "pw");
        Game.Frames(5);
    }

    /// <summary>Hosts a joinable game of the mode and sails the raft up to the landmark until it has spawned.</summary>
    private static Landmark HostJoinableGameAtTheLandmark(GameMode mode = GameMode.Normal)
    {
        HostJoinableGame(mode);
        Landmark landmark = WorldManager.AllLandmarks.Single();
        Game.SailToTheLandmarkOrNearestChunkPoint(ComponentManager<Raft>.Value.transform);
        Until(() => landmark.isSpawned, "the landmark to spawn");
        return landmark;
    }

    private static (string, string)[] Chats()
    {
        return ComponentManager<ChatManager>.Value.GetComponentsInChildren<ChatMessagePanel>().Select(panel => (panel.usernameText.text, panel.chatText.text)).ToArray();
    }

    /// <summary>Stands the player a step from the target, its feet at the target's level, and aims at it (again while the
    /// drifting raft has carried the player out of reach).</summary>
    private static void Face(Network_Player player, Transform target)
    {
        int tries = 0;
        float distance;
        do
        {
            // Beside the target, never inside it (a ray passes out of a collider it starts in).
            Vector3 away = (player.transform.position - target.position).XZOnly();
            player.transform.position = target.position + Vector3.up * 0.9f + (away.sqrMagnitude > 0.01f ? away.normalized : Vector3.forward) * 1.5f;
            Game.AimAt(() => target.position);
            distance = Vector3.Distance(Network_Player.LocalPlayerCameraTransform.position, target.position);
        }
        while ((distance > Player.UseDistance - 0.25f || distance < 0.75f) && ++tries < 4);
    }

    /// <summary>A joiner that typed the right password: both sides see both players and the joiner has the world.</summary>
    private static Joiner Joined(ulong id)
    {
        Joiner joiner = new Joiner(id, "pw");
        try
        {
            joiner.WaitFor("Calling OnWorldReceivedEvent");
            joiner.WaitFor("Adding " + joiner.Name + "(" + joiner.Id + ")");
            joiner.WaitFor("Adding Player(" + Network.LocalSteamID + ")");
            Assert.Equal(2, Network.remoteUsers.Count);
            Assert.Equal(joiner.Name, Network.remoteUsers[joiner.Id].characterSettings.Name);
            Assert.False(Network.remoteUsers[joiner.Id].IsLocalPlayer);
        }
        catch
        {
            joiner.Dispose();
            throw;
        }
        return joiner;
    }

    /// <summary>Runs the host's frames in real time until the condition holds (at most 20 seconds).</summary>
    private static void Until(Func<bool> done, string what, Func<string> output = null)
    {
        Stopwatch clock = Stopwatch.StartNew();
        while (!done())
        {
            Assert.True(clock.Elapsed.TotalSeconds < 20, "Waited in vain for " + what + ".\n" + output?.Invoke());
            Engine.RunFrame();
            Thread.Sleep((int)(Engine.FrameTime * 1000));
        }
    }

    /// <summary>A second Host process started on the menu with the game's connect argument for this host; the password
    /// (if the argument says the game has one) is typed into the password box that the argument opens.</summary>
    private sealed class Joiner : IDisposable
    {
        public readonly CSteamID Id;
        public readonly string Name, DataPath, Stats;
        private readonly Process process;
        private readonly List<string> lines = new List<string>();

        public Joiner(ulong id, string password)
        {
            Id = new CSteamID(76561198000000000UL + id);
            Name = "Joiner" + id;
            DataPath = Path.Combine(Game.DataPath, Name);
            Stats = Path.Combine(DataPath, "steam_stats_" + Id + ".json");
            string connect = Dravelin_Network.CONNECT + Network.LocalSteamID + (password == null ? "" : ":PW");
            ProcessStartInfo start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true, RedirectStandardInput = true };
            foreach (string arg in new[] { Path.Combine(AppContext.BaseDirectory, "Host.dll"), connect, Scenes.MainMenuScene, "120" })
            {
                start.ArgumentList.Add(arg);
            }
            start.Environment["STEAM_ID"] = Id.ToString();
            start.Environment["STEAM_NAME"] = Name;
            start.Environment["RAFT_DATA_PATH"] = DataPath;
            process = Process.Start(start);
            process.OutputDataReceived += (sender, e) => Add(e.Data);
            process.ErrorDataReceived += (sender, e) => Add(e.Data);
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            if (password != null)
            {
                process.StandardInput.WriteLine(password);
            }
        }

        public string Output
        {
            get
            {
                lock (lines)
                {
                    return string.Join("\n", lines);
                }
            }
        }

        /// <summary>Types the line on the joiner's keyboard.</summary>
        public void Type(string line)
        {
            process.StandardInput.WriteLine(line);
        }

        public void WaitFor(string text)
        {
            Until(() => Output.Contains(text) || process.HasExited, "the joiner to print \"" + text + "\"", () => Output);
            Assert.Contains(text, Output);
            Assert.DoesNotContain("Error:", Output);
        }

        public void Dispose()
        {
            if (!process.HasExited)
            {
                process.Kill(true);
            }
            process.WaitForExit();
            process.Dispose();
        }

        private void Add(string line)
        {
            if (line != null)
            {
                lock (lines)
                {
                    lines.Add(line);
                }
            }
        }
    }
}
