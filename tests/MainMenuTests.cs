using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MainMenuTests
{
    [Fact]
    public void NewGameBoxRefusesEmptyAndTakenNamesAndHostsAFreeOne()
    {
        OpenNewGameBox();
        Directory.CreateDirectory(SaveAndLoad.WorldPath + "Taken world");

        foreach ((string name, string feedback) in new[] { ("", "Menu/EmptyName"), ("Taken world", "Menu/NameExists") })
        {
            Type("GameName", name);
            Assert.Equal(feedback, Find<Text>("NameFeedback").text);
            Click("CreateGame");
            Game.Frames(5);
            Assert.Equal(Scenes.MainMenuScene, SceneManager.GetActiveScene().name);
        }

        Type("GameName", "New world ");
        Assert.Equal("", Find<Text>("NameFeedback").text);
        Click("CreateGame");
        Game.Frames(20);

        Assert.Equal(Scenes.MainScene, SceneManager.GetActiveScene().name);
        Assert.Equal("New world", SaveAndLoad.CurrentGameFileName);
        Assert.True(Dravelin_Network.IsHost);
        Assert.NotNull(ComponentManager<Dravelin_Network>.Value.GetLocalPlayer());
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void NewGameBoxOptionsSetTheHostedGame()
    {
        OpenNewGameBox();
        Type("GameName", "Bad:name");
        Assert.False(Find<Button>("CreateGame").interactable);

        Dropdown auth = Find<Dropdown>("AuthSetting");
        auth.value = 1;
        Assert.Null(GameObject.Find("Password"));
        Assert.Null(GameObject.Find("FriendlyFire"));
        auth.value = 2;
        Click("Creative");
        Find<InputField>("Password").text = "secret";
        Click("FriendlyFire");
        Type("GameName", "Creative world");
        Click("CreateGame");
        Game.Frames(20);

        Assert.Equal(Scenes.MainScene, SceneManager.GetActiveScene().name);
        Assert.Equal(GameMode.Creative, GameManager.GameMode);
        Assert.Equal(RequestJoinAuthSetting.ALLOW_ALL, Dravelin_Network.CurrentRequestJoinAuthSetting);
        Assert.Equal("secret", GameManager.Password);
        Assert.True(GameManager.FriendlyFire);
        Assert.Empty(Game.Errors);
    }

    private static void OpenNewGameBox()
    {
        Game.Load(Scenes.MainMenuScene);
        Click("NewGame");
        Assert.True(Find<NewGameBox>("NewGameBox").IsOpen);
    }

    private static void Type(string field, string text)
    {
        Find<InputField>(field).text = text;
        Game.Frames(1);
    }

    private static void Click(string name)
    {
        ExecuteEvents.Execute(GameObject.Find(name), new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
    }

    private static T Find<T>(string name)
    {
        return GameObject.Find(name).GetComponent<T>();
    }
}
