using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using Steamworks;
using UnityEngine;

public class SaveAndLoad : MonoBehaviour
{
    public static string CurrentGameFileName = "QuickStart";
    public static Guid WorldGuid;

    public static event Action LoadComplete;

    private static uint objectIndexCounter;

    private RGD_Game loadedGame;
    private Dravelin_Network network;

    public static string WorldPath => Application.persistentDataPath + "/World/";

    public static string PlayerPath => Application.persistentDataPath + "/User/";

    public static bool IsGameLoading { get; private set; }

    private static string RemotePlayerFile => PlayerPath + "RemoteWorlds/" + WorldGuid + ".rgd";

    public static uint GetUniqueObjectIndex()
    {
        return ++objectIndexCounter;
    }

    #region MonoBehaviour

    private void Awake()
    {
        ComponentManager<SaveAndLoad>.Value = this;
        network = ComponentManager<Dravelin_Network>.Value;

        if (!Dravelin_Network.IsHost)
        {
            return;
        }

        loadedGame = GameManager.IsInNewGame ? null : Read<RGD_Game>(GetLatestWorldFile());
        IsGameLoading = loadedGame != null;

        if (loadedGame == null)
        {
            GameManager.IsInNewGame = true;
            GameManager.TimePlayed = 0f;
            WorldGuid = Guid.NewGuid();
            objectIndexCounter = 0;
            return;
        }

        WorldGuid = new Guid(loadedGame.worldGuid);
        objectIndexCounter = loadedGame.objectIndexCounter;
        GameManager.TimePlayed = loadedGame.timePlayed;
        GameManager.FriendlyFire = loadedGame.friendlyFire;
        GameModeValueManager.SelectCurrentGameMode(loadedGame.gameMode);
        // Before the scene's first Start, so the notes that show the radio tower's frequency show the saved one.
        loadedGame.recieverFrequencies?.RestoreFrequencies();
    }

    private void Start()
    {
        Dravelin_Network.OnWorldReceived += OnWorldReceived;
    }

    #endregion

    #region Save

