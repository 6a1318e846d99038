/*
 * Builds each mechanism from bare GameObjects and configures its controller through Set with the
 * values a scene would hold. It then checks how the mechanisms act on one another through shared
 * ids: switches, levers and lit keys drive the elevators, and switches drive the fans, that carry
 * their id. Triggers and collisions are delivered with SendMessage instead of physics contacts.
 * Objects that must exist before a step are made inside Host.Build. The beam, rope-lift, slider
 * and map-item tests check positions and angles worked out from the sizes and offsets they set.
 */
using System.Collections.Generic;
using Fireboy;
using UnityEngine;
using Xunit;

/// <summary>Switches, levers, elevators, fans, light beams, rope lifts, sliders and map items, built as a scene would hold them.</summary>
public class MechanismTests : SceneTest
{
    /// <summary>
    /// The layer on which the beam tests put the mirror, key and wall.
    /// </summary>
    const int MirrorLayer = 11;

    /// <summary>
    /// The box collider keeps its default unit size, so a box centred at y spans y - 0.5 to y +
    /// 0.5; the beam and stone numbers rely on this.
    /// </summary>
    static GameObject Box(string name, float x, float y, int layer = 0)
    {
        var box = new GameObject(name) { layer = layer };
        box.transform.position = new Vector3(x, y, 0);
        box.AddComponent<BoxCollider2D>();
        return box;
    }

    /// <summary>An elevator's parent moves from (x, 0) to (x, 3).</summary>
    static GameObject Elevator(string id, float x)
    {
        // The lift is what moves: start and end are root-level markers at (x, 0) and (x, 3), so
        // the lift ends at y 3 when sent up and at y 0 when sent down, with its x unchanged.
        var lift = new GameObject("Lift" + id);
        GameObject elevator = Scenes.Child("Elevator", lift);
        elevator.AddComponent<ElevatorController>()
            .Set("id", id)
            .Set("start", Scenes.Child("Start", null, x, 0).transform)
            .Set("end", Scenes.Child("End", null, x, 3).transform)
            .Set("speed", 5f)
            .Set("primitiveSprite", elevator.AddComponent<SpriteRenderer>());
        return lift;
    }

    static SwitchController Switch(string id)
    {
        var button = new GameObject("Switch" + id);
        return button.AddComponent<SwitchController>()
            .Set("id", id)
            .Set("switchSpritePos", Scenes.Child("Sprite", button).transform)
            .Set("switchRender", button.AddComponent<SpriteRenderer>())
            .Set("speed", 1f);
    }

    /// <summary>
    /// Direction up with forceY 500 means a blowing fan pushes a box upward; Wind is child 0, which
    /// Blowing reads.
    /// </summary>
    static FanController Fan(string id, bool isNormal)
    {
        var fan = new GameObject("Fan");
        return fan.AddComponent<FanController>()
            .Set("id", id)
            .Set("dir", Vector2.up)
            .Set("forceY", 500f)
            .Set("wind", Scenes.Child("Wind", fan))
            .Set("fan", Scenes.Child("Blades", fan))
            .Set("isNormal", isNormal);
    }

    /// <summary>
    /// A fan counts as blowing while its first child, Wind, is active.
    /// </summary>
    static bool Blowing(FanController fan) => fan.transform.GetChild(0).gameObject.activeSelf;

    [Fact]
    public void PressedSwitchSendsItsElevatorsUpAndRunsItsFans()
    {
        GameObject lift = null, otherLift = null, box = null;
        SwitchController button = null;
        FanController fan = null, reversedFan = null;
        Host.Build(() =>
        {
            lift = Elevator("A", 0);
            otherLift = Elevator("B", 5);
            button = Switch("A");
            fan = Fan("A", true);
            reversedFan = Fan("A", false);
            box = Box("Box", 0, 0);
            box.AddComponent<Rigidbody2D>();
        });
        Host.Step();
        // At rest the normal fan is off and the reversed one, with isNormal false, is on.
        Assert.Equal((false, true), (Blowing(fan), Blowing(reversedFan)));

        // Pressing switch A raises lift A to (0, 3) but leaves lift B at (5, 0), and swaps the
        // states of both fans.
        button.gameObject.SendMessage("OnTriggerEnter2D", box.GetComponent<Collider2D>());
        Host.Step(40);
        Assert.Equal((new Vector3(0, 3, 0), new Vector3(5, 0, 0)), (lift.transform.position, otherLift.transform.position));
        Assert.Equal((true, false), (Blowing(fan), Blowing(reversedFan)));
        // The reversed fan, now off, pushes nothing, while the normal one gives the box an upward
        // speed.
        reversedFan.gameObject.SendMessage("OnTriggerStay2D", box.GetComponent<Collider2D>());
        Assert.Equal(Vector2.zero, box.GetComponent<Rigidbody2D>().velocity);
        fan.gameObject.SendMessage("OnTriggerStay2D", box.GetComponent<Collider2D>());
        Assert.True(box.GetComponent<Rigidbody2D>().velocity.y > 0);

        // Releasing the switch sends lift A back to the origin and restores both fans.
        button.gameObject.SendMessage("OnTriggerExit2D", box.GetComponent<Collider2D>());
        Host.Step(40);
        Assert.Equal(Vector3.zero, lift.transform.position);
        Assert.Equal((false, true), (Blowing(fan), Blowing(reversedFan)));
    }

