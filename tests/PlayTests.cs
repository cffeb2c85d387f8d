/*
 * Checks play in the 2D and 3D scenes. Each test holds keys in Input.held, advances fixed counts
 * of frames with Engine.Run, and reads the results from transforms, the sound names recorded in
 * scene.Audio.played, HUD gauges, and the controller's static hp and actingHP. Most tests start
 * from Play, so the start button has been pressed and the HUD is open. Where a test needs a
 * private field, it reads or sets it through Build.Get and Build.Set.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class PlayTests : SceneTest
{
    static Bullet[] Bullets() => Object.FindObjectsOfType<Bullet>();

    /// <summary>
    /// Counts exact matches, so a name must be given as it is recorded, in lower case as the audio
    /// test shows.
    /// </summary>
    static int Played(Scene2D scene, string sound) => scene.Audio.played.Count(n => n == sound);

    [Fact]
    public void PlayerWalksWithDustAndFootstepsOnceASecond()
    {
        var scene = Play();
        // Holding W and D moves diagonally, yet the speed is expected to stay 1, with both
        // components positive; two or three footsteps in 100 frames leave room for where the first
        // step falls.
        Input.held.UnionWith(new[] { KeyCode.W, KeyCode.D });
        Engine.Run(100);
        Assert.Equal(1, ((Vector3)scene.Body.velocity).magnitude, 3);
        Assert.True(scene.Body.velocity.x > 0 && scene.Body.velocity.y > 0);
        Assert.True(scene.Dust.isPlaying);
        Assert.InRange(Played(scene, "Footsteps"), 2, 3);

        Input.held.Clear();
        // Two frames after release are enough for the body to stop and the dust to end.
        Engine.Run(2);
        Assert.Equal(Vector3.zero, (Vector3)scene.Body.velocity);
        Assert.False(scene.Dust.isPlaying);
    }

    [Fact]
    public void PlayerBodyFeetAndGunsTurnToTheCursor()
    {
        var scene = Play();
        // Zero speed lets W turn the feet without moving the player away from the origin, so the
        // angles below are measured from a fixed point.
        Build.Set(scene.Player.GetComponent<Chatacter2DController>(), "moveSpeed", 0f);
        Input.mousePosition = new Vector3(960 + 540, 540, 0);
        Input.held.Add(KeyCode.W);
        Engine.Run(3);
        // A z rotation of 90 degrees turns local down (0, -1, 0) into (1, 0, 0), toward the cursor
        // on the right; the feet at 180 point local down to (0, 1, 0), the W direction.
        Assert.Equal(90, scene.Player.transform.rotation.eulerAngles.z, 2);
        Assert.Equal(180, scene.Feets.transform.rotation.eulerAngles.z, 2);
        var target = new Vector3(5, 0, 0);
        foreach (var gun in new[] { scene.LeftGun, scene.RightGun })
            Assert.Equal((target - gun.transform.position).normalized, gun.transform.rotation * Vector3.down);
    }

    [Fact]
    public void PistolsFireRealAndFakeWithMagazineEmptyClickAndReload()
    {
        var scene = Play();
        Input.held.Add(KeyCode.Mouse0);
        // Mouse0 fires the left gun's real bullet (type true); one shot leaves 5/6 of the gauge, a
        // magazine of six.
        Engine.Run(30);
        Assert.True(Bullets().Single().type);
        Assert.Equal(5 / 6f, Scene2D.Gauge("leftBullet"), 3);
        Assert.True(scene.LeftFire.isPlaying && scene.LeftArm.GetBool("Fire"));
        // After 125 more held frames the six rounds are spent, one empty click and one reload
        // sound have played, and the gauge reads 0.
        Engine.Run(125);
        Assert.Equal(6, Played(scene, "gun_shot"));
        Assert.Equal(1, Played(scene, "gun_reload"));
        Assert.Equal(1, Played(scene, "gun_nobullet"));
        Assert.Equal(0, Scene2D.Gauge("leftBullet"));

        Input.held.Clear();
        // Released for 150 frames, the reload completes and the earlier bullets are gone, so the
        // right gun's fake bullet (type false) is the only one left.
        Engine.Run(150);
        Assert.False(scene.LeftFire.isPlaying);
        Assert.Equal(1, Scene2D.Gauge("leftBullet"));
        Input.held.Add(KeyCode.Mouse1);
        Engine.Run(2);
        Assert.False(Bullets().Single().type);
        Assert.Equal(5 / 6f, Scene2D.Gauge("rightBullet"), 3);
        Assert.True(scene.RightFire.isPlaying && scene.RightArm.GetBool("Fire"));
    }

    [Fact]
    public void BulletFliesAlongItsLocalDownEndsAndLeavesItsTrailOnAHit()
    {
        var scene = Play();
        // Rotated 90 degrees about z, local down becomes (1, 0, 0), so from (0, -6) the bullet is
        // expected at x 10 after 50 frames with y unchanged, and to be gone 52 frames later.
        var bullet = Object.Instantiate(scene.BulletPrefab, new Vector3(0, -6, 0), Quaternion.Euler(0, 0, 90)).GetComponent<Bullet>();
        Engine.Run(50);
        Assert.Equal(10, bullet.transform.position.x, 3);
        Assert.Equal(-6, bullet.transform.position.y, 3);
        Engine.Run(52);
        Assert.True(bullet == null);

        var hit = Object.Instantiate(scene.BulletPrefab).GetComponent<Bullet>();
        var trail = Build.Get<GameObject>(hit, "trail");
        // After OnHit the trail must outlive its bullet: it ends with no parent and is still alive
        // after the bullet's destruction.
        hit.OnHit();
        Object.Destroy(hit.gameObject);
        Engine.Run(1);
        Assert.True(hit == null);
        Assert.True(trail != null && trail.transform.parent == null);
    }

    [Fact]
    public void EnemiesWalkTheirRouteThenFaceAndAttackThePlayer()
    {
        var scene = Play();
        Engine.Run(60);
        // After 60 frames each enemy is within 0.2 of its route point, and the actor's local down
        // faces the player.
        Assert.True((scene.Actor.transform.position - new Vector3(4, 2, 0)).magnitude < 0.2f);
        Assert.True((scene.Terrorist.transform.position - new Vector3(4, -2, 0)).magnitude < 0.2f);
        var facing = scene.Actor.transform.rotation * Vector3.down;
        Assert.Equal((scene.Player.transform.position - scene.Actor.transform.position).normalized, facing);
        Engine.Run(100);
        // Over the next 100 frames both HP values fall by 0.05 twice, from 1 to 0.9.
        Assert.Equal(1 - 2 * 0.05f, Chatacter2DController.actingHP, 4);
        Assert.Equal(1 - 2 * 0.05f, Chatacter2DController.hp, 4);
    }

    [Fact]
    public void BulletHitsHaveFourOutcomesAndAKilledEnemyStops()
    {
        var scene = Play();
        Engine.Run(60);
        // Spawns a bullet on the enemy, sets its kind, and expects it gone within 10 frames.
        void Shoot(Enemy enemy, bool real)
        {
            var bullet = Object.Instantiate(scene.BulletPrefab, enemy.transform.position, Quaternion.identity).GetComponent<Bullet>();
            bullet.type = real;
            Engine.Run(10);
            Assert.True(bullet == null);
        }
        ParticleSystem[] Blood() => Object.FindObjectsOfType<ParticleSystem>().Where(p => p.name == "Blood(Clone)").ToArray();

        // Real bullets make the actor bleed but not the terrorist, and both stay alive.
        Shoot(scene.Actor, true);
        Assert.Equal(scene.Actor.transform.position, Blood().Single().transform.position);
        Shoot(scene.Terrorist, true);
        Assert.Single(Blood());
        Assert.Equal("actor", Scene2D.Sprite(scene.Actor));
        Assert.Equal("terrorist", Scene2D.Sprite(scene.Terrorist));

        // Fake bullets kill both; blood is expected at actor, actor, terrorist, in that order.
        Shoot(scene.Actor, false);
        Shoot(scene.Terrorist, false);
        Assert.Equal("dead actor", Scene2D.Sprite(scene.Actor));
        Assert.Equal("dead terrorist", Scene2D.Sprite(scene.Terrorist));
        var places = new[] { scene.Actor, scene.Actor, scene.Terrorist }.Select(e => e.transform.position);
        Assert.Equal(places, Blood().Select(p => p.transform.position));
        // Snapshot taken after the kills: 150 more frames must leave HP and the actor's place
        // unchanged, so dead enemies neither move nor attack.
        var (hp, acting, place) = (Chatacter2DController.hp, Chatacter2DController.actingHP, scene.Actor.transform.position);
        Engine.Run(150);
        Assert.Equal((hp, acting, place), (Chatacter2DController.hp, Chatacter2DController.actingHP, scene.Actor.transform.position));
    }

    [Fact]
    public void HudShowsBothMagazinesHpAndActingValue()
    {
        Play();
        Input.held.UnionWith(new[] { KeyCode.Mouse0, KeyCode.Mouse1 });
        // Holding both buttons for 110 frames spends four rounds per gun, leaving each gauge at
        // 2/6; the HP bars must match the static values exactly.
        Engine.Run(110);
        Assert.Equal(2 / 6f, Scene2D.Gauge("leftBullet"), 3);
        Assert.Equal(2 / 6f, Scene2D.Gauge("rightBullet"), 3);
        Assert.True(Chatacter2DController.hp < 1 && Chatacter2DController.actingHP < 1);
        Assert.Equal(Chatacter2DController.hp, Scene2D.Gauge("hpBar"));
        Assert.Equal(Chatacter2DController.actingHP, Scene2D.Gauge("actingBar"));
    }

    [Fact]
    public void HitStopsFreezeTimeForRealSecondsAndIgnoreCallsDuringAFreeze()
    {
        var scene = Play();
        var hitStop = scene.Player.AddComponent<HitStop>();
        // The same check runs for the HitStop component and the enemy's HitStop: a 0.1 freeze
        // still holds on the fourth frame, ignores the 1-second call made during it, and ends on
        // the fifth.
        foreach (Action<float> stop in new Action<float>[] { hitStop.Stop, scene.Actor.HitStop })
        {
            stop(0.1f);
            float frozenAt = Time.time;
            Engine.Run(3);
            stop(1f);
            Engine.Run(1);
            Assert.Equal(0, Time.timeScale);
            Assert.Equal(frozenAt, Time.time);
            Engine.Run(1);
            Assert.Equal(1, Time.timeScale);
        }
    }

    [Fact]
    public void CameraClosesItsShareOfTheGapEachStep()
    {
        var scene = Play();
        // The camera is expected to close a tenth of the gap per step: from x 0 toward 10 it
        // reaches 1, then 1 + 0.1 × 9 = 1.9.
        scene.Player.transform.position = new Vector3(10, 0, 0);
        Engine.Run(1);
        Assert.Equal(1, scene.Camera.transform.position.x, 3);
        Engine.Run(1);
        Assert.Equal(1.9f, scene.Camera.transform.position.x, 3);
    }

    [Fact]
    public void AudioPlayPlaysByNameInAnyCaseAndNothingForUnknownOrNoClips()
    {
        var scene = Play();
        var audio = scene.Player.GetComponent<AudioPlay>();
        // Names match clips in any case and are recorded as the clip's name; an unknown name plays
        // nothing, and null clips play nothing without throwing.
        audio.PlaySound("GUN_Shot");
        audio.PlaySound("explosion");
        Assert.Equal(new[] { "gun_shot" }, scene.Audio.played);
        audio.clips = null;
        audio.PlaySound("gun_shot");
        Assert.Single(scene.Audio.played);
    }

    [Fact]
    public void Player3DMovesFacesTheCursorAnimatesAndFiresFromBothGuns()
    {
        var scene = new Scene3D();
        Input.mousePosition = new Vector3(960, 1080, 0);
        Input.held.Add(KeyCode.W);
        // Eleven frames of W move the 3D player to z 1, with the look target at (0, 1.8, 5) and
        // Forward at 1.
        Engine.Run(11);
        Assert.Equal(new Vector3(0, 0, 1), scene.Player.transform.position);
        Assert.Equal(new Vector3(0, 1.8f, 5), scene.Target.position);
        Assert.Equal(0, scene.Player.transform.rotation.eulerAngles.y, 2);
        Assert.Equal(1, scene.Animator.GetFloat("Forward"), 3);
        Assert.True(scene.Animator.GetBool("Moving") && !scene.Animator.GetBool("Backward"));
        Input.held.Clear();
        Input.held.UnionWith(new[] { KeyCode.S, KeyCode.D });
        Engine.Run(2);
        // S plus D gives about 0.707 for Right, one over the square root of two, with Backward
        // set.
        Assert.Equal(0.707f, scene.Animator.GetFloat("Right"), 1);
        Assert.True(scene.Animator.GetBool("Backward"));

        Input.held.Clear();
        Input.held.Add(KeyCode.Mouse0);
        Engine.Run(1);
        var real = Bullets().Single();
        Assert.True(real.type);
        Assert.Equal(scene.LeftGun.transform.position, real.transform.position);
        Input.held.Clear();
        Input.held.Add(KeyCode.Mouse1);
        Engine.Run(1);
        // The filter skips the real bullet, which may still be flying.
        var fake = Bullets().Single(b => !b.type);
        Assert.Equal(scene.RightGun.transform.position, fake.transform.position);
    }

    [Fact]
    public void ExtractArgByTypeByIndexOutOfRangeAndWrongType()
    {
        // By type, the first element of that type is returned; by index, the element is returned.
        // An index past the end or a null array gives null, and an index holding another type
        // throws InvalidCastException.
        object[] args = { "message", 3 };
        Assert.Equal(3, args.ExtractArg<int>());
        Assert.Equal("message", args.ExtractArg<string>(0));
        Assert.Null(args.ExtractArg<string>(2));
        Assert.Null(((object[])null).ExtractArg<string>());
        Assert.Throws<InvalidCastException>(() => args.ExtractArg<string>(1));
    }
}
