using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class NetworkCoreTests
{
    private static Dravelin_Network Network => ComponentManager<Dravelin_Network>.Value;

    private static PauseMenu Menu => ComponentManager<PauseMenu>.Value;

    [Fact]
    public void MainSceneHostsASinglePlayerGameWithTheLocalPlayer()
    {
        Game.Load(Scenes.MainScene);

        Network_Player player = Network.GetLocalPlayer();
        Assert.True(Dravelin_Network.InSinglePlayerMode);
        Assert.True(Network.IsConnectedToHost);
        Assert.Equal(Network.LocalSteamID, Network.HostID);
        Assert.Same(player, Network.remoteUsers[Network.LocalSteamID]);
        Assert.True(player.IsLocalPlayer);
        Assert.Same(player, ComponentManager<Network_Player>.Value);
        Assert.Same(GameManager.Singleton.lockedPivot, player.transform.parent);
        Assert.NotNull(player.HandCamera);
        Assert.Same(player.currentModel.rightHandItemHolder, player.rightHandParent.parent);
        Assert.Same(player.currentModel.cameraHolder, player.CameraTransform.parent);
        Assert.NotEqual(0u, player.ObjectIndex);
        Assert.Same(player, NetworkUpdateManager.NetworkedBehaviours[player.BehaviourIndex]);
        Assert.Same(player.BlockCreator, NetworkUpdateManager.NetworkedBehaviours[player.BlockCreator.BehaviourIndex]);
        Assert.Equal(player.ObjectIndex, player.Stats.ObjectIndex);

        Game.Seconds(1f);
        Assert.True(Dravelin_Network.WorldHasBeenRecieved);
        Assert.True(player.PersonController.enabled);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void TheSavedWorldIsRestoredWhenTheGameIsLoaded()
    {
        Game.Load(Scenes.MainScene);
        string world = SaveAndLoad.CurrentGameFileName = "Saved world";
        Network_Player player = Network.GetLocalPlayer();
        Game.Seconds(1f);
        player.Inventory.AddItem("Plank", 7);
        Vector3 position = Vector3.zero;
        for (int save = 0; save < 2; save++)
        {
            if (save == 1)
            {
                Game.Press(KeyCode.Escape);
                Assert.Equal(1f, Time.timeScale);
            }
            player.transform.position += new Vector3(3f, 0f, -2f);
            OpenPauseMenu();
            Assert.Equal(0f, Time.timeScale);
            position = player.transform.position;
            Click("SaveButton");
            Assert.True(Menu.HasSaved);
        }
        Assert.NotEmpty(Directory.GetDirectories(SaveAndLoad.WorldPath + world));
        Menu.ExitToMainMenuButton();
        Menu.Button_YesExit();
        Game.Seconds(0.5f);
        Assert.Equal(Scenes.MainMenuScene, SceneManager.GetActiveScene().name);

        GameManager.IsInNewGame = false;
        SaveAndLoad.CurrentGameFileName = world;
        Network.HostGame(RequestJoinAuthSetting.ALLOW_NONE, string.Empty);
        Game.Frames(5);

        player = Network.GetLocalPlayer();
        Assert.Equal(Scenes.MainScene, SceneManager.GetActiveScene().name);
        Assert.False(SaveAndLoad.IsGameLoading);
        Assert.Equal(position, player.transform.position);
        Assert.Equal(7, player.Inventory.GetItemCount("Plank"));
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void LoadingAWorldWithoutSavesStartsANewOne()
    {
        Game.Load(Scenes.MainScene);
        System.Guid firstWorld = SaveAndLoad.WorldGuid;
        Network.LeaveGame(DisconnectReason.SelfDisconnected, SceneName.Lobby, false);
        Game.Seconds(0.5f);

        GameManager.IsInNewGame = false;
        SaveAndLoad.CurrentGameFileName = "Never saved";
        Network.HostGame(RequestJoinAuthSetting.ALLOW_NONE, string.Empty);
        Game.Frames(5);

        Assert.True(GameManager.IsInNewGame);
        Assert.NotEqual(firstWorld, SaveAndLoad.WorldGuid);
        Assert.False(Directory.Exists(SaveAndLoad.WorldPath + "Never saved"));
        Assert.NotNull(Network.GetLocalPlayer());
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void LeavingToTheMenuWithAndWithoutSavingAndQuitting()
    {
        foreach (bool save in new[] { true, false })
        {
            Game.Load(Scenes.MainScene);
            string world = SaveAndLoad.CurrentGameFileName = "Left world " + save;
            OpenPauseMenu();
            Menu.ExitToMainMenuButton();
            Assert.False(Menu.buttonHolderPanel.activeSelf);
            Menu.Button_YesExit();
            Assert.True(Menu.savePanel.activeSelf);
            if (save)
            {
                Menu.Button_Exit_WithSave();
            }
            else
            {
                Menu.Button_Exit_WithoutSave();
            }
            Game.Seconds(0.5f);

            Assert.Equal(Scenes.MainMenuScene, SceneManager.GetActiveScene().name);
            Assert.Equal(1f, Time.timeScale);
            Assert.False(Dravelin_Network.IsHost);
            Assert.False(Network.IsConnectedToHost);
            Assert.Empty(Network.remoteUsers);
            Assert.Empty(NetworkUpdateManager.NetworkedBehaviours);
            Assert.Equal(save, Directory.Exists(SaveAndLoad.WorldPath + world));
        }

        Game.Load(Scenes.MainScene);
        OpenPauseMenu();
        Menu.ExitApplicationButton();
        Menu.Button_NoExit();
        Assert.True(Menu.buttonHolderPanel.activeSelf);
        Assert.False(Menu.yesNoPanel.activeSelf);
        Game.Seconds(0.5f);
        Assert.True(Network.IsConnectedToHost);
        Menu.ExitApplicationButton();
        Menu.Button_YesExit();
        Menu.Button_Exit_WithoutSave();
        Game.Seconds(0.5f);
        Assert.True(Engine.QuitRequested);
        Assert.False(Network.IsConnectedToHost);
        Assert.Empty(Game.Errors);
        GameManager.IsQuittingGame = false;
    }

    private static void OpenPauseMenu()
    {
        Game.Press(KeyCode.Escape);
        Assert.Equal(MenuType.PauseMenu, CanvasHelper.ActiveMenu);
        Assert.True(Menu.pausePanel.activeSelf);
    }

    private static void Click(string button)
    {
        GameObject.Find(button).GetComponent<Button>().onClick.Invoke();
    }
}
