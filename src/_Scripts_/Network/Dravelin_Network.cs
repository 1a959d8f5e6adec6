/*
 * Runs Steam peer-to-peer multiplayer from one persistent component: hosting, joining, admitting
 * players, and sending and reading BinaryFormatter-serialized packets. Messages travel in
 * Packet_Single or Packet_Multiple on the session channel (handshake, join, disconnect) or the
 * game channel (world data and gameplay). Oversize packets are split into batches or fragments.
 * Update drains both channels each frame. Session packets drive the handshake that fills
 * whitelistedUsers and remoteUsers, and game packets from unlisted IDs are dropped. A join runs
 * InitiateSession, InitiateResult, scene load, PlayerJoined with RequestWorld, then the world list
 * ending in WorldReceived. The LeaveGame scene event resets the static state.
 */
using Steamworks;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.SceneManagement;

public partial class Dravelin_Network : MonoBehaviour, SceneEventInterface
{
    #region Declarations

    #region EVENTS

    /// <summary>
    /// Static events outlive scenes, so OnSceneEvent nulls them on LeaveGame; subscribers must
    /// subscribe again for each session. OnFriendPresenceEvent is the one event that is not cleared
    /// there.
    /// </summary>
    public static event JoinResult OnJoinResult;
    public static event PlayerAction OnPlayerInitialized;
    public static event OnFriendPresence OnFriendPresenceEvent;
    public static event OnDisconnectCallback OnDisconnectEvent;
    /// <summary>
    /// Invoked by WorldHasBeenLoaded once the scene has been told JoinGame. OnWorldReceivedLate
    /// follows 0.25 seconds later.
    /// </summary>
    public static System.Action OnWorldReceived;
    public static System.Action OnWorldReceivedLate;

    public delegate void JoinResult(CSteamID remoteID, InitiateResult result);
    public delegate void PlayerAction(Network_Player playerNetwork);
    public delegate void OnFriendPresence(CSteamID steamIDFriend);
    public delegate void OnDisconnectCallback(CSteamID steamID, DisconnectReason disconnectReason);

    #endregion EVENTS

    /// <summary>
    /// Rich presence "status" text that WorldHasBeenLoaded sets on a host. A client sets
    /// STATUS_RemoteClient after a successful InitiateResult.
    /// </summary>
    public static string STATUS_Hosting = "Hosting game";
    public static string STATUS_Hosting_Password = STATUS_Hosting + " protected";
    public static string STATUS_RemoteClient = "In game as client";
    /// <summary>
    /// Prefix of the rich presence "connect" value and of join command-line arguments. The value is
    /// CONNECT, then the host ID, then ":PW" when a password is set. HandleConnectArgument splits
    /// it on ':'.
    /// </summary>
    public static string CONNECT = "Con:";
    /// <summary>
    /// Set from outside this class. RequestWorldAsClient and WorldHasBeenLoaded both spin until it
    /// becomes true.
    /// </summary>
    public static bool IsAllLandmarksLoaded = false;
    public static bool WorldHasBeenRecieved = false;
    public static RequestJoinAuthSetting CurrentRequestJoinAuthSetting;
    public static bool InMenuScene = false;
    /// <summary>
    /// True while hosting with ALLOW_NONE, which is what OnEnable does when the game starts
    /// directly in the game scene. CanUserJoinMe then rejects every request.
    /// </summary>
    public static bool InSinglePlayerMode => CurrentRequestJoinAuthSetting == RequestJoinAuthSetting.ALLOW_NONE && IsHost;
    /// <summary>
    /// Fragments of oversize reliable packets waiting for their final piece. The list is static and
    /// is cleared only on LeaveGame or when a packet is rebuilt.
    /// </summary>
    private static List<Message_FragmentedPacket> savedFragmentedPackets = new List<Message_FragmentedPacket>();
    public Network_Player playerPrefab;
    private Network_Player localPlayer;
    [HideInInspector]
    public Network_Host hostNetwork;
    /// <summary>
    /// Cache behind the NetworkIDManager property; it is filled lazily on first access.
    /// </summary>
    private NetworkIDManager networkIDManager;

    public static string GameSceneName = "MainScene";
    public static string MenuSceneName = "MainMenuScene";

    /// <summary>
    /// Not read in this class.
    /// </summary>
    public float connectTimeoutTime;

    [HideInInspector]
    public bool gameManagerStartCalled = false;

    /// <summary>
    /// Every player object in the session, keyed by Steam ID. This includes the local player: the
    /// host adds itself in OnSceneLoaded, and GetLocalPlayer searches here for IsLocalPlayer.
    /// </summary>
    public Dictionary<CSteamID, Network_Player> remoteUsers = new Dictionary<CSteamID, Network_Player>();

    /// <summary>
    /// IDs granted Success by OnSessionRequest whose PlayerJoined has not yet arrived. Entries
    /// leave on PlayerJoined or after 20 seconds, and CanUserJoinMe answers Fail_AlreadyConnecting
    /// while an ID is listed.
    /// </summary>
    private List<CSteamID> connectingUsers = new List<CSteamID>();
    /// <summary>
    /// IDs whose game-channel packets are read and whose session messages pass the second switch.
    /// It is filled by HostGame (self), OnSessionRequest (admitted clients) and a successful
    /// InitiateResult (the host). It is cleared on LeaveGame.
    /// </summary>
    private List<CSteamID> whitelistedUsers = new List<CSteamID>();

    private CSteamID localSteamID;

    /// <summary>
    /// True once HostGame or a successful InitiateResult has set connectedToHost and hostID.
    /// Disconnect clears both.
    /// </summary>
    public bool IsConnectedToHost => HostID.IsValid() && connectedToHost;
    public static bool IsHost => isHost;

    private CSteamID lobbyID;
    private CSteamID hostID;

    /// <summary>
    /// Host this client has sent InitiateSession to and awaits an InitiateResult from. While it is
    /// valid, TryToJoinGame refuses a second request.
    /// </summary>
    private CSteamID awaitingConnectionResponseUser;

    private Settings settings;
    private GameObject bedRespawnPoint;

    #region NETWORK STATS

    /// <summary>
    /// ping holds the round trip in seconds, measured with Time.time, so this is milliseconds. For
    /// example, 0.08 becomes 80.
    /// </summary>
    public float Ping => ping * 1000f;

    public float BytesSentPerSecond => bytesSentPerSecond;

    /// <summary>
    /// Scales the per-second byte count by 1000; it is not a running total.
    /// </summary>
    public float TotalKiloBytesSentPerSecond => bytesSentPerSecond / 1000f;

    public float TotalBytesSent => totalBytesSent;

    public float MaxBytePackage => maxBytePackage;

    #endregion NETWORK STATS

    public CSteamID HostID => hostID;

    public CSteamID LocalSteamID => localSteamID;

    public string PersonaName => SteamFriends.GetPersonaName();

    public int PlayerCount => remoteUsers.Count;

    [HideInInspector]
    public NetworkIDManager NetworkIDManager
    {
        // Checks ComponentManager first and then falls back to a scene search. A null result is
        // not cached, so the next access searches again.
        get
        {
            if (networkIDManager == null)
            {
                networkIDManager = ComponentManager<NetworkIDManager>.Value;

                if (networkIDManager == null)
                {
                    networkIDManager = FindObjectOfType<NetworkIDManager>();
                }
            }

            return networkIDManager;
        }
    }

    /// <summary>
    /// Static so that only the first instance's Awake survives; later instances destroy their own
    /// GameObject.
    /// </summary>
    private static bool initialized = false;
    private bool connectedToHost;
    private static bool isHost;

    private float ping;
    private float totalBytesSent;
    /// <summary>
    /// Accumulated by every SendP2P overload and moved into bytesSentPerSecond by CalculateBytes,
    /// which runs once a second.
    /// </summary>
    private float lastSecondBytes;
    private float bytesSentPerSecond;
    private float maxBytePackage;

    private Scene startScene;

    /// <summary>
    /// Size limits for serialized Packet_Multiple and Packet_Single data, checked against
    /// memoryStream.Length in the SendP2P overloads.
    /// </summary>
    private const int MaxUnreliableSize = 1196;
    private const int MaxReliableSize = 999996;
    /// <summary>
    /// Fragment payload size, 2000 bytes below MaxReliableSize. Each fragment is wrapped in a
    /// Message_FragmentedPacket inside a Packet_Single and serialized again, so the bytes sent are
    /// more than this payload.
    /// </summary>
    private const int MaxReliableFragmentSize = 997996;

    private LoadSceneManager loadSceneManager;

    //STEAM CALLBACKS
    private Callback<P2PSessionRequest_t> OnP2PSessionRequestCallback;

    /// <summary>
    /// Kept in fields so the Steam callback registrations live as long as this component.
    /// </summary>
    private Callback<P2PSessionConnectFail_t> OnP2PSessionConnectFailCallback;
    private Callback<FriendRichPresenceUpdate_t> OnFriendPresenceUpdateCallback;
    private Callback<GameRichPresenceJoinRequested_t> OnGameRichPresenceJoinRequestCallback;
    private Callback<UserStatsReceived_t> OnUserStatsRecievedCallback;

    /// <summary>
    /// Non-null while WorldHasBeenLoaded is running or has run this session. ReadP2P_Channel_Game
    /// uses it so WorldReceived starts the coroutine only once. It is reset on LeaveGame, hosting
    /// and joining.
    /// </summary>
    private Coroutine worldLoadedCoroutine;

    #endregion Declarations

    #region MONOBEHAVIOUR METHODS

