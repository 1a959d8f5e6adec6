using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Globalization;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>The persistent network object that both scenes hold (Unity keeps the first one across loads).</summary>
    public static Dravelin_Network CreateNetwork()
    {
        if (ComponentManager<Dravelin_Network>.Value != null)
        {
            return ComponentManager<Dravelin_Network>.Value;
        }
        GameObject go = new GameObject("Network");
        Dravelin_Network network = go.AddComponent<Dravelin_Network>();
        network.playerPrefab = PlayerPrefab();
        network.connectTimeoutTime = 10f;
        go.AddComponent<LoadSceneManager>();
        go.AddComponent<NetworkUpdateManager>();
        if (Environment.GetCommandLineArgs().Any(arg => arg.Contains(Dravelin_Network.CONNECT)))
        {
            go.AddComponent<Keyboard>();
        }
        return network;
    }

    /// <summary>The menu's box for joining a game, with the password box and the connecting box it opens.</summary>
    private static JoinGameBox JoinGameBoxPart(Transform canvas, Dravelin_Network network)
    {
        JoinGameBox join = Box<JoinGameBox>("JoinGameBox");
        JoinPasswordBox password = Box<JoinPasswordBox>("JoinPasswordBox");
        Add<Button>(password.transform, "Join").onClick.AddPersistentListener(password, nameof(JoinPasswordBox.Button_Join));
        password.Set("inputfield_Password", Add<InputField>(password.transform, "Password")).Set("joinGameBox", join);
        ConnectingBox connecting = Box<ConnectingBox>("ConnectingBox");
        connecting.button_ok = Button(connecting.transform, "Ok", connecting.gameObject, nameof(GameObject.SetActive), false).gameObject;
        Button cancel = Button(connecting.transform, "Cancel", network, nameof(Dravelin_Network.CancelTryingToConnect));
        cancel.onClick.AddPersistentListener(connecting.gameObject, nameof(GameObject.SetActive), false);
        connecting.button_cancel = cancel.gameObject;
        connecting.connectingText = UIText(connecting.transform, "Text");
        connecting.Set("joinGameBox", join);
        join.joinPasswordBox = password;
        join.connectingBox = connecting;
        Button button = Add<Button>(join.transform, "Join");
        button.onClick.AddPersistentListener(join, nameof(JoinGameBox.Button_Join));
        InputField hostID = Add<InputField>(join.transform, "HostID");
        hostID.onValueChanged.AddPersistentListener(join, nameof(JoinGameBox.Button_Refresh));
        return join.Set("inputfield_HostID", hostID)
            .Set("inputfield_Password", Add<InputField>(join.transform, "Password"))
            .Set("joinButton", button)
            .Set("text_hostName", UIText(join.transform, "HostName"));

        T Box<T>(string name) where T : Component
        {
            GameObject go = Child(canvas, name);
            go.SetActive(false);
            return go.AddComponent<T>();
        }
    }

    /// <summary>The keyboard and mouse of a process started with the connect argument: each line read from standard input is
    /// typed into the open join password box, whose Join button is then clicked, or in the game into the chat, opened and sent
    /// with Return; in the game a line "{E}" presses that key, "{E 1.5}" holds it for that game time, and "{Mouse X 12.5}" moves
    /// that mouse axis for a frame.</summary>
    private class Keyboard : MonoBehaviour
    {
        private static readonly ConcurrentQueue<string> lines = new ConcurrentQueue<string>();

        private bool typing;

        private void Awake()
        {
            new Thread(() =>
            {
                for (string line; (line = Console.ReadLine()) != null;)
                {
                    lines.Enqueue(line);
                }
            }) { IsBackground = true }.Start();
        }

        private void Update()
        {
            JoinPasswordBox box = FindObjectOfType<JoinPasswordBox>();
            ChatTextFieldController chat = ComponentManager<ChatTextFieldController>.Value;
            if (box != null && box.IsOpen && lines.TryDequeue(out string line))
            {
                box.GetComponentInChildren<InputField>().text = line;
                box.GetComponentInChildren<Button>().onClick.Invoke();
            }
            else if (chat != null && !typing && lines.TryDequeue(out line))
            {
                StartCoroutine(line.StartsWith("{") ? Move(line.Trim('{', '}').Split(' ')) : Chat(chat.GetComponentInChildren<InputField>(true), line));
            }
        }

        private IEnumerator Chat(InputField field, string line)
        {
            typing = true;
            yield return Press(KeyCode.Return);
            field.text = line;
            yield return Press(KeyCode.Return);
            typing = false;
        }

        private IEnumerator Move(string[] words)
        {
            typing = true;
            if (words.Length < 3)
            {
                yield return Press(Enum.Parse<KeyCode>(words[0]), words.Length == 1 ? 0f : float.Parse(words[1], CultureInfo.InvariantCulture));
            }
            else
            {
                // Moved once this frame's updates have run, so that exactly one update reads it.
                string axis = words[0] + " " + words[1];
                yield return null;
                Input.SetAxis(axis, float.Parse(words[2], CultureInfo.InvariantCulture));
                yield return null;
                Input.SetAxis(axis, 0f);
            }
            typing = false;
        }

        private static IEnumerator Press(KeyCode key, float seconds = 0f)
        {
            Input.SetKey(key, true);
            yield return null;
            yield return new WaitForSeconds(seconds);
            Input.SetKey(key, false);
            yield return null;
        }
    }
}