    public void SaveGame(bool sendRemoteMessage)
    {
        Network_Player localPlayer = network.GetLocalPlayer();

        if (!Dravelin_Network.IsHost)
        {
            Write(RemotePlayerFile, new RGD_Player(localPlayer));
            return;
        }

        if (sendRemoteMessage)
        {
            network.RPC(new Message(Messages.Save), Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
        }

        Transform raft = ComponentManager<Raft>.Value.transform;
        List<RGD> behaviours = new List<RGD>();
        foreach (MonoBehaviour_ID id in FindObjectsOfType<MonoBehaviour_ID>())
        {
            behaviours.Add(id.Serialize_Save());
            behaviours.AddRange(id.Serialize_SaveMultiple() ?? new List<RGD>());
        }

        RGD_Game game = new RGD_Game
        {
            worldGuid = WorldGuid.ToString(),
            gameMode = GameManager.GameMode,
            friendlyFire = GameManager.FriendlyFire,
            timePlayed = GameManager.TimePlayed,
            objectIndexCounter = objectIndexCounter,
            shiftCount = ComponentManager<Network_Host>.Value.worldShiftManager.shiftCounter,
            behaviours = behaviours.Where(rgd => rgd != null).ToArray(),
            player = new RGD_Player(localPlayer),
            researchTable = new RGD_ResearchTableWorld(ComponentManager<Inventory_ResearchTable>.Value),
            noteBook = new RGD_NoteBook(ComponentManager<NoteBook>.Value),
            weather = ComponentManager<WeatherManager>.Value?.GetCurrentWeather()?.name,
            raftPosition = new SerializableVector3(raft.position),
            raftRotationY = raft.eulerAngles.y,
            recieverFrequencies = new RGD_RecieverFrequencies()
        };

        string versionFolder = WorldPath + CurrentGameFileName + "/" + DateTime.Now.ToString("yyyyMMdd-HHmmss-fff") + "/";
        Write(versionFolder + CurrentGameFileName + ".rgd", game);
        Helper.LogBuild("SaveAndLoad: saved " + game.behaviours.Length + " behaviours to " + versionFolder);
    }

    private static void Write(string path, object data)
    {
        using (FileStream stream = FileManager.CreateFile(path))
        {
            if (stream != null)
            {
                new BinaryFormatter().Serialize(stream, data);
            }
        }
    }

    #endregion

    #region Load

    private static string GetLatestWorldFile()
    {
        string worldFolder = WorldPath + CurrentGameFileName;
        if (!Directory.Exists(worldFolder))
        {
            return null;
        }
        string versionFolder = Directory.GetDirectories(worldFolder).OrderBy(folder => folder, StringComparer.Ordinal).LastOrDefault();
        return versionFolder == null ? null : Path.Combine(versionFolder, CurrentGameFileName + ".rgd");
    }

    private static T Read<T>(string path) where T : class
    {
        if (path == null || !File.Exists(path))
        {
            return null;
        }
        using (FileStream stream = FileManager.OpenFile(path, FileMode.Open))
        {
            return stream == null ? null : new BinaryFormatter().Deserialize(stream) as T;
        }
    }

    public void RestoreGame()
    {
        // The raft (its body, buoyancy and follow parent in the scene) goes back to its saved place before what lies around it or on it.
        if (loadedGame.raftPosition != null)
        {
            ComponentManager<Raft>.Value.transform.SetPositionAndRotation(loadedGame.raftPosition.Value, Quaternion.Euler(0f, loadedGame.raftRotationY, 0f));
        }
        foreach (RGD rgd in loadedGame.behaviours.OrderBy(rgd => rgd.SortingOrder))
        {
            RestoreRGD(rgd);
        }

        WorldShiftManager worldShiftManager = ComponentManager<Network_Host>.Value.worldShiftManager;
        worldShiftManager.shiftCounter = worldShiftManager.recievedShiftCount = loadedGame.shiftCount;

        loadedGame.researchTable?.RestoreResearchTableWorld(ComponentManager<Inventory_ResearchTable>.Value);

        if (loadedGame.player != null)
        {
            loadedGame.player.RestorePlayer(network.GetLocalPlayer());
        }
        loadedGame.noteBook?.RestoreNoteBook(ComponentManager<NoteBook>.Value);
        if (loadedGame.weather != null)
        {
            ComponentManager<WeatherManager>.Value.SetWeather(loadedGame.weather, true);
        }

        Helper.LogBuild("SaveAndLoad: restored " + loadedGame.behaviours.Length + " behaviours of " + CurrentGameFileName);
        loadedGame = null;
        IsGameLoading = false;
        LoadComplete?.Invoke();
    }

    private void RestoreRGD(RGD rgd)
    {
        if (rgd is RGD_Block rgdBlock)
        {
            BlockCreator.RestoreBlock(rgdBlock);
            return;
        }

        switch (rgd.Type)
        {
            case RGDType.AI_NetworkBehaviour:
                RGD_AI_NetworkBehaviour rgdAI = (RGD_AI_NetworkBehaviour)rgd;
                rgdAI.RestoreAINetworkBehaviour(ComponentManager<Network_Host_Entities>.Value.CreateAINetworkBehaviour(rgdAI.networkBehaviourType, rgdAI.position.Value, rgdAI.scaleSize, rgdAI.aiObjectIndex, rgdAI.aiEntityObjectIndex, null));
                break;

            case RGDType.NetworkBehaviour_ChatManager:
                ((RGD_NetworkBehaviour)rgd).RestoreBehaviour(ComponentManager<ChatManager>.Value);
                break;

            case RGDType.QuestProgressTracker:
                ((RGD_QuestProgressTracker)rgd).RestoreQuestProgress(ComponentManager<QuestProgressTracker>.Value);
                break;

            case RGDType.QuestItemManager:
                ((RGD_QuestItemManager)rgd).RestoreQuestItems(ComponentManager<QuestItemManager>.Value);
                break;

            case RGDType.Landmark:
                RGD_Landmark rgdLandmark = (RGD_Landmark)rgd;
                Landmark landmark = WorldManager.AllLandmarks.Find(l => l.uniqueLandmarkIndex == rgdLandmark.uniqueLandmarkIndex);
                if (landmark != null)
                {
                    rgdLandmark.RestoreLandmark(landmark, true);
                }
                break;

            case RGDType.TreasurePoint:
                ((RGD_TreasurePoint)rgd).CreateAndRestoreTreasurePoint(ComponentManager<TreasurePointManager>.Value);
                break;

            case RGDType.ID_TextWriterObject:
                RGD_TextWriterObject rgdText = (RGD_TextWriterObject)rgd;
                rgdText.RestoreTextWriterObject(NetworkIDManager.GetNetworkIDFromObjectIndex<TextWriterObject>(rgdText.connectedObjectIndex));
                break;
        }
    }

    private void OnWorldReceived()
    {
        if (!Dravelin_Network.IsHost)
        {
            Read<RGD_Player>(RemotePlayerFile)?.RestorePlayer(network.GetLocalPlayer());
        }
    }

    #endregion
}
