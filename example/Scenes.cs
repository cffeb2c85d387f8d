// The host's part: builds the scenes in code, as Unity would load them, with every object, prefab,
// field and persistent listener that the scripts look up. Sprites and clips are blank, with names.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using RootMotion.FinalIK;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Every helper works by reflection on field names, as the scene loader fills serialized fields. A
/// field renamed in a script throws MissingFieldException when the scene is built.
/// </summary>
public static class Build
{
    public static GameObject Obj(string name, Transform parent = null, Vector3 position = default)
    {
        var g = new GameObject(name);
        g.transform.SetParent(parent);
        g.transform.localPosition = position;
        return g;
    }

    /// <summary>Adds a component and sets its fields by name, as the scene loader does.</summary>
    public static T Add<T>(GameObject g, params object[] fields) where T : Component, new()
    {
        var c = g.AddComponent<T>();
        // Arguments come in name, value pairs. An odd count throws on the missing value, and a
        // value of the wrong type makes FieldInfo.SetValue throw.
        for (int i = 0; i < fields.Length; i += 2) Set(c, (string)fields[i], fields[i + 1]);
        return c;
    }

    public static void Set(object o, string name, object value) => Field(o, name).SetValue(o, value);

    public static T Get<T>(object o, string name) => (T)Field(o, name).GetValue(o);

    /// <summary>
    /// Public fields are found up the class hierarchy, but private ones only on the runtime type
    /// itself, so a private field declared in a base class is not found.
    /// </summary>
    static FieldInfo Field(object o, string name) =>
        o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
        ?? throw new MissingFieldException(o.GetType().Name, name);

    public static AudioClip[] Clips(params string[] names) => names.Select(n => new AudioClip { name = n }).ToArray();

    public static GameObject BulletPrefab()
    {
        // As a prefab, the bullet never wakes or moves. Only copies of it do, and each copy takes
        // its own trail child with it.
        var bullet = Engine.Prefab(Obj("Bullet"));
        bullet.tag = "Bullet";
        Add<Bullet>(bullet, "speed", 10f, "lifeTime", 2f, "trail", Obj("trail", bullet.transform));
        bullet.AddComponent<Rigidbody2D>();
        Add<CircleCollider2D>(bullet, "radius", 0.1f);
        return bullet;
    }

    public static int Bullets() => UnityEngine.Object.FindObjectsOfType<Bullet>().Length;
}

public interface IScene
{
    string Report();
}

/// <summary>The menus, the player with two pistols, an actor and a terrorist walking in.</summary>
public class Scene2D : IScene
{
    /// <summary>
    /// Public so the host can read them after frames run; Blood is only handed to the enemies.
    /// </summary>
    public readonly MenuManager Manager;
    public readonly GameObject Player, BulletPrefab, Feets, LeftGun, RightGun;
    readonly GameObject Blood;
    public readonly Camera Camera;
    public readonly Rigidbody2D Body;
    public readonly AudioSource Audio;
    public readonly ParticleSystem Dust, LeftFire, RightFire;
    public readonly Animator LeftArm, RightArm;
    public readonly Enemy Actor, Terrorist;

