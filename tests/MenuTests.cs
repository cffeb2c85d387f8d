using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : SceneTest
{
    [Fact]
    public void LaunchFitsCanvasOpensStartMenuAndKeepsOneManager()
    {
        // Set before the scene is built, so the first frame fits the canvas to this width; with
        // it, the scaler's matchWidthOrHeight is expected to be 1.
        Screen.width = 2560;
        var scene = new Scene2D();
        // A second manager added before the first frame must be destroyed during it, leaving the
        // scene's own manager as the singleton.
        var second = Build.Obj("MenuManager2").AddComponent<MenuManager>();
        Engine.Run(1);
        Assert.Equal(1, scene.Manager.GetComponent<CanvasScaler>().matchWidthOrHeight);
        Assert.True(StartMenu.Instance.gameObject.activeSelf);
        Assert.True(second == null);
        Assert.Same(scene.Manager, MenuManager.Singleton);
    }

    [Fact]
    public void StartButtonOpensHudOverHiddenStartMenu()
    {
        Play();
        Assert.True(InGameMenu.Instance.gameObject.activeSelf);
        Assert.False(StartMenu.Instance.gameObject.activeSelf);
    }

    [Fact]
    public void BackOpensPauseDialogOnStartMenuAndInGameAndClosesIt()
    {
        new Scene2D();
        Engine.Run(1);
        // Each Back presses Cancel and runs a frame: the first opens the pause dialog over the
        // current menu, the second closes it and shows that menu again.
        Back();
        Assert.True(PauseMenu.Instance.gameObject.activeSelf);
        Assert.False(StartMenu.Instance.gameObject.activeSelf);
        Back();
        Assert.True(PauseMenu.Instance == null);
        Assert.True(StartMenu.Instance.gameObject.activeSelf);

        StartMenu.Instance.OnClickStart();
        Back();
        Assert.True(PauseMenu.Instance.gameObject.activeSelf);
        Assert.False(InGameMenu.Instance.gameObject.activeSelf);
        Back();
        Assert.True(PauseMenu.Instance == null);
        Assert.True(InGameMenu.Instance.gameObject.activeSelf);
        Assert.False(StartMenu.Instance.gameObject.activeSelf);
    }

    [Fact]
    public void PauseDialogShowsMessageAndRunsActions()
    {
        Play();
        bool confirmed = false, cancelled = false;
        // The first action belongs to the confirm button and the second to cancel, as the presses
        // below show.
        PauseMenu.Open("Quit?", (Action)(() => confirmed = true), (Action)(() => cancelled = true));
        Assert.Equal("Quit?", PauseMenu.Instance.txtMessage.text);
        PauseMenu.Instance.btnConfirm.onClick.Invoke();
        // The frame lets the closed dialog's destruction take effect before the null check.
        Engine.Run(1);
        Assert.True(confirmed && !cancelled);
        Assert.True(PauseMenu.Instance == null);

        // An empty message falls back to "Paused", and a null confirm action is accepted.
        PauseMenu.Open("", null, (Action)(() => cancelled = true));
        Assert.Equal("Paused", PauseMenu.Instance.txtMessage.text);
        PauseMenu.Instance.btnCancel.onClick.Invoke();
        Assert.True(cancelled);
    }

    [Fact]
    public void MenuStackClosesFromTheMiddleTheTopAndAll()
    {
        var scene = Play();
        var start = StartMenu.Instance;
        PauseMenu.Open();
        // The stack here is start menu, HUD, pause dialog; removing the HUD from the middle leaves
        // the dialog on top and the start menu still hidden beneath it.
        scene.Manager.CloseMenu(InGameMenu.Instance);
        Engine.Run(1);
        Assert.True(InGameMenu.Instance == null);
        Assert.True(PauseMenu.Instance.gameObject.activeSelf);
        Assert.False(start.gameObject.activeSelf);

        scene.Manager.CloseTopMenu(null);
        Engine.Run(1);
        Assert.True(PauseMenu.Instance == null);
        Assert.True(start.gameObject.activeSelf);

        InGameMenu.Open();
        scene.Manager.CloseAllMenu();
        Engine.Run(1);
        Assert.True(start == null && InGameMenu.Instance == null);
        // With the stack emptied, Back opens nothing, and a fresh Open leaves exactly one entry in
        // the private stack read by reflection.
        Back();
        Assert.True(PauseMenu.Instance == null);
        PauseMenu.Open();
        Assert.Single(Build.Get<MenuStack<MenuBase>>(scene.Manager, "m_OpeningMenuStack"));

        // With an empty prefab list, opening a menu throws MissingReferenceException.
        Build.Set(scene.Manager, "m_Menus", new List<MenuBase>());
        Assert.Throws<MissingReferenceException>(() => InGameMenu.Open());
    }

    [Fact]
    public void DialogThatKeepsMenusUnderneathAndItsObjectIsHiddenThenShownAgain()
    {
        var scene = new Scene2D();
        // Index 2 of the manager's prefab list is the pause dialog; its flags are changed before
        // the first frame so the instance opened later carries them.
        var pausePrefab = Build.Get<List<MenuBase>>(scene.Manager, "m_Menus")[2];
        pausePrefab.DisableMenusUnderneath = false;
        pausePrefab.DestroyWhenClosed = false;
        Engine.Run(1);
        PauseMenu.Open();
        var dialog = PauseMenu.Instance;
        Assert.True(StartMenu.Instance.gameObject.activeSelf);
        // With DestroyWhenClosed off, Back only hides the dialog, so Instance keeps the same
        // object and a later Open shows it again.
        Back();
        Assert.False(dialog.gameObject.activeSelf);
        Assert.Same(dialog, PauseMenu.Instance);
        PauseMenu.Open();
        Assert.True(dialog.gameObject.activeSelf);
    }
}