    [Fact]
    public void PairedSwitchesReleaseOnlyWhenNeitherIsPressed()
    {
        // Two switches with one id are each other's sibling, so pressing either one makes both
        // report IsTouch.
        SwitchController left = Switch("A"), right = Switch("A");
        left.Set("siblingSwitch", right);
        right.Set("siblingSwitch", left);
        Collider2D first = Box("First", 0, 0).GetComponent<Collider2D>(), second = Box("Second", 0, 0).GetComponent<Collider2D>();
        left.gameObject.SendMessage("OnTriggerEnter2D", first);
        Assert.Equal((true, true), (left.IsTouch, right.IsTouch));
        right.gameObject.SendMessage("OnTriggerEnter2D", second);
        // First leaves while second still presses the other switch, so both stay pressed until
        // second leaves too.
        left.gameObject.SendMessage("OnTriggerExit2D", first);
        Assert.Equal((true, true), (left.IsTouch, right.IsTouch));
        right.gameObject.SendMessage("OnTriggerExit2D", second);
        Assert.Equal((false, false), (left.IsTouch, right.IsTouch));
    }

    [Fact]
    public void TiltedLeverMovesItsElevators()
    {
        GameObject lift = null, lever = null;
        Host.Build(() =>
        {
            lift = Elevator("L", 0);
            lever = new GameObject("Lever");
            lever.AddComponent<LeverController>().Set("id", "L");
        });
        // Tilting the lever to +30 degrees sends lift L up, and tilting it to -30 brings it down.
        lever.transform.rotation = Quaternion.Euler(0, 0, 30);
        Host.Step(40);
        Assert.Equal(new Vector3(0, 3, 0), lift.transform.position);
        lever.transform.rotation = Quaternion.Euler(0, 0, -30);
        Host.Step(40);
        Assert.Equal(Vector3.zero, lift.transform.position);
    }

    /// <summary>A beam from the origin to the right, a mirror at (5, 0) turning it up, a key above the mirror.</summary>
    static (GameObject lever, MirrorController mirror, GameObject lift) BuildBeam(LineRendererColor keyColor)
    {
        GameObject lever = null, mirror = null, lift = null;
        Host.Build(() =>
        {
            // ContentMgr holds the line prefab under the key lineRender, and a mirror's reflected
            // beam is drawn with a line made from it.
            GameObject linePrefab = Host.Prefab(new GameObject("Line"));
            linePrefab.AddComponent<LineRenderer>();
            new GameObject("Content").AddComponent<ContentMgr>()
                .Set("items", new List<ContentItem> { new ContentItem { key = "lineRender", prefab = linePrefab } });
            var source = new GameObject("Source");
            source.AddComponent<SourceOfLightController>()
                .Set("lights", source.AddComponent<LineRenderer>())
                .Set("myLightMaterial", new Material())
                .Set("dir", Vector2.right)
                .Set("lineRenderColor", LineRendererColor.Blue);
            lever = new GameObject("Lever");
            lever.AddComponent<LeverLightController>()
                .Set("rotateObject", source.transform)
                .Set("leftRotateAngle", 90f)
                .Set("rotateTime", 1f)
                .Set("defaultRotationAngle", 10f);
            // The mirror at (5, 0), turned 45 degrees, reflects the rightward beam straight up
            // toward the key at (5, 5).
            mirror = Box("Mirror", 5, 0, MirrorLayer);
            mirror.transform.rotation = Quaternion.Euler(0, 0, 45);
            mirror.GetComponent<BoxCollider2D>().size = new Vector2(2, 0.2f);
            mirror.AddComponent<MirrorController>();
            // The key is a unit box at (5, 5), so its lower face is at y 4.5, where the reflected
            // line ends.
            GameObject key = Box("Key", 5, 5, MirrorLayer);
            key.AddComponent<KeyLightController>()
                .Set("id", "K")
                .Set("mySprite", key.AddComponent<SpriteRenderer>())
                .Set("myLineRenderColor", keyColor);
            // Elevator K at x 10 rises while a beam of the key's colour reaches the key, and the
            // source here is blue.
            lift = Elevator("K", 10);
        });
        Host.Step(40);
        return (lever, mirror.GetComponent<MirrorController>(), lift);
    }