    public Scene2D()
    {
        // The menus are prefabs, so they never wake or update in place; only copies of them do.
        var start = Build.Add<StartMenu>(Engine.Prefab(Build.Obj("StartMenu")));
        start.btnStart = Build.Add<Button>(Build.Obj("Start", start.transform));
        // The listener is bound to the prefab's StartMenu. Copying rebinds every listener whose
        // target lies in the copied hierarchy, so a copy's button calls the copy's own handler.
        start.btnStart.onClick.AddListener(start.OnClickStart);
        var hud = Build.Add<InGameMenu>(Engine.Prefab(Build.Obj("InGameMenu")));
        foreach (var gauge in new[] { "leftBullet", "rightBullet", "hpBar", "actingBar" })
            Build.Set(hud, gauge, Build.Add<Image>(Build.Obj(gauge, hud.transform)));
        var pause = Build.Add<PauseMenu>(Engine.Prefab(Build.Obj("PauseMenu")));
        pause.txtMessage = Build.Add<Text>(Build.Obj("Message", pause.transform), "text", "Paused");
        pause.btnConfirm = Build.Add<Button>(Build.Obj("Confirm", pause.transform));
        pause.btnCancel = Build.Add<Button>(Build.Obj("Cancel", pause.transform));
        pause.btnConfirm.onClick.AddListener(pause.OnBackPressed);
        pause.btnCancel.onClick.AddListener(pause.OnBackPressed);
        var manager = Build.Obj("MenuManager");
        Build.Add<CanvasScaler>(manager, "referenceResolution", new Vector2(1920, 1080));
        Manager = Build.Add<MenuManager>(manager, "m_Menus", new List<MenuBase> { start, hud, pause }, "m_StartMenu", start);

        // With the default orthographic size of 5, the screen spans 10 world units high. A cursor
        // at 1920 540 therefore lies 960 × 10 / 1080 ≈ 8.89 units right of the camera.
        Camera = Build.Add<Camera>(Build.Obj("Camera", null, new Vector3(0, 0, -10)));
        Player = Build.Obj("Player");
        Player.tag = "Player";
        Build.Add<CamaraFollow>(Camera.gameObject, "target", Player.transform, "offset", new Vector3(0, 0, -10), "smoothFactor", 5f);
        var upperPart = Build.Obj("upperPart", Player.transform);
        Feets = Build.Obj("feets", Player.transform);
        // Each gun sits 0.3 units to one side of the upper body and 0.5 below it, with its own
        // muzzle particles and arm animator.
        LeftGun = Build.Obj("leftGun", upperPart.transform, new Vector3(-0.3f, -0.5f, 0));
        RightGun = Build.Obj("rightGun", upperPart.transform, new Vector3(0.3f, -0.5f, 0));
        LeftFire = Build.Add<ParticleSystem>(Build.Obj("muzzle", LeftGun.transform));
        RightFire = Build.Add<ParticleSystem>(Build.Obj("muzzle", RightGun.transform));
        LeftArm = Build.Add<Animator>(LeftGun);
        RightArm = Build.Add<Animator>(RightGun);
        Dust = Build.Add<ParticleSystem>(Build.Obj("walkDust", Player.transform));
        Body = Build.Add<Rigidbody2D>(Player);
        Build.Add<CircleCollider2D>(Player);
        Audio = Build.Add<AudioSource>(Player);
        Build.Add<AudioPlay>(Player, "clips", Build.Clips("Footsteps", "gun_shot", "gun_nobullet", "gun_reload"));
        BulletPrefab = Build.BulletPrefab();
        // Each name must match a field of Chatacter2DController exactly, including case. The
        // particle fields take arrays, hence the one-element arrays.
        Build.Add<Chatacter2DController>(Player, "moveSpeed", 1f, "upperPart", upperPart, "feets", Feets,
            "leftGun", LeftGun, "rightGun", RightGun, "AimingTarget", Build.Obj("AimingTarget").transform, "camera", Camera,
            "rigi", Body, "walkDustEffect", new[] { Dust }, "leftGunFire", new[] { LeftFire }, "rightGunFire", new[] { RightFire },
            "bullet", BulletPrefab, "leftArmAnimator", LeftArm, "rightArmAnimator", RightArm);

        Blood = Engine.Prefab(Build.Obj("Blood"));
        Blood.AddComponent<ParticleSystem>();
        // Each enemy starts at x 6, three units above or below the player, with one waypoint at x
        // 4 and y ±2. The type flag is true only for the actor.
        Actor = MakeEnemy("Actor", true, new Vector3(6, 3, 0), new Vector3(4, 2, 0));
        Terrorist = MakeEnemy("Terrorist", false, new Vector3(6, -3, 0), new Vector3(4, -2, 0));
    }

    Enemy MakeEnemy(string name, bool actor, Vector3 position, Vector3 route)
    {
        var enemy = Build.Obj(name, null, position);
        enemy.tag = "Enemy";
        Build.Add<AudioSource>(enemy);
        Build.Add<AudioPlay>(enemy, "clips", Build.Clips("gun_shot", "yell1"));
        Build.Add<CircleCollider2D>(enemy);
        // All four sprites are blank objects that carry only a name, which Report prints to show
        // which one the renderer holds.
        return Build.Add<Enemy>(enemy, "type", actor, "moveSpeed", 2f, "ToGoPoint", new[] { route },
            "rigi", Build.Add<Rigidbody2D>(enemy), "renderer", Build.Add<SpriteRenderer>(enemy), "blood", Blood,
            "enemy1Sprite", new Sprite { name = "actor" }, "enemy2Sprite", new Sprite { name = "terrorist" },
            "enemy1DeathSprite", new Sprite { name = "dead actor" }, "enemy2DeathSprite", new Sprite { name = "dead terrorist" });
    }