    /// <summary>
    /// Registers this component, starts repeating ping and byte-counter timers, keeps the object
    /// across scene loads and hooks OnSceneLoaded. If play started directly in the game scene, it
    /// hosts a private ALLOW_NONE game with no password.
    /// </summary>
    private void OnEnable()
    {
        ComponentManager<Dravelin_Network>.Value = this;
        SetupCallbacks();
        InvokeRepeating("SendPing", 2f, 2f);
        InvokeRepeating("CalculateBytes", 1f, 1f);
        DontDestroyOnLoadManager.AddGameObject(gameObject);

        // localSteamID is read here rather than in Awake. Awake has already run HandleCommandArgs
        // by this point.
        localSteamID = SteamUser.GetSteamID();

        SteamNetworking.AllowP2PPacketRelay(true);

        SceneManager.sceneLoaded += OnSceneLoaded;

        bedRespawnPoint = GameObject.FindWithTag("RespawnPointBed");

        loadSceneManager = GetComponent<LoadSceneManager>();

        // Scene is a struct whose default has no name, so the active scene is captured only on the
        // first enable.
        if (string.IsNullOrEmpty(startScene.name))
        {
            startScene = SceneManager.GetActiveScene();
        }

        if (startScene.name == GameSceneName)
        {
            HostGame(RequestJoinAuthSetting.ALLOW_NONE, string.Empty);
        }
    }

    private void OnApplicationQuit()
    {
        // Closes sessions only for remote IDs Steam still reports a session state for.
        foreach (var player in remoteUsers)
        {
            P2PSessionState_t p2PSessionState;
            if (SteamNetworking.GetP2PSessionState(player.Key, out p2PSessionState))
            {
                SteamNetworking.CloseP2PSessionWithUser(player.Key);
            }
        }

        SteamFriends.ClearRichPresence();
    }

    /// <summary>
    /// Runs before OnEnable. The first instance defaults isHost to true and handles command-line
    /// connect and display arguments; any later instance is destroyed.
    /// </summary>
    private void Awake()
    {
        if (!initialized)
        {
            initialized = true;
            isHost = true;
            ComponentManager<Dravelin_Network>.Value = this;
            HandleCommandArgs();
        }
        else
        {
            Destroy(gameObject);
        }
    }

    private void Start()
    {
        settings = ComponentManager<Settings>.Value;
        // The reply arrives through the UserStatsReceived_t callback, handled by
        // UserStatsRecieved, which initializes AchievementHandler.
        SteamUserStats.RequestCurrentStats();

        if (GameManager.QuickStartGame)
        {
            var sceneLoader = ComponentManager<SceneLoader>.Value;
            sceneLoader.LoadScenes();
        }
    }

    private void Update()
    {
        // The session channel is drained before the game channel each frame, so whitelist changes
        // from a handshake apply to game packets read in the same frame.
        ReadP2P_Channel_Connecting();
        ReadP2P_Channel_Game();
        AchievementHandler.Update();
    }

