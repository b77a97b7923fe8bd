/*
 * Exercises single effect, camera and HUD scripts without loading the scene. Each test builds bare
 * objects, attaches one script and sets its fields. It then advances simulated time with
 * Engine.Frame or Engine.Run before checking positions, rotations or lifetimes. The constructor
 * calls Engine.NewScene, and xUnit builds a new instance per test, so every test starts from an
 * empty scene.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Jobs that need no scene: each script on an object of the engine stand-in, run through frames.
public class EffectAndHudTests
{
    public EffectAndHudTests()
    {
        Engine.NewScene();
    }

    static T Add<T>(string name) where T : Component
    {
        return new GameObject(name).AddComponent<T>();
    }

    static void Near(Vector3 expected, Vector3 actual)
    {
        // Compares by the distance between the vectors with a 0.05 tolerance, so float drift from
        // frame-by-frame integration does not fail the check.
        Assert.True((expected - actual).magnitude < 0.05f, "expected " + expected + ", got " + actual);
    }

    [Fact]
    public void BackMirrorFollowsItsMountWithSpeedAndPositionChange()
    {
        BackMirror mirror = Add<BackMirror>("BackMirror");
        mirror.BackMirrorPosition = new GameObject("Mount").transform;
        mirror.BackMirrorPosition.position = new Vector3(1, 2, 10);
        mirror.BackMirrorPosition.Rotate(new Vector3(0, 30, 0));
        mirror.Player = new GameObject("Tractor");
        mirror.Player.AddComponent<Rigidbody>().velocity = new Vector3(0, 0, 10);
        // After 1.1 s the mount is moved 4 units along z. The mirror must catch up within 0.1 s.
        Engine.Run(1.1f);
        mirror.BackMirrorPosition.position = new Vector3(1, 2, 14);
        Engine.Run(0.1f);

        Near(new Vector3(1, 2, 14), mirror.transform.position);
        Assert.Equal(mirror.BackMirrorPosition.rotation, mirror.transform.rotation);
        // A velocity of 10 m/s is expected as 36, that is 10 × 3.6 in km/h. DeltaPos is the 4-unit
        // jump from z 10 to z 14.
        Assert.Equal(36, mirror.TractorSpeed, 3);
        Assert.Equal(4, mirror.DeltaPos, 3);
    }

    [Fact]
    public void BackCameraViewportLiesOverTheMapImage()
    {
        BackCamera back = Add<BackCamera>("BackCamera");
        back.gameObject.AddComponent<Camera>();
        back.mapImage = Add<Image>("Map");
        back.mapImage.rectTransform.rect = new Rect(0, 0, 400, 300);
        back.mapImage.transform.position = new Vector3(1700, 900, 0);
        Engine.Frame();

        Rect view = back.GetComponent<Camera>().pixelRect;
        // The viewport is expected centered on the image: 1700 − 400/2 = 1500 and 900 − 300/2 =
        // 750, with the size kept at 400 × 300.
        Assert.Equal(new[] { 1500f, 750, 400, 300 }, new[] { view.x, view.y, view.width, view.height });
    }

    [Fact]
    public void AutoDestructShurikenRemovesOrDeactivatesWhenParticlesDie()
    {
        CFX_AutoDestructShuriken destroyed = Add<CFX_AutoDestructShuriken>("Sparks");
        CFX_AutoDestructShuriken deactivated = Add<CFX_AutoDestructShuriken>("Smoke");
        deactivated.OnlyDeactivate = true;
        // At 0.9 s both objects still exist. By 1.9 s the particles have died.
        Engine.Run(0.9f);
        Assert.True(destroyed.gameObject != null && deactivated.gameObject.activeSelf);

        Engine.Run(1);
        // Comparing to null works after destruction because the == operator treats a destroyed
        // Object as null.
        Assert.True(destroyed.gameObject == null);
        Assert.False(deactivated.gameObject == null || deactivated.gameObject.activeSelf);
    }

    [Fact]
    public void AutoRotateTurnsBySpeedPerSecond()
    {
        CFX_AutoRotate rotate = Add<CFX_AutoRotate>("Rotor");
        rotate.rotation = new Vector3(0, 90, 0);
        Engine.Run(0.5f);

        // 90 degrees per second for 0.5 s gives 45 degrees about y.
        Near(new Vector3(0, 45, 0), rotate.transform.eulerAngles);
    }

    [Fact]
    public void AutodestructWhenNoChildrenWaitsForTheLastChild()
    {
        CFX_AutodestructWhenNoChildren holder = Add<CFX_AutodestructWhenNoChildren>("Holder");
        GameObject child = new GameObject("Child");
        child.transform.parent = holder.transform;
        Engine.Frame();
        Assert.True(holder.gameObject != null);

        // Destroy is deferred, so the child is still present until the engine runs again. The
        // holder goes once it has no children left.
        Object.Destroy(child);
        Engine.Run(0.1f);
        Assert.True(holder.gameObject == null);
    }

    [Fact]
    public void RandomDirPicksEulerAnglesInItsRange()
    {
        CFX_Demo_RandomDir random = Add<CFX_Demo_RandomDir>("Debris");
        // Setting min and max equal collapses the random range to one value, which makes the
        // result checkable.
        random.min = random.max = new Vector3(10, 20, 30);
        Engine.Frame();

        Near(new Vector3(10, 20, 30), random.transform.eulerAngles);
    }

    [Fact]
    public void RandomDirectionTranslateMovesAlongItsDirectionAndFalls()
    {
        CFX_Demo_RandomDirectionTranslate move = Add<CFX_Demo_RandomDirectionTranslate>("Spark");
        move.axis = Vector3.zero;
        move.baseDir = new Vector3(1, 0, 0);
        move.gravity = true;
        Engine.Run(1);

        // After one second it expects 30 units along baseDir and −9.81 on y from gravity, with
        // axis zeroed so nothing else moves it.
        Near(new Vector3(30, -9.81f, 0), move.transform.position);
    }

    [Fact]
    public void RotateCameraCirclesItsCenterWhileRotating()
    {
        CFX_Demo_RotateCamera camera = Add<CFX_Demo_RotateCamera>("Camera");
        camera.rotationCenter = new GameObject("Center").transform;
        camera.transform.position = new Vector3(10, 0, 0);
        camera.speed = 90;
        Engine.Run(1);
        // At 90 degrees per second, one second carries the camera a quarter circle round the
        // center at the origin, from (10, 0, 0) to (0, 0, −10).
        Near(new Vector3(0, 0, -10), camera.transform.position);

        // rotating is static and shared by every instance, so it is set back to true before the
        // assertion. A later test would otherwise inherit the frozen state.
        CFX_Demo_RotateCamera.rotating = false;
        Engine.Run(1);
        CFX_Demo_RotateCamera.rotating = true;
        Near(new Vector3(0, 0, -10), camera.transform.position);
    }

    [Fact]
    public void TranslateMovesForwardInItsOwnSpace()
    {
        CFX_Demo_Translate move = Add<CFX_Demo_Translate>("Bolt");
        move.rotation = Vector3.zero;
        Engine.Run(1);

        Near(Vector3.zero, move.transform.localEulerAngles);
        // With zero rotation the local forward stays +z, so one second moves it 30 units along z.
        Near(new Vector3(0, 0, 30), move.transform.position);
    }

    [Fact]
    public void InspectorHelpUnlockEditing()
    {
        CFX_InspectorHelp help = Add<CFX_InspectorHelp>("Help");
        help.Locked = true;
        // Reaches Unlock only by its name through SendMessage.
        help.gameObject.SendMessage("Unlock");

        Assert.False(help.Locked);
    }

    [Fact]
    public void ShurikenThreadFixRestartsChildSystemsOneFrameLater()
    {
        GameObject effect = new GameObject("Effect");
        ParticleSystem child = new GameObject("Child").AddComponent<ParticleSystem>();
        child.transform.parent = effect.transform;
        Engine.Frame();
        effect.AddComponent<CFX_ShurikenThreadFix>();
        Engine.Frame();
        // One frame after the fix is added the child system is stopped. It must be alive again one
        // frame later.
        Assert.False(child.IsAlive(true));

        Engine.Frame();
        Assert.True(child.IsAlive(true));
    }

    [Fact]
    public void LevelSelectUIRuns()
    {
        LevelSelectUI ui = Add<LevelSelectUI>("LevelSelect");
        new GameObject("Level0").transform.parent = ui.transform;

        // Only checks that a short run logs nothing containing "Error".
        Assert.DoesNotContain("Error", Game.Output(() => Engine.Run(0.1f)));
    }
}
