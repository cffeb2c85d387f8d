using UnityEngine;

// The stand-in's scene is static: tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from a cleared scene with the game's statics reset.</summary>
public abstract class SceneTest
{
    protected SceneTest()
    {
        Engine.Reset();
        MenuManager.isStarted = false;
        Chatacter2DController.hp = Chatacter2DController.actingHP = 1;
    }

    /// <summary>The 2D scene launched, with the start button pressed so the HUD shows.</summary>
    protected static Scene2D Play()
    {
        var scene = new Scene2D();
        Engine.Run(1);
        StartMenu.Instance.btnStart.onClick.Invoke();
        return scene;
    }

    protected static void Back()
    {
        Input.PressButton("Cancel");
        Engine.Run(1);
    }
}