    [Fact]
    public void ReflectedBeamLightsItsKeyUntilTheBeamLeaves()
    {
        var (lever, mirror, lift) = BuildBeam(LineRendererColor.Blue);
        // lights holds one entry per reflected beam, each with the line it draws and the object it
        // hits as child.
        LineRenderer line = mirror.lights[0].line;
        Assert.Equal(("Key", true), (mirror.lights[0].child.name, line.gameObject.activeSelf));
        Assert.Equal(4.5f, line.GetPosition(1).y, 3);
        Assert.Equal(new Vector3(10, 3, 0), lift.transform.position);

        // A wall centred at (5, 2.5) cuts the reflected beam at its lower face, y 2.0.
        GameObject wall = Box("Wall", 5, 2.5f, MirrorLayer);
        Host.Step();
        Assert.Equal("Wall", mirror.lights[0].child.name);
        Assert.Equal(2f, line.GetPosition(1).y, 3);
        Object.Destroy(wall);
        Host.Step();

        // At -10 degrees the beam misses the mirror: lights empties, the line hides and lift K
        // returns to y 0.
        lever.transform.rotation = Quaternion.Euler(0, 0, -10);
        Host.Step(40);
        Assert.Empty(mirror.lights);
        Assert.False(line.gameObject.activeSelf);
        Assert.Equal(new Vector3(10, 0, 0), lift.transform.position);

        // Back at 10 degrees, the same line object is shown again.
        lever.transform.rotation = Quaternion.Euler(0, 0, 10);
        Host.Step(3);
        Assert.Same(line, mirror.lights[0].line);
        Assert.True(line.gameObject.activeSelf);
    }

    [Fact]
    public void BeamOfAnotherColourMovesNoElevator()
    {
        // A red key is hit by the blue beam but moves nothing, so lift K stays at y 0.
        var (_, mirror, lift) = BuildBeam(LineRendererColor.Red);
        Assert.Equal("Key", mirror.lights[0].child.name);
        Assert.Equal(new Vector3(10, 0, 0), lift.transform.position);
    }