    public static float Gauge(string name) => Build.Get<Image>(InGameMenu.Instance, name).fillAmount;

    /// <summary>
    /// Null when the renderer has no sprite, which prints as nothing.
    /// </summary>
    public static string Sprite(Enemy enemy) => Build.Get<SpriteRenderer>(enemy, "renderer").sprite?.name;

    public string Report()
    {
        // Menus with no instance are left out, and an inactive one is marked hidden.
        var menus = new MenuBase[] { StartMenu.Instance, InGameMenu.Instance, PauseMenu.Instance }
            .Where(m => m != null).Select(m => m.GetType().Name + (m.gameObject.activeSelf ? "" : "(hidden)"));
        // Gauges print to two decimals; while no InGameMenu exists, the HUD reads closed.
        var hud = InGameMenu.Instance == null ? "closed" : string.Join(" ",
            new[] { "leftBullet", "rightBullet", "hpBar", "actingBar" }.Select(g => $"{g} {Gauge(g):F2}"));
        // Facing is the z angle, 0 to 360, since the 2D player turns in the screen plane. hp and
        // actingHP are read from static fields of the controller.
        return $"t={Time.time:F2} menus: {string.Join(" ", menus)}\n" +
            $"player {Player.transform.position} facing {Player.transform.rotation.eulerAngles.z:F0} " +
            $"hp {Chatacter2DController.hp:F2} actingHP {Chatacter2DController.actingHP:F2}\nhud: {hud}\n" +
            $"actor {Actor.transform.position} {Sprite(Actor)}, terrorist {Terrorist.transform.position} {Sprite(Terrorist)}, " +
            $"bullets {Build.Bullets()}";
    }
}

/// <summary>The 3D player on the ground, under a camera looking down.</summary>
public class Scene3D : IScene
{
    public readonly GameObject Player, LeftGun, RightGun;
    public readonly Transform Target;
    public readonly Animator Animator;

    public Scene3D()
    {
        // Euler(90, 0, 0) turns the camera's forward (0, 0, 1) into (0, -1, 0). The camera looks
        // straight down from 20 units up, with screen right along world x and screen up along
        // world z.
        var camera = Build.Add<Camera>(Build.Obj("Camera", null, new Vector3(0, 20, 0)));
        camera.transform.rotation = Quaternion.Euler(90, 0, 0);
        // The ground at the origin is the only Collider this scene builds, so each cursor ray
        // lands on the plane y = 0. A cursor at 1920 540 hits about (8.89, 0, 0).
        Build.Add<Collider>(Build.Obj("Ground"));
        Player = Build.Obj("Player");
        Animator = Build.Add<Animator>(Player);
        Target = Build.Obj("AimingTarget").transform;
        LeftGun = Build.Obj("leftGun", Player.transform, new Vector3(-0.3f, 1.5f, 0.5f));
        RightGun = Build.Obj("rightGun", Player.transform, new Vector3(0.3f, 1.5f, 0.5f));
        var leftIK = Build.Add<AimIK>(Player);
        leftIK.solver.transform = LeftGun.transform;
        var rightIK = Build.Add<AimIK>(Player);
        rightIK.solver.transform = RightGun.transform;
        // The names must match CharacterController's fields exactly, including case: leftAimIk and
        // rightAimIK differ.
        Build.Add<CharacterController>(Player, "moveSpeed", 0.1f, "leftAimIk", leftIK, "rightAimIK", rightIK,
            "camera", camera, "AimingTarget", Target, "animator", Animator, "bullet", Build.BulletPrefab());
    }

    /// <summary>
    /// Facing is the y angle, the turn about the vertical axis. Animator values never set read as 0
    /// and False.
    /// </summary>
    public string Report() =>
        $"t={Time.time:F2} player {Player.transform.position} facing {Player.transform.rotation.eulerAngles.y:F0} " +
        $"target {Target.position} Forward {Animator.GetFloat("Forward"):F2} Right {Animator.GetFloat("Right"):F2} " +
        $"Moving {Animator.GetBool("Moving")} Backward {Animator.GetBool("Backward")} bullets {Build.Bullets()}";
}