    /// <summary>
    /// Runs every 2 seconds. A client sends Time.time to the host, which echoes it back as a Pong.
    /// The host never measures ping and reports 0.
    /// </summary>
    private void SendPing()
    {
        if (IsConnectedToHost)
        {
            if (IsHost)
            {
                ping = 0;
            }
            else
            {
                SendP2P(HostID, new Message_PingPong(Messages.Ping, Time.time), EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
            }
        }
    }

    private void CalculateBytes()
    {
        // Called every 1 second, so the bytes gathered since the last call are the per-second
        // rate.
        bytesSentPerSecond = (lastSecondBytes / 1f);
        lastSecondBytes = 0;
    }

    void SceneEventInterface.OnSceneEvent(SceneEvent sceneEvent)
    {
        if (sceneEvent == SceneEvent.JoinGame)
        {
            AchievementHandler.OnJoinGame();
        }
        else if (sceneEvent == SceneEvent.LeaveGame)
        {
            // Resets the static session state and every static event except OnFriendPresenceEvent,
            // so the next host or join starts empty. Disconnect, started by LeaveGame, clears
            // remoteUsers afterwards.
            WorldHasBeenRecieved = false;
            OnJoinResult = null;
            OnPlayerInitialized = null;
            OnDisconnectEvent = null;
            OnWorldReceived = null;
            OnWorldReceivedLate = null;

            CurrentRequestJoinAuthSetting = RequestJoinAuthSetting.ALLOW_NONE;
            SteamFriends.ClearRichPresence();
            AchievementHandler.OnLeaveGame();
            GameManager.Password = string.Empty;
            isHost = false;
            savedFragmentedPackets.Clear();
            gameManagerStartCalled = false;
            worldLoadedCoroutine = null;

            whitelistedUsers.Clear();
        }
    }

    #endregion MONOBEHAVIOUR METHODS

    #region SEND_PACKAGES

    /// <summary>
    /// Splits packet in to multiples packets if they exceed the maxPackageSize
    /// </summary>
    /// <param name="maxPackageSize"></param>
    /// <param name="memoryStream"></param>
    /// <param name="binaryFormatter"></param>
    /// <param name="steamID"></param>
    /// <param name="packet"></param>
    /// <param name="channel"></param>
    private void SplitPackage(int maxPackageSize, MemoryStream memoryStream, BinaryFormatter binaryFormatter, CSteamID steamID, Packet_Multiple packet, NetworkChannel channel)
    {
        // Greedy batching. Each message is appended and the batch is re-serialized. Once the size
        // reaches maxPackageSize, the message is taken back out, the earlier batch is sent and a
        // new batch starts with that message. With limit 1196 and messages making 700, 1100 and
        // 1300 bytes cumulative, the first two go together and the third starts a new batch.
        var sendPacket = new Packet_Multiple(packet.SendType);
        var meesagesList = new List<Message>();

        for (int i = 0; i < packet.messages.Length; i++)
        {
            Message msg = packet.messages[i];

            meesagesList.Add(msg);

            sendPacket.messages = meesagesList.ToArray();
            // SetLength(0) also pulls Position back to zero, so the stream is rewritten from the
            // start on every trial serialization.
            memoryStream.SetLength(0);
            binaryFormatter.Serialize(memoryStream, sendPacket);

            if (memoryStream.Length >= maxPackageSize)
            {
                meesagesList.Remove(msg);
                sendPacket.messages = meesagesList.ToArray();

                // A batch of one goes out as Packet_Single, so a message that alone exceeds the
                // limit still reaches SendP2P(Packet_Single). For reliable sends, that overload
                // fragments it. A batch of zero, which happens when the first message is already
                // too large, sends nothing.
                if (sendPacket.messages.Length > 1)
                {
                    SendP2P(steamID, sendPacket, channel);
                }
                else if (sendPacket.messages.Length == 1)
                {
                    var sendPacketSingle = new Packet_Single(packet.SendType);
                    sendPacketSingle.message = sendPacket.messages[0];
                    SendP2P(steamID, sendPacketSingle, channel);
                }

                // The overflowing message seeds the next batch, so no message is dropped and the
                // original order is kept.
                sendPacket = new Packet_Multiple(packet.SendType);
                meesagesList.Clear();
                meesagesList.Add(msg);

                sendPacket.messages = meesagesList.ToArray();

                memoryStream.SetLength(0);
                binaryFormatter.Serialize(memoryStream, sendPacket);
            }
        }

        //send remaining
        if (sendPacket.messages.Length > 1)
        {
            SendP2P(steamID, sendPacket, channel);
        }
        else if (sendPacket.messages.Length == 1)
        {
            var sendPacketSingle = new Packet_Single(packet.SendType);
            sendPacketSingle.message = sendPacket.messages[0];
            SendP2P(steamID, sendPacketSingle, channel);
        }
    }

    /// <summary>
    /// Splits packet in to multiple packet if it exceeds the reliable 1MB per packet limit from steam
    /// </summary>
    /// <param name="memoryStream"></param>
    /// <param name="binaryFormatter"></param>
    /// <param name="steamID"></param>
    /// <param name="packetSingle"></param>
    /// <param name="channel"></param>
    private void SendP2PFragmented(MemoryStream memoryStream, BinaryFormatter binaryFormatter, CSteamID steamID, Packet_Single packetSingle, NetworkChannel channel)
    {
        // Callers normally pass a stream that already holds the serialized packet. The stream is
        // filled here only if it is empty.
        if (memoryStream.Length == 0)
        {
            binaryFormatter.Serialize(memoryStream, packetSingle);
        }

        var orgSize = memoryStream.Length;

        var data = memoryStream.ToArray();

        // A new GUID per oversize packet tags all of its fragments, so the receiver can gather
        // them even when pieces of other packets are interleaved.
        string packetID = Guid.NewGuid().ToString();
        int val = 0;

        // Cuts the data into MaxReliableFragmentSize chunks. For 2,500,000 bytes that gives chunks
        // of 997996, 997996 and 504008, with packetIndex 0, 1 and 2. Only the last chunk, where i
        // + size equals the length, has finalFragmentPacket set.
        for (int i = 0; i < data.Length; i += MaxReliableFragmentSize)
        {
            int size = Math.Min(MaxReliableFragmentSize, data.Length - i);
            byte[] bytes = new byte[size];
            Buffer.BlockCopy(data, i, bytes, 0, size);

            Message_FragmentedPacket fragmentedPacket = new Message_FragmentedPacket(Messages.FragmentedPacket);
            fragmentedPacket.packetID = packetID;
            fragmentedPacket.finalFragmentPacket = (i + size) == data.Length;
            fragmentedPacket.packetData = bytes;
            fragmentedPacket.orgPacketSize = orgSize;
            fragmentedPacket.packetIndex = val;
            val++;

            Packet_Single single = new Packet_Single(EP2PSend.k_EP2PSendReliable, fragmentedPacket);

            // The caller's stream is reused for each fragment wrapper, so after the loop it holds
            // the last fragment, not the original packet.
            memoryStream.SetLength(0);

            binaryFormatter.Serialize(memoryStream, single);

            var success = SteamNetworking.SendP2PPacket(steamID, memoryStream.ToArray(), (uint)memoryStream.Length, packetSingle.SendType, (int)channel);

            if (!success)
            {
                Debug.LogError("Failed to send fragmented message: " + packetSingle.message);
            }
        }
    }

    /// <summary>
    /// Serializes once and picks the path by size. A reliable packet over MaxReliableSize is
    /// fragmented; anything else, including an oversize unreliable packet, is passed to Steam as
    /// is. The byte statistics are then updated from the stream.
    /// </summary>
    public void SendP2P(CSteamID steamID, Packet_Single packetSingle, NetworkChannel channel)
    {
        if (!steamID.IsValid()) return;

        BinaryFormatter binaryFormatter = new BinaryFormatter();
        MemoryStream memoryStream = new MemoryStream();

        binaryFormatter.Serialize(memoryStream, packetSingle);

        var size = memoryStream.Length;

        if (packetSingle.SendType == EP2PSend.k_EP2PSendReliable && size > MaxReliableSize)
        {
            SendP2PFragmented(memoryStream, binaryFormatter, steamID, packetSingle, channel);
        }
        else
        {
            var success = SteamNetworking.SendP2PPacket(steamID, memoryStream.ToArray(), (uint)memoryStream.Length, packetSingle.SendType, (int)channel);

            // Send failures are logged only in the editor on this path; fragment failures are
            // logged in every build.
            if (!success && Application.isEditor)
            {
                Debug.LogError("Failed to send message: " + packetSingle.message);
            }
        }

        totalBytesSent += memoryStream.Length;
        lastSecondBytes += memoryStream.Length;

        if (memoryStream.Length > maxBytePackage)
        {
            maxBytePackage = memoryStream.Length;
        }
    }

    /// <summary>
    /// Sends a packet that can contain multiple messages of either type, <see cref="Packet_Multiple.SendType"/> needs to be set correctly before using
    /// </summary>
    /// <param name="steamID"></param>
    /// <param name="packet"></param>
    /// <param name="channel"></param>
    public void SendP2P(CSteamID steamID, Packet_Multiple packet, NetworkChannel channel)
    {
        // Unlike the Packet_Single overload, oversize packets of either send type are split into
        // smaller Packet_Multiple or Packet_Single sends by SplitPackage, using the limit for that
        // send type.
        if (!steamID.IsValid()) return;

        BinaryFormatter binaryFormatter = new BinaryFormatter();
        MemoryStream memoryStream = new MemoryStream();

        binaryFormatter.Serialize(memoryStream, packet);

        if ((packet.SendType == EP2PSend.k_EP2PSendUnreliable && memoryStream.Length > MaxUnreliableSize) || (packet.SendType == EP2PSend.k_EP2PSendReliable && memoryStream.Length > MaxReliableSize))
        {
            var sizeLimit = packet.SendType == EP2PSend.k_EP2PSendReliable ? MaxReliableSize : MaxUnreliableSize;
            SplitPackage(sizeLimit, memoryStream, binaryFormatter, steamID, packet, channel);
        }
        else
        {
            SteamNetworking.SendP2PPacket(steamID, memoryStream.ToArray(), (uint)memoryStream.Length, packet.SendType, (int)channel);
        }

        totalBytesSent += memoryStream.Length;
        lastSecondBytes += memoryStream.Length;

        if (memoryStream.Length > maxBytePackage)
        {
            maxBytePackage = memoryStream.Length;
        }
    }

    /// <summary>
    /// Sends a single message, uses <see cref="Steamworks.EP2PSend"/> to define if it needs to be sent reliably or unreliably
    /// </summary>
    /// <param name="steamID"></param>
    /// <param name="message"></param>
    /// <param name="sendType"></param>
    /// <param name="channel"></param>
    public void SendP2P(CSteamID steamID, Message message, EP2PSend sendType, NetworkChannel channel)
    {
        // Wraps the message in a Packet_Single with the given send type.
        if (!steamID.IsValid()) return;

        Packet_Single packet = new Packet_Single(sendType);
        packet.message = message;
        SendP2P(steamID, packet, channel);
    }

    /// <summary>
    /// Sends a list of messages, uses <see cref="Steamworks.EP2PSend"/> to define if it needs to be sent reliably or unreliably
    /// </summary>
    /// <param name="steamID"></param>
    /// <param name="messages"></param>
    /// <param name="sendType"></param>
    /// <param name="channel"></param>
    public void SendP2P(CSteamID steamID, List<Message> messages, EP2PSend sendType, NetworkChannel channel)
    {
        if (!steamID.IsValid()) return;
        // A one-item list goes out as Packet_Single, which avoids the array wrapper and lets an
        // oversize reliable message be fragmented rather than split. An empty list still sends an
        // empty Packet_Multiple.
        if (messages.Count == 1)
        {
            SendP2P(steamID, messages[0], sendType, channel);
            return;
        }

        Packet_Multiple packetMulti = new Packet_Multiple(sendType);
        packetMulti.messages = messages.ToArray();
        SendP2P(steamID, packetMulti, channel);
    }

    /// <summary>
    /// Sends a single message to all remote users, keep in mind that <see cref="Dravelin_Network.remoteUsers"/> does not include yourself
    /// </summary>
    /// <param name="message"></param>
    /// <param name="target"></param>
    /// <param name="sendType"></param>
    /// <param name="channel"></param>
    public void RPC(Message message, Target target, EP2PSend sendType, NetworkChannel channel)
    {
        // Wraps the message in a one-item list, so the list overload picks the packet type.
        List<Message> msgs = new List<Message>();
        msgs.Add(message);
        RPC(msgs, target, sendType, channel);
    }

    /// <summary>
    /// Send a list of messages to all remote users, keep in mind that <see cref="Dravelin_Network.remoteUsers"/> does not include yourself
    /// </summary>
    /// <param name="messages"></param>
    /// <param name="target"></param>
    /// <param name="sendType"></param>
    /// <param name="channel"></param>
    public void RPC(List<Message> messages, Target target, EP2PSend sendType, NetworkChannel channel)
    {
        // Sends a separate packet to each key in remoteUsers, which on the host includes its own
        // ID. Target.Everyone therefore also sends to the local ID, and Target.Other skips it.
        // Other Target values send nothing.
        foreach (var remoteUser in remoteUsers)
        {
            if (remoteUser.Key.IsValid())
            {
                if (target == Target.Everyone)
                {
                    SendP2P(remoteUser.Key, messages, sendType, channel);
                }
                else if (target == Target.Other && remoteUser.Key != LocalSteamID)
                {
                    SendP2P(remoteUser.Key, messages, sendType, channel);
                }
            }
        }
    }

    /// <summary>
    /// Same target rules as the list overload, but the prepared Packet_Multiple is sent as is to
    /// each recipient.
    /// </summary>
    public void RPC(Packet_Multiple packetMulti, Target target, NetworkChannel channel)
    {
        foreach (var remoteUser in remoteUsers)
        {
            if (remoteUser.Key.IsValid())
            {
                if (target == Target.Everyone)
                {
                    SendP2P(remoteUser.Key, packetMulti, channel);
                }
                else if (target == Target.Other && remoteUser.Key != LocalSteamID)
                {
                    SendP2P(remoteUser.Key, packetMulti, channel);
                }
            }
        }
    }

    /// <summary>
    /// Sends a packet to all users except excludeID
    /// </summary>
    /// <param name="packetMulti"></param>
    /// <param name="target"></param>
    /// <param name="excludeID"></param>
    /// <param name="channel"></param>
    public void RPCExclude(Packet_Multiple packetMulti, Target target, CSteamID excludeID, NetworkChannel channel)
    {
        // Like RPC, but excludeID is skipped for both targets. The host uses this to pass a
        // message on to everyone except its sender.
        foreach (var remoteUser in remoteUsers)
        {
            if (remoteUser.Key.IsValid())
            {
                if (target == Target.Everyone && remoteUser.Key != excludeID)
                {
                    SendP2P(remoteUser.Key, packetMulti, channel);
                }
                else if (target == Target.Other && remoteUser.Key != excludeID && remoteUser.Key != LocalSteamID)
                {
                    SendP2P(remoteUser.Key, packetMulti, channel);
                }
            }
        }
    }

    /// <summary>
    /// Sends a packet to all users except excludeID
    /// </summary>
    /// <param name="message"></param>
    /// <param name="target"></param>
    /// <param name="excludeID"></param>
    /// <param name="sendType"></param>
    /// <param name="channel"></param>
    public void RPCExclude(Message message, Target target, CSteamID excludeID, EP2PSend sendType, NetworkChannel channel)
    {
        // Builds a new Packet_Single for each recipient. Used by AddPlayer to announce a new
        // player to everyone but that player, and by the Save handler.
        foreach (var remoteUser in remoteUsers)
        {
            if (remoteUser.Key.IsValid())
            {
                if (target == Target.Everyone && remoteUser.Key != excludeID)
                {
                    SendP2P(remoteUser.Key, new Packet_Single(sendType, message), channel);
                }
                else if (target == Target.Other && remoteUser.Key != excludeID && remoteUser.Key != LocalSteamID)
                {
                    SendP2P(remoteUser.Key, new Packet_Single(sendType, message), channel);
                }
            }
        }
    }

    #endregion SEND_PACKAGES

    #region READ_PACKAGES

    /// <summary>
    /// Reads every waiting session-channel packet. Deserialization goes through
    /// SessionPacketBinder, so only types from the Packet assembly are built. Each message passes
    /// two switches. The first handles the handshake for any sender. The second acts on world
    /// requests, joins and disconnects only while the sender is whitelisted.
    /// </summary>
    private void ReadP2P_Channel_Connecting()
    {
        uint size;
        byte[] data;
        uint messageSize;
        CSteamID remoteID;

        while (SteamNetworking.IsP2PPacketAvailable(out size, (int)NetworkChannel.Channel_Session))
        {
            data = new byte[size];

            if (SteamNetworking.ReadP2PPacket(data, size, out messageSize, out remoteID, (int)NetworkChannel.Channel_Session))
            {
                var memoryStream = new MemoryStream(data);
                Packet packet = new BinaryFormatter { Binder = new SessionPacketBinder() }.Deserialize(memoryStream) as Packet;

                //Logic to handle packages sent directly to this user
                Packet_Single packetSingle = null;
                Packet_Multiple packetMulti = null;

                // A single message is turned into a one-item Packet_Multiple so both packet types
                // share the loop below.
                if (packet.PacketType == PacketType.Single)
                {
                    packetSingle = packet as Packet_Single;
                    packetMulti = new Packet_Multiple(packetSingle.SendType);
                    packetMulti.messages = new Message[] { packetSingle.message };
                }
                else
                {
                    packetMulti = packet as Packet_Multiple;
                }

                // Read before the loop and read again after InitiateSession, because
                // OnSessionRequest may whitelist the sender. Later messages in the same packet are
                // then accepted.
                bool continueParsing = IsUserWhitelisted(remoteID);

                foreach (var message in packetMulti.messages)
                {
                    switch (message.Type)
                    {
                        case Messages.InitiateSession:
                            Message_InitiateConnection msg = message as Message_InitiateConnection;
                            OnSessionRequest(remoteID, msg.appBuildID, msg.password);
                            continueParsing = IsUserWhitelisted(remoteID);
                            break;

                        // Reply to the host's OnP2PSessionRequest prompt: send InitiateSession
                        // again with the build ID and the stored password.
                        case Messages.RequestNewInitiate:
                            SendP2P(remoteID, new Message_InitiateConnection(Messages.InitiateSession, Settings.AppBuildID, GameManager.Password), EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Session);
                            break;

                        case Messages.InitiateResult:
                            var msgResult = message as Message_InitiateConnectionResult;

                            // A result arriving after the connection is up ends this call. Any
                            // remaining messages and packets wait for the next frame.
                            if (IsConnectedToHost)
                            {
                                return;
                            }

                            Helper.LogBuild("Dravelin_Network: InitiateResult recieved = " + msgResult.result);

                            // Fires for every result received before connecting, even one from a
                            // user this client is not waiting on.
                            OnJoinResult?.Invoke(remoteID, msgResult.result);

                            if (awaitingConnectionResponseUser.IsValid() && awaitingConnectionResponseUser == remoteID)
                            {
                                if (!IsConnectedToHost && msgResult.result == InitiateResult.Success)
                                {
                                    Helper.LogBuild("Dravelin_Network: Connecting to host " + SteamFriends.GetFriendPersonaName(remoteID));
                                    connectedToHost = true;
                                    hostID = remoteID;

                                    // Copies the host's password marker into this client's own
                                    // connect string, so friends joining through this client get
                                    // the password prompt.
                                    if (!SteamFriends.GetFriendRichPresence(hostID, "connect").Contains("PW"))
                                    {
                                        SteamFriends.SetRichPresence("connect", CONNECT + HostID.ToString());
                                    }
                                    else
                                    {
                                        SteamFriends.SetRichPresence("connect", CONNECT + HostID.ToString() + ":PW");
                                    }

                                    SteamFriends.SetRichPresence("status", STATUS_RemoteClient);

                                    SteamNetworking.AcceptP2PSessionWithUser(remoteID);

                                    GameModeValueManager.SelectCurrentGameMode(msgResult.gameMode);
                                    LoadScene(GameSceneName);

                                    // The host must be whitelisted here, or its game-channel world
                                    // packets would be dropped after the scene loads.
                                    whitelistedUsers.AddUniqueOnly(remoteID);
                                }
                                else if (msgResult.result != InitiateResult.Fail_AlreadyConnecting && msgResult.result != InitiateResult.Fail_AlreadyOnServer && msgResult.result != InitiateResult.Success)
                                {
                                    SteamNetworking.CloseP2PSessionWithUser(remoteID);
                                }

                                awaitingConnectionResponseUser.Clear();
                            }
                            else
                            {
                                // Results from anyone this client did not ask are answered by
                                // closing the session.
                                SteamNetworking.CloseP2PSessionWithUser(remoteID);
                            }

                            break;
                    }

                    // A sender that is not whitelisted stops the whole read, leaving the rest of
                    // the channel for the next Update.
                    if (!continueParsing) return;

                    switch (message.Type)
                    {
                        case Messages.InitiateResult:
                        case Messages.RequestNewInitiate:
                        case Messages.Ping:
                        case Messages.Pong:
                            break;

                        // Only the host answers. The world list is sent on the game channel, where
                        // the whitelist check lets it through.
                        case Messages.RequestWorld:
                            if (IsHost)
                            {
                                List<Message> worldPackages = GetWorld();
                                SendP2P(remoteID, worldPackages, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
                            }
                            break;

                        // RequestWorldAsClient puts PlayerJoined before RequestWorld, so the host
                        // adds the player before it builds the world list. This is ignored unless
                        // the host is in the game scene.
                        case Messages.PlayerJoined:
                            var msgPJ = message as Message_PlayerJoined;
                            if (IsHost)
                            {
                                if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == GameSceneName)
                                {
                                    OnIncommingConnection(remoteID, msgPJ.characterSettings);
                                }
                            }
                            break;

                        case Messages.Disconnect_Notify:
                            var msgDC = message as Message_DisconnectNotify;

                            // The host relays a client's disconnect to every other peer before
                            // handling it itself.
                            if (IsHost)
                            {
                                RPC(msgDC, Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Session);
                            }

                            OnDisconnect(msgDC.GetCSteamID(), msgDC.disconnectReason, msgDC.saveGame);
                            break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reads every waiting game-channel packet from whitelisted senders. Fragments are gathered
    /// until the full packet is rebuilt. A few message types are handled here, such as ping, world
    /// info, save, raft state and registering scene managers under host indices. The full message
    /// list is then passed to NetworkUpdateManager.Deserialize.
    /// </summary>
    private void ReadP2P_Channel_Game()
    {
        uint size;
        byte[] data;
        uint messageSize;
        CSteamID remoteID;

        while (SteamNetworking.IsP2PPacketAvailable(out size, (int)NetworkChannel.Channel_Game))
        {
            data = new byte[size];

            if (SteamNetworking.ReadP2PPacket(data, size, out messageSize, out remoteID, (int)NetworkChannel.Channel_Game))
            {
                // An unlisted sender ends this call, not just this packet. Packets behind it wait
                // for the next frame.
                if (!IsUserWhitelisted(remoteID))
                {
                    return;
                }

                var memoryStream = new MemoryStream(data);

                BinaryFormatter binaryFormatter = new BinaryFormatter();
                Packet packet = binaryFormatter.Deserialize(memoryStream) as Packet;

                //Logic to handle packages sent directly to this user
                Packet_Single packetSingle = null;
                Packet_Multiple packetMulti = null;

                if (packet.PacketType == PacketType.Single)
                {
                    packetSingle = packet as Packet_Single;

                    if (packetSingle.message.Type == Messages.FragmentedPacket)
                    {
                        // Returns null until the final fragment arrives. The loop then moves to
                        // the next packet without dispatching anything.
                        packetSingle = DeserializeFragmentedPacket(packetSingle.message as Message_FragmentedPacket, binaryFormatter);
                        if (packetSingle == null)
                        {
                            continue;
                        }
                    }

                    packetMulti = new Packet_Multiple(packetSingle.SendType);
                    packetMulti.messages = new Message[] { packetSingle.message };
                }
                else
                {
                    packetMulti = packet as Packet_Multiple;
                }

                bool worldReceivedMessage = false;

                var newList = packetMulti.messages.ToList();

                for (int i = 0; i < newList.Count; i++)
                {
                    var message = newList[i];

                    // Null entries can appear when GetWorld had no message for one of its fixed
                    // slots.
                    if (message == null)
                    {
                        continue;
                    }

                    switch (message.Type)
                    {
                        case Messages.Ping:
                            if (IsHost)
                            {
                                // Flipping Type and echoing the same object keeps the client's
                                // timeSent, so the client can compute the round trip.
                                Message_PingPong pingPing = message as Message_PingPong;
                                pingPing.Type = Messages.Pong;
                                SendP2P(remoteID, pingPing, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
                            }
                            break;

                        case Messages.Pong:
                            Message_PingPong ping = message as Message_PingPong;
                            this.ping = (Time.time - ping.timeSent);
                            break;

                        // Only noted here. The coroutine starts after Deserialize has handled the
                        // rest of this packet.
                        case Messages.WorldReceived:
                            worldReceivedMessage = true;

                            break;

                        case Messages.WorldGuid:
                            var msgWorldInfo = message as Message_WorlInfo;
                            SaveAndLoad.WorldGuid = new Guid(msgWorldInfo.worldGuid);
                            GameManager.FriendlyFire = msgWorldInfo.friendlyFire;
                            break;

                        case Messages.Save:
                            SaveAndLoad sal = ComponentManager<SaveAndLoad>.Value;
                            if (sal != null)
                            {
                                sal.SaveGame(false);

                                if (IsHost)
                                {
                                    // A client's save request is passed on to every other client
                                    // but its sender.
                                    RPCExclude(message, Target.Other, remoteID, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
                                }
                            }

                            break;

                        case Messages.Raft_Update:
                            ComponentManager<Raft>.Value.SetNetworkProperties(message as Message_Raft);
                            break;

                        case Messages.CreatePlayer:
                            if (!IsHost)
                            {
                                Message_Player_Create msgPlayerCreate = message as Message_Player_Create;
                                AddPlayer(msgPlayerCreate);
                            }
                            break;

                        // The Create* cases below assign the host's ObjectIndex and BehaviourIndex
                        // to the scene's existing manager and register it. This happens before
                        // NetworkUpdateManager.Deserialize sees the packet.
                        case Messages.CreateHostNetwork:
                            Message_NetworkBehaviour msgNBHostNetwork = message as Message_NetworkBehaviour;
                            Network_Host hostNetwork = FindObjectOfType<Network_Host>();
                            hostNetwork.BehaviourIndex = msgNBHostNetwork.BehaviourIndex;
                            hostNetwork.ObjectIndex = msgNBHostNetwork.ObjectIndex;
                            NetworkUpdateManager.AddBehaviour(hostNetwork);
                            break;

                        case Messages.CreateNetworkIDManager:
                            Message_NetworkBehaviour msgNBIDM = message as Message_NetworkBehaviour;
                            NetworkIDManager nIDM = FindObjectOfType<NetworkIDManager>();
                            nIDM.BehaviourIndex = msgNBIDM.BehaviourIndex;
                            nIDM.ObjectIndex = msgNBIDM.ObjectIndex;
                            NetworkUpdateManager.AddBehaviour(nIDM);
                            break;

                        case Messages.ObjectSpawner_Create:
                            Message_NetworkBehaviour msgNBOS = message as Message_NetworkBehaviour;
                            ObjectSpawnerManager osm = FindObjectOfType<ObjectSpawnerManager>();
                            osm.BehaviourIndex = msgNBOS.BehaviourIndex;
                            osm.ObjectIndex = msgNBOS.ObjectIndex;
                            NetworkUpdateManager.AddBehaviour(osm);
                            break;

                        case Messages.CreateBedManager:
                            Message_NetworkBehaviour msgBed = message as Message_NetworkBehaviour;
                            BedManager bedManager = FindObjectOfType<BedManager>();
                            bedManager.BehaviourIndex = msgBed.BehaviourIndex;
                            bedManager.ObjectIndex = msgBed.ObjectIndex;
                            NetworkUpdateManager.AddBehaviour(bedManager);
                            break;

                        case Messages.CreateNetworkPickupManager:
                            Message_PickupManager_Create msgPickupManager = message as Message_PickupManager_Create;
                            PickupObjectManager pickupObjectManager = FindObjectOfType<PickupObjectManager>();
                            pickupObjectManager.BehaviourIndex = msgPickupManager.BehaviourIndex;
                            pickupObjectManager.ObjectIndex = msgPickupManager.ObjectIndex;
                            NetworkUpdateManager.AddBehaviour(pickupObjectManager);
                            break;

                        case Messages.Create_Chat_Manager:
                            Message_NetworkBehaviour msgNBCM = message as Message_NetworkBehaviour;
                            ChatManager chatManager = FindObjectOfType<ChatManager>();
                            chatManager.BehaviourIndex = msgNBCM.BehaviourIndex;
                            chatManager.ObjectIndex = msgNBCM.ObjectIndex;
                            NetworkUpdateManager.AddBehaviour(chatManager);
                            break;
                    }
                }

                packetMulti.messages = newList.ToArray();
                NetworkUpdateManager.Deserialize(packetMulti, remoteID);

                // Only a client starts the coroutine here. The host starts it in OnSceneLoaded.
                if (!IsHost)
                {
                    if (worldReceivedMessage && worldLoadedCoroutine == null)
                    {
                        worldLoadedCoroutine = StartCoroutine(WorldHasBeenLoaded());
                    }
                }
            }
        }
    }

    /// <summary>
    /// Checks if user ID is on list to be able to deserialize world data
    /// </summary>
    /// <param name="steamID"></param>
    /// <returns></returns>
    private bool IsUserWhitelisted(CSteamID steamID)
    {
        // The null check only guards the list reference. The list itself is created at
        // construction and is cleared, never replaced.
        if (whitelistedUsers == null)
        {
            return false;
        }

        return whitelistedUsers.Contains(steamID);
    }

    /// <summary>
    /// Handles packets that comes seperated into several fragmented packets because of their size, combines them into the original packet once the final fragment arrives.
    /// </summary>
    /// <param name="fragment"></param>
    /// <param name="binaryFormatter"></param>
    /// <returns></returns>
    private Packet_Single DeserializeFragmentedPacket(Message_FragmentedPacket fragment, BinaryFormatter binaryFormatter)
    {
        // Every fragment is stored first. When the final one arrives, all stored fragments with
        // the same packetID are joined in the order they were saved, removed from the list, and
        // deserialized as the original Packet_Single.
        savedFragmentedPackets.Add(fragment);

        if (fragment.finalFragmentPacket)
        {
            //reconstruct
            var orderedFragments = savedFragmentedPackets.Where(x => x.packetID == fragment.packetID).OrderBy(x => x.packetID).ToList();

            List<byte> data = new List<byte>();

            foreach (var f in orderedFragments)
            {
                data.AddRange(f.packetData);
                savedFragmentedPackets.Remove(f);
            }

            var memoryStream = new MemoryStream(data.ToArray());

            var p = binaryFormatter.Deserialize(memoryStream) as Packet;
            return p as Packet_Single;
        }

        return null;
    }

    #endregion READ_PACKAGES

    #region HOST / CONNECT

    /// <summary>
    /// Hosts a game for anyone to join, depending on <see cref="RequestJoinAuthSetting"/>
    /// </summary>
    /// <param name="password"></param>
    public void HostGame(RequestJoinAuthSetting joinAuthSetting, string password)
    {
        // Sets the join policy and password, then makes this peer its own host. It whitelists
        // itself so its own game-channel traffic is read. The password is kept only when it is
        // non-empty and joining is allowed at all. Loading the game scene leads to OnSceneLoaded
        // adding the host's player.
        if (settings == null)
        {
            settings = ComponentManager<Settings>.Value;
        }

        CurrentRequestJoinAuthSetting = joinAuthSetting;

        if (!string.IsNullOrEmpty(password) && joinAuthSetting != RequestJoinAuthSetting.ALLOW_NONE)
        {
            GameManager.Password = password;
        }
        else
        {
            GameManager.Password = string.Empty;
        }

        // The password and auth setting above are already assigned when this check returns early.
        if (IsConnectedToHost)
        {
            Helper.LogBuild("Can't host a game, you are already a host");
            return;
        }

        isHost = true;
        connectedToHost = true;
        hostID = LocalSteamID;

        gameManagerStartCalled = false;

        worldLoadedCoroutine = null;

        whitelistedUsers.AddUniqueOnly(LocalSteamID);

        if (SceneManager.GetActiveScene().name != GameSceneName)
        {
            LoadScene(GameSceneName);
        }
    }

    /// <summary>
    /// Tries to connect to another users game.
    /// </summary>
    /// <param name="hostID"></param>
    /// <param name="password"></param>
    public void TryToJoinGame(CSteamID hostID, string password)
    {
        // Records the host as both hostID and the awaited responder, then sends InitiateSession on
        // the session channel. The answer is handled under InitiateResult in
        // ReadP2P_Channel_Connecting, and the attempt can be cancelled with CancelTryingToConnect.
        if (IsConnectedToHost)
        {
            Helper.LogBuild("Can't join game, you are already connected to a host");
            return;
        }

        // Only one pending join request is allowed at a time.
        if (awaitingConnectionResponseUser.IsValid())
        {
            return;
        }

        this.hostID = hostID;
        awaitingConnectionResponseUser = hostID;

        isHost = false;

        gameManagerStartCalled = false;

        worldLoadedCoroutine = null;

        Helper.LogBuild("Sending request to join " + SteamFriends.GetFriendPersonaName(hostID) + "'s game");

        SendP2P(hostID, new Message_InitiateConnection(Messages.InitiateSession, Settings.AppBuildID, password), EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Session);
    }

    /// <summary>
    /// Saves or stores stats, tells peers about a self-disconnect, broadcasts LeaveGame (which
    /// resets the static state), then after 0.1 seconds closes sessions, clears players and loads
    /// the target scene. Nothing happens unless connected.
    /// </summary>
    public void LeaveGame(DisconnectReason reason, SceneName sceneName, bool saveGame)
    {
        if (!IsConnectedToHost)
        {
            return;
        }

        if (saveGame)
        {
            ComponentManager<SaveAndLoad>.Value.SaveGame(false);
        }
        else
        {
            SteamUserStats.StoreStats();
        }

        if (reason == DisconnectReason.SelfDisconnected)
        {
            // A client always sends saveGame true to the host. The host forwards its own saveGame
            // flag to every client.
            if (!IsHost)
            {
                Message_DisconnectNotify msgDC = new Message_DisconnectNotify(Messages.Disconnect_Notify, LocalSteamID, reason, true);
                SendP2P(HostID, msgDC, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Session);
            }
            else
            {
                Message_DisconnectNotify msgDC = new Message_DisconnectNotify(Messages.Disconnect_Notify, LocalSteamID, reason, saveGame);
                RPC(msgDC, Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Session);
            }
        }

        GameManager.IsLeavingGame = true;
        Helper.BroadCastToScene(SceneEvent.LeaveGame);
        StartCoroutine(Disconnect(reason, sceneName, 0.1f));
    }

    public void CancelTryingToConnect()
    {
        // Closes the session with HostID, which TryToJoinGame set to the awaited host, then clears
        // both IDs.
        if (awaitingConnectionResponseUser.IsValid())
        {
            SteamNetworking.CloseP2PSessionWithUser(HostID);
            awaitingConnectionResponseUser.Clear();
            hostID.Clear();
        }
    }

    public CSteamID GetIDFromPlayer(Network_Player player)
    {
        // Linear search by reference. CSteamID(0) is the not-found result.
        foreach (var kvp in remoteUsers)
        {
            if (kvp.Value == player)
            {
                return kvp.Key;
            }
        }

        return new CSteamID(0);
    }

    /// <summary>
    /// Returns the first player whose name contains the text, using the case-sensitive
    /// string.Contains, in dictionary order. For example, "Ann" also matches "Joanna".
    /// </summary>
    public Network_Player GetPlayerFromName(string name)
    {
        foreach (var networkPlayer in remoteUsers.Values)
        {
            if (networkPlayer.characterSettings.Name.Contains(name))
            {
                return networkPlayer;
            }
        }

        return null;
    }

    /// <summary>
    /// Null both for an invalid ID and for one not in remoteUsers.
    /// </summary>
    public Network_Player GetPlayerFromID(CSteamID id)
    {
        if (id.IsValid())
        {
            if (remoteUsers.ContainsKey(id))
            {
                return remoteUsers[id];
            }
            else
            {
                return null;
            }
        }

        return null;
    }

    public Network_Player GetRandomPlayer()
    {
        if (remoteUsers == null || remoteUsers.Count == 0)
        {
            return null;
        }

        // Random.Range with int bounds excludes the maximum, so the index is always in range.
        int index = UnityEngine.Random.Range(0, remoteUsers.Count);
        return remoteUsers.ElementAt(index).Value;
    }

    public Network_Player GetLocalPlayer()
    {
        // With no players this returns null even if a player was cached earlier.
        if (remoteUsers == null || remoteUsers.Count == 0)
        {
            return null;
        }

        // Caches the first entry with IsLocalPlayer. Later calls skip the search while that object
        // is not destroyed.
        if (localPlayer != null)
        {
            return localPlayer;
        }

        foreach (var remoteUser in remoteUsers)
        {
            if (remoteUser.Value.IsLocalPlayer)
            {
                localPlayer = remoteUser.Value;
                return localPlayer;
            }
        }

        return null;
    }

    #endregion HOST / CONNECT

    #region SERVER LOGIC

    /// <summary>
    /// Checks run in order: hosting, build ID, password, game scene loaded, join policy, already
    /// present, already connecting. The first failure is returned. ALLOW_NONE rejects even a
    /// correct password, and under ALLOW_FRIENDS a non-friend gets Fail_NotFriendWithHost.
    /// Duplicate requests pass every other rule before they get Fail_AlreadyOnServer or
    /// Fail_AlreadyConnecting.
    /// </summary>
    private InitiateResult CanUserJoinMe(CSteamID remoteID, int appBuildID, string password)
    {
        if (!IsHost)
        {
            return InitiateResult.Fail_NotHost;
        }

        if (appBuildID != Settings.AppBuildID)
        {
            return InitiateResult.Fail_MissmatchAppBuildID;
        }

        if (GameManager.HasPassword && password != GameManager.Password)
        {
            return InitiateResult.Fail_WrongPassword;
        }

        // Returned as Fail_TimeOut while the host's game scene is still loading.
        if (!LoadSceneManager.IsGameSceneLoaded)
        {
            return InitiateResult.Fail_TimeOut;
        }

        switch (CurrentRequestJoinAuthSetting)
        {
            case RequestJoinAuthSetting.ALLOW_NONE:
                return InitiateResult.Fail_AllowNoFriends;

            case RequestJoinAuthSetting.ALLOW_FRIENDS:
                if (SteamFriends.GetFriendRelationship(remoteID) == EFriendRelationship.k_EFriendRelationshipFriend)
                {
                    if (GameManager.HasPassword && password != GameManager.Password)
                    {
                        return InitiateResult.Fail_WrongPassword;
                    }
                }
                else
                {
                    return InitiateResult.Fail_NotFriendWithHost;
                }

                break;

            case RequestJoinAuthSetting.ALLOW_ALL:
                if (GameManager.HasPassword && password != GameManager.Password)
                {
                    return InitiateResult.Fail_WrongPassword;
                }
                break;
        }

        if (remoteUsers.ContainsKey(remoteID))
        {
            return InitiateResult.Fail_AlreadyOnServer;
        }

        if (connectingUsers.Contains(remoteID))
        {
            return InitiateResult.Fail_AlreadyConnecting;
        }

        return InitiateResult.Success;
    }

    #endregion SERVER LOGIC

    #region GAMEPLAY LOGIC

    /// <summary>
    /// Tracks menu versus game scene and refreshes bedRespawnPoint, which AddPlayer spawns at. In
    /// the game scene, the host adds its own player and starts WorldHasBeenLoaded, while a client
    /// starts asking for the world.
    /// </summary>
    private void OnSceneLoaded(Scene scene, LoadSceneMode sceneMode)
    {
        if (settings == null)
        {
            settings = ComponentManager<Settings>.Value;
        }

        if (scene.name == MenuSceneName)
        {
            InMenuScene = true;
            Helper.SetCursorVisibleAndLockState(true, CursorLockMode.None);
        }
        else if (scene.name == GameSceneName)
        {
            bedRespawnPoint = GameObject.FindWithTag("RespawnPointBed");
            InMenuScene = false;
            if (IsHost)
            {
                Helper.LogBuild("Dravelin_Network: GameScene loaded as host... Initiating connection to self");
                OnIncommingConnection(LocalSteamID, settings.Current.character);

                worldLoadedCoroutine = StartCoroutine(WorldHasBeenLoaded());
            }
            else
            {
                StartCoroutine(RequestWorldAsClient());
            }
        }
    }

    /// <summary>
    /// Waits for all landmark scenes, then sends PlayerJoined and RequestWorld together in one
    /// reliable session-channel packet. The host handles them in that order.
    /// </summary>
    public IEnumerator RequestWorldAsClient()
    {
        while (!IsAllLandmarksLoaded)
        {
            yield return null;
        }

        // Cleared so that world-dependent code waits for this request's WorldReceived.
        WorldHasBeenRecieved = false;

        Packet_Multiple packet = new Packet_Multiple(EP2PSend.k_EP2PSendReliable);
        packet.messages = new Message[2];
        packet.messages[0] = new Message_PlayerJoined(Messages.PlayerJoined, settings.Current.character);
        packet.messages[1] = new Message(Messages.RequestWorld);
        SendP2P(hostID, packet, NetworkChannel.Channel_Session);

        Helper.LogBuild("Dravelin_Network: GameScene loaded as client... Requesting world");
    }

    /// <summary>
    /// Waits for the game manager's Start and the landmark scenes, then broadcasts JoinGame, fires
    /// OnWorldReceived, marks the world received and fires OnWorldReceivedLate 0.25 seconds later.
    /// A host that allows joining publishes its connect string last, so friends see it only once
    /// the world is ready.
    /// </summary>
    public IEnumerator WorldHasBeenLoaded()
    {
        Helper.LogBuild("World has been loaded");

        while (!gameManagerStartCalled)
        {
            yield return null;
        }

        Helper.LogBuild("Waiting for landmark scenes to load");

        while (!IsAllLandmarksLoaded)
        {
            yield return null;
        }

        Helper.LogBuild("Landmark scenes has been loaded");

        Helper.LogBuild("Calling SceneEvent.JoinGame");
        GameManager.IsLeavingGame = false;
        Helper.BroadCastToScene(SceneEvent.JoinGame);

        Helper.LogBuild("Calling OnWorldReceivedEvent");
        OnWorldReceived?.Invoke();

        WorldHasBeenRecieved = true;

        Helper.LogBuild("Waiting 0.25 seconds to call OnWorldReceivedLateEvent");

        yield return new WaitForSeconds(0.25f);

        Helper.LogBuild("Calling OnWorldReceivedLateEvent");
        OnWorldReceivedLate?.Invoke();

        if (isHost && CurrentRequestJoinAuthSetting != RequestJoinAuthSetting.ALLOW_NONE)
        {
            if (GameManager.HasPassword)
            {
                SteamFriends.SetRichPresence("status", STATUS_Hosting_Password);
                SteamFriends.SetRichPresence("connect", CONNECT + LocalSteamID.ToString() + ":PW");
            }
            else
            {
                SteamFriends.SetRichPresence("status", STATUS_Hosting);
                SteamFriends.SetRichPresence("connect", CONNECT + LocalSteamID.ToString());
            }
        }
    }

    /// <summary>
    /// Returns all packets which are needed to initialize the world
    /// </summary>
    /// <returns></returns>
    private List<Message> GetWorld()
    {
        // Collects every networked behaviour's creation messages and reorders them into a fixed
        // sequence. World info comes first, then players, block creators and their end message,
        // then object spawner, cooking stand, plant, storage, player network manager, chat, AI
        // behaviours, landmarks and ID manager. All remaining messages follow, and WorldReceived
        // comes last.
        List<Message> messages = new List<Message>();
        List<Message> playerMsg = new List<Message>();
        List<Message> aiMessages = new List<Message>();
        Message objectSpawnerMsg = null;

        //Blockcreator
        Message blockCreatorEndMsg = null;
        List<Message> blockCreatorMessages = new List<Message>();

        //Cookingstand
        Message cookingstandMsg = null;

        //Plant manager
        Message plantManager = null;

        //Storage manager
        Message storageManager = null;

        //PlayerNetworkManager
        Message playerNetworkManager = null;

        //ChatManager
        Message chatManager = null;

        //NetworkIDManager
        Message networkIDManager = null;

        //WorldManager
        Message worldManager = null;

        foreach (var kvp in NetworkUpdateManager.NetworkedBehaviours)
        {
            MonoBehaviour_Network mb = kvp.Value;
            // Clean runs both before Serialize_Create and after the stack has been read.
            mb.Clean();
            mb.Serialize_Create();

            if (mb.MessagesStack.Count != 0)
            {
                for (int i = 0; i < mb.MessagesStack.Count; i++)
                {
                    var msg = mb.MessagesStack[i];

                    if (msg.Type == Messages.CreatePlayer)
                    {
                        // Each Insert(0) reverses the player order relative to the order found in
                        // NetworkedBehaviours.
                        playerMsg.Insert(0, msg);
                        continue;
                    }
                    else if (msg.Type == Messages.ObjectSpawner_Create)
                    {
                        // The single-slot types keep only the last message found. A slot no
                        // behaviour filled stays null and is still inserted below.
                        objectSpawnerMsg = msg;
                        continue;
                    }
                    else if (msg.Type == Messages.BlockCreator_CreateEndMessage)
                    {
                        blockCreatorEndMsg = msg;
                        continue;
                    }
                    else if (msg.Type == Messages.BlockCreator_Create)
                    {
                        blockCreatorMessages.Add(msg);
                        continue;
                    }
                    else if (msg.Type == Messages.CookingStandManager_Create)
                    {
                        cookingstandMsg = msg;
                        continue;
                    }
                    else if (msg.Type == Messages.PlantManagerCreate)
                    {
                        plantManager = msg;
                        continue;
                    }
                    else if (msg.Type == Messages.StorageManager_Create)
                    {
                        storageManager = msg;
                        continue;
                    }
                    else if (msg.Type == Messages.PlayerNetworkManager_Create)
                    {
                        playerNetworkManager = msg;
                        continue;
                    }
                    else if (msg.Type == Messages.Create_Chat_Manager)
                    {
                        chatManager = msg;
                        continue;
                    }
                    else if (msg.Type == Messages.CreateNetworkIDManager)
                    {
                        networkIDManager = msg;
                        continue;
                    }
                    else if (msg.Type == Messages.CreateAINetworkBehaviour)
                    {
                        aiMessages.Add(msg);
                        continue;
                    }
                    else if (msg.Type == Messages.WorldManager_CreateLandmarks)
                    {
                        worldManager = msg;
                        continue;
                    }
                    else
                    {
                        messages.Add(msg);
                    }
                }

                mb.Clean();
            }
        }

        // Insert(0) puts each item in front, so these lines build the final order backwards. The
        // last inserted comes first.
        messages.Insert(0, networkIDManager);
        messages.Insert(0, worldManager);

        messages.InsertRange(0, aiMessages);

        messages.Insert(0, chatManager);
        messages.Insert(0, playerNetworkManager);
        messages.Insert(0, storageManager);
        messages.Insert(0, plantManager);
        messages.Insert(0, cookingstandMsg);
        messages.Insert(0, objectSpawnerMsg);
        messages.Insert(0, blockCreatorEndMsg);

        messages.InsertRange(0, blockCreatorMessages);
        messages.InsertRange(0, playerMsg);

        messages.Insert(0, new Message_WorlInfo(Messages.WorldGuid, SaveAndLoad.WorldGuid));

        messages.Add(new Message(Messages.WorldReceived));

        return messages;
    }

    /// <summary>
    /// With a LoadSceneManager, only the game and menu scene names load, and both branches make the
    /// same call. Any other name does nothing. Without a LoadSceneManager, Unity loads the scene
    /// directly and replaces the current one.
    /// </summary>
    private void LoadScene(string sceneName)
    {
        if (loadSceneManager != null)
        {
            if (sceneName.Equals(GameSceneName))
            {
                loadSceneManager.LoadScene(sceneName, false);
            }
            else if (sceneName.Equals(MenuSceneName))
            {
                loadSceneManager.LoadScene(sceneName, false);
            }
        }
        else
        {
            SceneManager.LoadScene(sceneName, LoadSceneMode.Single);
        }
    }

    /// <summary>
    /// Handles connect arguments one at a time. The display options come from all arguments joined
    /// without separators, stripped of spaces, lowercased and split on '-'. For example, "-width"
    /// and "1920" become "-width1920", which splits into "" and "width1920". That second part
    /// matches the width key.
    /// </summary>
    private void HandleCommandArgs()
    {
        string[] args = System.Environment.GetCommandLineArgs();
        string connect = string.Empty;

        if (args != null)
        {
            foreach (string arg in args)
            {
                connect += arg;

                if (arg.Contains(CONNECT))
                {
                    HandleConnectArgument(arg);
                }
            }

            var newStr = connect.Replace(" ", "").ToLower();

            string[] arguments = newStr.Split('-');

            foreach (var argument in arguments)
            {
                if (!string.IsNullOrEmpty(argument))
                {
                    if (argument.StartsWith("width", StringComparison.OrdinalIgnoreCase))
                    {
                        GraphicsSettingsBox.OverrideScreenWidth = GetValueFromKey(argument, "width");

                    }
                    else if (argument.StartsWith("height", StringComparison.OrdinalIgnoreCase))
                    {
                        GraphicsSettingsBox.OverrideScreenHeight = GetValueFromKey(argument, "height");

                    }
                    else if (argument.StartsWith("fullscreen", StringComparison.OrdinalIgnoreCase))
                    {
                        GraphicsSettingsBox.OverrideFullScreen = GetValueFromKey(argument, "fullscreen");
                    }
                }
            }
        }
    }

    /// <summary>
    /// Parses CONNECT, host ID and an optional "PW". "Con:123:PW" splits into "Con", "123" and
    /// "PW". With "PW", a password box is opened and remembers the host ID; without it, the join is
    /// sent at once and the connecting box starts its timeout. UInt64.Parse throws if the ID part
    /// is not a number.
    /// </summary>
    private void HandleConnectArgument(string argument)
    {
        if (!IsConnectedToHost)
        {
            string[] parts = argument.Split(':');
            if (parts.Length >= 2)
            {
                CSteamID hostID = new CSteamID(System.UInt64.Parse(parts[1]));

                if (hostID.IsValid())
                {
                    var menu = FindObjectOfType<StartMenuScreen>();
                    {
                        if (parts.Length >= 3 && parts[2] == "PW")
                        {
                            if (menu != null && menu.joinGameBox != null)
                            {
                                menu.joinGameBox.joinPasswordBox.Open();
                                menu.joinGameBox.joinPasswordBox.openedViaFriendJoinArgument = hostID;
                            }
                        }
                        else
                        {
                            TryToJoinGame(hostID, string.Empty);

                            if (menu != null && menu.joinGameBox != null)
                            {
                                menu.joinGameBox.connectingBox.gameObject.SetActive(true);
                                menu.joinGameBox.connectingBox.StartConnectTimeoutTimer();
                            }
                        }
                    }
                }
            }
        }
    }

    #endregion GAMEPLAY LOGIC

    #region CALLBACK HANDLERS

    private void SetupCallbacks()
    {
        // OnP2PSessionRequest answers a new peer with RequestNewInitiate, which prompts it to
        // resend InitiateSession with its build ID and password.
        OnP2PSessionRequestCallback = Callback<P2PSessionRequest_t>.Create(OnP2PSessionRequest);
        OnP2PSessionConnectFailCallback = Callback<P2PSessionConnectFail_t>.Create(OnP2PSessionConnectFail);
        OnFriendPresenceUpdateCallback = Callback<FriendRichPresenceUpdate_t>.Create(OnFriendPresenceUpdate);
        OnGameRichPresenceJoinRequestCallback = Callback<GameRichPresenceJoinRequested_t>.Create(OnGameRichPresenceJoinRequest);
        OnUserStatsRecievedCallback = Callback<UserStatsReceived_t>.Create(UserStatsRecieved);
    }

    //CALLBACKS
    private void OnP2PSessionRequest(P2PSessionRequest_t callback)
    {
        //Send request back to the user that requested the connection with the appBuildID
        SendP2P(callback.m_steamIDRemote, new Message(Messages.RequestNewInitiate), EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Session);
    }

    /// <summary>
    /// Host side of the handshake. On Success, the sender is whitelisted and held in
    /// connectingUsers for 20 seconds. The result and the current game mode are always sent back.
    /// IDs accepted by Cheat.IsUserDev have friend, policy and password failures turned into
    /// Success. A negative build ID is ignored without a reply.
    /// </summary>
    private void OnSessionRequest(CSteamID remoteID, int appBuildID, string password)
    {
        if (appBuildID < 0)
        {
            return;
        }

        if (IsHost)
        {
            InitiateResult initiateResult = CanUserJoinMe(remoteID, appBuildID, password);

            if (Cheat.IsUserDev(remoteID))
            {
                if (initiateResult == InitiateResult.Fail_AllowNoFriends || initiateResult == InitiateResult.Fail_NotFriendWithHost || initiateResult == InitiateResult.Fail_WrongPassword)
                {
                    initiateResult = InitiateResult.Success;
                }
            }

            if (initiateResult == InitiateResult.Success)
            {
                connectingUsers.Add(remoteID);
                StartCoroutine(RemoveConnectingUser(remoteID, 20f));

                whitelistedUsers.AddUniqueOnly(remoteID);
            }

            SendP2P(remoteID, new Message_InitiateConnectionResult(Messages.InitiateResult, initiateResult, GameManager.GameMode), EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Session);
        }
    }

    /// <summary>
    /// Host only. The host's own ID is added straight away. A client leaves connectingUsers, must
    /// already be whitelisted, and is added only if Steam accepts its session.
    /// </summary>
    private void OnIncommingConnection(CSteamID remoteID, RGD_Settings_Character characterSettings)
    {
        if (IsHost)
        {
            if (remoteID == HostID)
            {
                Helper.LogBuild("Dravelin_Network: OnIncommingConnection = Adding host (yourself) " + SteamFriends.GetPersonaName());

                AddPlayer(remoteID, characterSettings);
            }
            else
            {
                if (connectingUsers.Contains(remoteID))
                {
                    connectingUsers.Remove(remoteID);
                }

                if (!IsUserWhitelisted(remoteID))
                {
                    return;
                }

                if (SteamNetworking.AcceptP2PSessionWithUser(remoteID))
                {
                    Helper.LogBuild("Dravelin_Network: OnIncommingConnection = Adding client " + SteamFriends.GetFriendPersonaName(remoteID));

                    AddPlayer(remoteID, characterSettings);
                }
            }
        }
    }

    /// <summary>
    /// Host path. Spawns the player at the bed respawn point, registers it and initializes it. The
    /// host then announces it to every other peer with CreatePlayer. bedRespawnPoint must have been
    /// found, which OnSceneLoaded does in the game scene.
    /// </summary>
    private void AddPlayer(CSteamID steamID, RGD_Settings_Character characterSettings)
    {
        if (remoteUsers.ContainsKey(steamID))
        {
            Helper.LogBuild("Dravelin_Network: AddPlayer(CSteamID, RGD_Settings_Character) = Could not add " + SteamFriends.GetFriendPersonaName(steamID) + "(" + steamID.m_SteamID + ") already exists in dictionary");
            return;
        }

        Helper.LogBuild("Dravelin_Network: AddPlayer(CSteamID, RGD_Settings_Character) = Adding " + SteamFriends.GetFriendPersonaName(steamID) + "(" + steamID.m_SteamID + ") to your game");

        Network_Player player = Instantiate(playerPrefab, bedRespawnPoint.transform.position, Quaternion.identity);
        remoteUsers.Add(steamID, player);

        player.OnPlayerCreated(this, steamID, characterSettings);

        if (IsHost)
        {
            RPCExclude(new Message_Player_Create(Messages.CreatePlayer, player), Target.Other, steamID, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
        }

        if (OnPlayerInitialized != null)
        {
            OnPlayerInitialized(player);
        }

        // The count includes the local player, so any second player unlocks the achievement.
        if (remoteUsers.Count > 1)
        {
            AchievementHandler.UnlockAchievement(AchievementType.ach_playwithfriend);
        }
    }

    /// <summary>
    /// Client path for CreatePlayer. Builds the player from the host's message, copying its
    /// animation values and the host's object and behaviour indices. A dead player is killed 1
    /// second later, and an open notebook is shown again.
    /// </summary>
    private void AddPlayer(Message_Player_Create msg)
    {
        if (remoteUsers.ContainsKey(msg.SteamID))
        {
            Helper.LogBuild("Dravelin_Network: AddPlayer(Message_Player_Create) = Could not add " + SteamFriends.GetFriendPersonaName(msg.SteamID) + "(" + msg.SteamID.m_SteamID + ") already exists in dictionary");
            return;
        }

        Helper.LogBuild("Dravelin_Network: AddPlayer(Message_Player_Create) = Adding " + SteamFriends.GetFriendPersonaName(msg.SteamID) + "(" + msg.SteamID.m_SteamID + ") to your game");

        Network_Player player = Instantiate(playerPrefab, bedRespawnPoint.transform.position, Quaternion.identity);
        remoteUsers.Add(msg.SteamID, player);

        player.OnPlayerCreated(this, msg.SteamID, msg.characterSettings);
        player.HandleInitialAnimationValues(msg);
        player.SetIndexRemotePlayer(msg.ObjectIndex, msg.BehaviourIndex);

        if (OnPlayerInitialized != null)
        {
            OnPlayerInitialized(player);
        }

        if (msg.dead)
        {
            StartCoroutine(KillLater(1f, player));
        }

        if (remoteUsers.Count > 1)
        {
            AchievementHandler.UnlockAchievement(AchievementType.ach_playwithfriend);
        }

        if (msg.noteBookOpen && player.NoteBookUI != null)
        {
            player.NoteBookUI.isDisplayed = msg.noteBookOpen;
            player.NoteBookUI.SetBookActive(true, true);
        }
    }

    private IEnumerator KillLater(float timeDelay, Network_Player player)
    {
        yield return new WaitForSeconds(timeDelay);

        player.PlayerScript.Kill(true);
    }

    /// <summary>
    /// Only the host acts, and only on timeouts. It tells the other clients the peer timed out,
    /// then removes the peer as a normal disconnect without saving.
    /// </summary>
    private void OnP2PSessionConnectFail(P2PSessionConnectFail_t callback)
    {
        var reason = (EP2PSessionError)callback.m_eP2PSessionError;

        Helper.LogBuild("P2PSessionFail Error | " + reason);

        if (!IsHost)
        {
            return;
        }

        if (reason == EP2PSessionError.k_EP2PSessionErrorTimeout)
        {
            if (IsHost)
            {
                Message_DisconnectNotify msgDC = new Message_DisconnectNotify(Messages.Disconnect_Notify, callback.m_steamIDRemote, DisconnectReason.Timeout, false);
                RPC(msgDC, Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Session);
            }

            OnDisconnect(callback.m_steamIDRemote, DisconnectReason.Timeout, false);
        }
    }

    private void OnFriendPresenceUpdate(FriendRichPresenceUpdate_t callback)
    {
        if (OnFriendPresenceEvent != null)
        {
            OnFriendPresenceEvent.Invoke(callback.m_steamIDFriend);
        }
    }

    private void OnGameRichPresenceJoinRequest(GameRichPresenceJoinRequested_t callback)
    {
        // Join request from the Steam overlay. It uses the same connect-string parsing as the
        // command line.
        if (callback.m_rgchConnect.Contains(CONNECT))
        {
            HandleConnectArgument(callback.m_rgchConnect);
        }
    }

    private void UserStatsRecieved(UserStatsReceived_t callback)
    {
        AchievementHandler.UserStatsRecieved = (callback.m_eResult == EResult.k_EResultOK);
        AchievementHandler.Initialize();
    }

    /// <summary>
    /// Fires OnDisconnectEvent, then branches. Losing the host makes a client leave to the lobby,
    /// except in the editor. Losing another player removes and destroys it and closes its session,
    /// and the host also saves.
    /// </summary>
    private void OnDisconnect(CSteamID remoteID, DisconnectReason disconnectReason, bool saveGame)
    {
        if (!remoteID.IsValid())
        {
            return;
        }

        if (OnDisconnectEvent != null)
        {
            OnDisconnectEvent?.Invoke(remoteID, disconnectReason);
        }

        if (remoteID == hostID)
        {
            if (!Application.isEditor && !IsHost)
            {
                LeaveGame(DisconnectReason.HostDisconnected, SceneName.Lobby, saveGame);
            }
        }
        else
        {
            if (remoteUsers.ContainsKey(remoteID))
            {
                RemovePlayer(remoteID);
                Helper.LogBuild(SteamFriends.GetFriendPersonaName(remoteID) + " has disconnected");

                if (IsHost)
                {
                    ComponentManager<SaveAndLoad>.Value.SaveGame(true);
                }

                SteamNetworking.CloseP2PSessionWithUser(remoteID);
            }
        }
    }

    /// <summary>
    /// The short delay lets the notify sent by LeaveGame go out before the sessions with every
    /// player are closed. SceneName.None leaves the current scene loaded, and Exit quits the
    /// application.
    /// </summary>
    private IEnumerator Disconnect(DisconnectReason reason, SceneName sceneName, float timeDelay)
    {
        yield return new WaitForSeconds(timeDelay);

        foreach (var kvp in remoteUsers)
        {
            SteamNetworking.CloseP2PSessionWithUser(kvp.Key);
        }

        remoteUsers.Clear();
        isHost = false;
        connectedToHost = false;
        hostID = new CSteamID(0);

        if (sceneName == SceneName.Exit)
        {
            Application.Quit();
        }
        else if (sceneName != SceneName.None)
        {
            string s = (sceneName == SceneName.Lobby) ? MenuSceneName : GameSceneName;
            LoadScene(s);
        }
    }

    private void RemovePlayer(CSteamID id)
    {
        if (remoteUsers.ContainsKey(id))
        {
            Helper.LogBuild(SteamFriends.GetFriendPersonaName(id) + " has disconnected");
            Destroy(remoteUsers[id].gameObject);
            remoteUsers.Remove(id);
        }
    }

    /// <summary>
    /// Expiry for a connectingUsers entry. If PlayerJoined never arrives, the ID can ask again
    /// after 20 seconds without getting Fail_AlreadyConnecting.
    /// </summary>
    private IEnumerator RemoveConnectingUser(CSteamID id, float timeDelay)
    {
        yield return new WaitForSeconds(timeDelay);

        if (connectingUsers.Contains(id))
        {
            connectingUsers.Remove(id);
        }
    }

    #endregion CALLBACK HANDLERS

    /// <summary>
    /// Anyone may send on the session channel, so its packets are only read as this game's own packet and message types
    /// </summary>
    private class SessionPacketBinder : System.Runtime.Serialization.SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            // Any type that does not resolve, or that comes from an assembly other than the one
            // holding Packet, throws SerializationException. BinaryFormatter.Deserialize then
            // fails for the whole packet.
            Type type = Type.GetType(typeName + ", " + assemblyName);
            if (type == null || type.Assembly != typeof(Packet).Assembly)
            {
                throw new System.Runtime.Serialization.SerializationException("Dravelin_Network: " + typeName + " is not read on the session channel");
            }
            return type;
        }
    }

    /// <summary>
    /// One fragment of a reliable packet that exceeds the size limit, fragments are combined to recreate the original packet.
    /// </summary>
    [System.Serializable]
    public class Message_FragmentedPacket : Message
    {
        /// <summary>
        /// GUID string shared by every fragment of one original packet. Reassembly groups fragments
        /// by this ID.
        /// </summary>
        public string packetID;
        /// <summary>
        /// Zero-based position assigned by SendP2PFragmented as it cuts the data.
        /// </summary>
        public int packetIndex;
        public bool finalFragmentPacket;

        public byte[] packetData;

        /// <summary>
        /// Length of the whole serialized original, copied into every fragment.
        /// </summary>
        public long orgPacketSize;

        public Message_FragmentedPacket(Messages type) : base(type)
        {
        }
    }
}