    [Fact]
    public void HeavierRopeLiftGoesDownPullingItsSiblingUpUntilABarrier()
    {
        GameObject leftLift = null, rightLift = null, stone = null, ropeAbove = null, ropeBelow = null, link = null;
        RopeElevator left = null;
        Host.Build(() =>
        {
            // Wheel at (0, 5) pairs with RightWheel at (4, 5), and the left lift hangs under the
            // left wheel while the right lift hangs at x 4.
            GameObject wheel = Scenes.Child("Wheel", null, 0, 5), rightWheel = Scenes.Child("RightWheel", null, 4, 5);
            link = Scenes.Child("Link", null, 0.02f, 5);
            wheel.AddComponent<FixedWheelController>().Set("chains", new[] { link.transform }).Set("fixedWheelRight", rightWheel.transform).Set("isLeft", true);
            rightWheel.AddComponent<FixedWheelController>();
            leftLift = new GameObject("LeftLift");
            rightLift = Scenes.Child("RightLift", null, 4, 0);
            // These rope pieces sit above and below the wheel's height, and only the one below is
            // shown at the start.
            ropeAbove = Scenes.Child("RopeAbove", null, 0, 6);
            ropeBelow = Scenes.Child("RopeBelow", null, 0, 4);
            left = Platform(leftLift, wheel, new[] { ropeAbove.transform, ropeBelow.transform });
            RopeElevator right = Platform(rightLift, rightWheel, new Transform[0]);
            left.Set("siblingRopeElevator", right);
            right.Set("siblingRopeElevator", left);
            // The barrier's top is at y -1.4 (centre -1.5, height 0.2), so the left platform, 0.2
            // high, can sink until its centre is about -1.3.
            Box("Barrier", 0, -1.5f, Scenes.GroundLayer).GetComponent<BoxCollider2D>().size = new Vector2(4, 0.2f);
            stone = Box("Stone", 0, 0.5f);
            stone.tag = "Stone";
            // Mass 2 makes the left side the heavier one once the stone rests on it.
            stone.AddComponent<Rigidbody2D>().mass = 2;
            stone.AddComponent<StoneController>().Set("groundLayer", (LayerMask)(1 << Scenes.GroundLayer));
        });
        Host.Step();
        Assert.Equal((false, true, true), (ropeAbove.activeSelf, ropeBelow.activeSelf, link.activeSelf));

        // The stone both enters the platform's trigger and collides with it, so it loads the left
        // lift.
        stone.SendMessage("OnTriggerEnter2D", left.GetComponent<Collider2D>());
        left.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D(stone.GetComponent<Collider2D>()));
        Host.Step();
        // One step at speed 0.05 moves the left lift to -0.05 and the right lift to 0.05, and the
        // stone rides down from 0.5 to 0.45.
        Assert.Equal((-0.05f, 0.05f, 0.45f), (leftLift.transform.position.y, rightLift.transform.position.y, stone.transform.position.y));
        Assert.False(link.activeSelf);

        Host.Step(40);
        float y = leftLift.transform.position.y;
        // The lift stops at the barrier with y between -1.3 and -1.2, the right lift mirrors it,
        // and the stone stays 0.5 above it.
        Assert.InRange(y, -1.3f, -1.2f);
        Assert.Equal(-y, rightLift.transform.position.y, 4);
        Assert.Equal(y + 0.5f, stone.transform.position.y, 4);
    }

    /// <summary>
    /// The platform is a 2 by 0.2 box tagged Elevator under the lift, and collisionMask holds the
    /// ground layer that the barrier is on.
    /// </summary>
    static RopeElevator Platform(GameObject lift, GameObject wheel, Transform[] chains)
    {
        GameObject platform = Scenes.Child("Platform", lift);
        platform.tag = "Elevator";
        platform.AddComponent<BoxCollider2D>().size = new Vector2(2, 0.2f);
        return platform.AddComponent<RopeElevator>()
            .Set("fixedWheel", wheel.transform)
            .Set("speed", 0.05f)
            .Set("collisionMask", (LayerMask)(1 << Scenes.GroundLayer))
            .Set("chains", chains);
    }

    [Fact]
    public void SliderTurnsItsObjectInProportionToItsTravel()
    {
        var slider = new GameObject("Slider");
        var gate = new GameObject("Gate");
        // With a joint distance of 2, x 0 gives 45 degrees, half of maxRotateAngle 90, and x 2
        // gives the full 90.
        slider.AddComponent<DistanceJoint2D>().distance = 2;
        slider.AddComponent<SliderController>()
            .Set("rotateObject", gate.transform)
            .Set("maxRotateAngle", 90f)
            .Set("rotateTime", 1f);
        Host.Step();
        Assert.Equal(45, gate.transform.rotation.eulerAngles.z, 3);
        slider.transform.position = new Vector3(2, 0, 0);
        Host.Step();
        Assert.Equal(90, gate.transform.rotation.eulerAngles.z, 3);
    }

    [Fact]
    public void MapItemGivesNameWorldPositionAndEulerAngles()
    {
        // Room at (5, 5) holds the crate at local (1, 2), so the crate's world position is (6, 7).
        GameObject crate = Scenes.Child("Crate", Scenes.Child("Room", null, 5, 5), 1, 2);
        crate.transform.rotation = Quaternion.Euler(10, 20, -30);
        MapDataItem item = crate.AddComponent<MapItem>().GetMapDataItem();
        Assert.Equal(("Crate", 6f, 7f), (item.name, item.posX, item.posY));
        // eulerAngles reports angles from 0 to 360, so the -30 z set above comes back as 330;
        // rounding removes float noise.
        Assert.Equal((10, 20, 330), (System.Math.Round(item.rotX, 3), System.Math.Round(item.rotY, 3), System.Math.Round(item.rotZ, 3)));
    }
}
