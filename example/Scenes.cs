// The scenes of the game, built in code from the scripts of src/ as Unity builds them from the scene's data,
// with plain spheres for the art.
using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Playables;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Layer indices, not masks. A mask for a layer is built as 1 &lt;&lt; layer, so AmyLayer 3
    /// gives 8 and ObstacleLayer 6 gives 64.
    /// </summary>
    public const int AmyLayer = 3, ObstacleLayer = 6;

    /// <summary>"GAME OVER" is nothing but its name.</summary>
    public static void Build(string name)
    {
        // Names are compared exactly, so any other name, such as "level " with a space, leaves the
        // scene with no objects at all.
        if (name == "tutorial") Tutorial();
        if (name == "level") Level();
    }

    static void Tutorial()
    {
        var amy = Heroine();
        Props();
        var text = Make("Affichage", 0, 0, 0).AddComponent<Text>();
        var sanity = Bar("Sanity");
        var wall = Make("mur", 5, 0, 5, layer: ObstacleLayer);
        Ball(wall, 1f);
        var peluche = Monster("peluche", 0, 20, 0.5f);
        Set(peluche.AddComponent<move_tuto>(), ("fille", amy), ("monstre", peluche.GetComponent<NavMeshAgent>()), ("Slide", sanity));
        // LevelToLoad is "level", the one other name Build recognises, so loading it from the
        // tutorial builds Level.
        Set(Make("Tutoriel", 0, 0, 0).AddComponent<Tutoriel>(), ("affichage", text), ("peluche", peluche), ("Amy", amy.gameObject),
            ("LevelToLoad", "level"), ("sanity", sanity.gameObject), ("light_power", Make("LightPower", 0, 0, 0)), ("mur", wall));
    }

    static void Level()
    {
        var amy = Heroine();
        Props();
        var health = Bar("Health");
        var obstacle = Make("Obstacle", 0, 0, 6, layer: ObstacleLayer);
        Ball(obstacle, 0.5f);
        Set(obstacle.AddComponent<Rigidbody>(), ("mass", 0.5f));
        var monster = Monster("Monstre", 0, 14, 1.5f);
        var agent = monster.GetComponent<NavMeshAgent>();
        Set(monster.AddComponent<move_monstre>(), ("fille", amy), ("monstre", agent), ("Slide", health));
        // The monster's mask holds only the obstacle layer (64), while the enemy's below holds
        // only Amy's layer (8).
        Set(monster.AddComponent<Attack_monster>(), ("fille", amy), ("layerMask", (LayerMask)(1 << ObstacleLayer)), ("monstre", agent));
        monster.AddComponent<AntagonistDamageController>();
        // Inactive from the start, so the frame loop gives its scripts no Start or messages and
        // FindObjectsOfType skips it. The day/night manager below is handed it as Monstre.
        monster.SetActive(false);
        // Nothing but Attack_monster sets the Attack trigger whose clip calls attack_fille: here it looks for her.
        var enemy = Monster("Ennemi", 0, -25, 0.5f);
        Set(enemy.AddComponent<Attack_monster>(), ("fille", amy), ("layerMask", (LayerMask)(1 << AmyLayer)), ("monstre", enemy.GetComponent<NavMeshAgent>()));
        Set(enemy.AddComponent<TargetAmy>(), ("m_amy", amy), ("m_santeSlider", health));
        var cycle = Make("DayNight", 0, 0, 0);
        cycle.AddComponent<PlayableDirector>();
        // The curve runs straight from (0,0) to (1,1), so under this engine Evaluate(t) is t for t
        // in 0..1 and is held at 0 or 1 beyond.
        Set(cycle.AddComponent<TimelineDayNightManager>(), ("m_dayDuration", 5f), ("m_nightDuration", 8f),
            ("m_dayToNight", new PlayableAsset { name = "DayToNight" }), ("m_nightToDay", new PlayableAsset { name = "NightToDay" }),
            ("m_startColorSky", new Color(0.8f, 0.9f, 1f)), ("m_endColorSky", new Color(0.05f, 0.05f, 0.2f)),
            ("m_startColorCam", new Color(0.5f, 0.7f, 1f)), ("m_endColorCam", new Color(0f, 0f, 0.1f)),
            ("m_startColorEquator", new Color(0.9f, 0.8f, 0.6f)), ("m_endColorEquator", new Color(0.1f, 0.1f, 0.2f)),
            ("m_animationCurve", new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1))), ("m_animationLength", 2f), ("Monstre", monster));
        var music = Make("Music", 0, 0, 0);
        // The SoundManager gets the AudioSource added to its own object in the same call.
        Set(music.AddComponent<SoundManager>(), ("AudioSource", music.AddComponent<AudioSource>()));
    }

    /// <summary>Amy with her scripts, her right hand and her flashlight, and the camera that looks at her.</summary>
    static Transform Heroine()
    {
        var amy = Make("Amy", 0, 0, 0, tag: "fille", layer: AmyLayer);
        Set(amy.AddComponent<CharacterController>(), ("center", new Vector3(0, 0.3f, 0)), ("radius", 0.3f));
        // Heroine never adds an Animator or a PickDropController itself. The GetComponent calls
        // below rely on components added earlier bringing them along; otherwise they return null
        // and Set throws.
        amy.AddComponent<LocomotionController>();
        var animator = amy.GetComponent<Animator>();
        // Root motion is rootSpeed times the InputMagnitude float along Amy's forward. With
        // InputMagnitude 0.5 that is 1 unit a second, 0.02 a frame.
        Set(animator, ("rootSpeed", 2f), ("rootParameter", "InputMagnitude"));
        // Each clip lasts 1 s, and its event calls the named method on Amy's scripts at 0.5 s.
        animator.AddClip("PickObject", 1f, (0.5f, "PickUp"));
        animator.AddClip("DropObject", 1f, (0.5f, "DropDown"));
        // Mask 1 holds only layer 0, where the crate and toy sit, and not Amy's layer 3.
        Set(amy.AddComponent<HandlingController>(), ("m_probeRadius", 0.3f), ("m_probeLayers", (LayerMask)1));
        Set(amy.GetComponent<PickDropController>(), ("m_rightHand", Make("RightHand", 0.2f, 0.8f, 0.5f, amy.transform).transform));
        var flashlight = Make("Flashlight", 0.2f, 1f, 0.3f, amy.transform);
        var light = Make("Light", 0, 0, 0, flashlight.transform).AddComponent<Light>();
        var beam = Make("Beam", 0, 0, 5, flashlight.transform);
        var emission = Make("EmissionPoint", 0, 0, 0.2f, flashlight.transform);
        // The light, beam and emission point are children of the flashlight, at 0, 5 and 0.2 along
        // its local z.
        Set(flashlight.AddComponent<FlashlightController>(), ("m_emissionPoint", emission.transform), ("m_light", light), ("m_beam", beam.transform));
        Set(amy.AddComponent<AttackController>(), ("m_flashlight", flashlight.GetComponent<FlashlightController>()));
        // A root object, not a child of Amy, so it stays at (0,5,-6), pitched down 30 degrees
        // about x, while she moves.
        var camera = Make("Main Camera", 0, 5, -6, tag: "MainCamera");
        camera.transform.rotation = Quaternion.Euler(30, 0, 0);
        camera.AddComponent<Camera>();
        return amy.transform;
    }

    /// <summary>A crate to push and a toy to carry.</summary>
    static void Props()
    {
        var crate = Make("Crate", 2.5f, 0, 0, tag: "Pushable");
        Ball(crate, 0.5f);
        crate.AddComponent<Rigidbody>();
        var toy = Make("Toy", -1.5f, 0, 0.3f, tag: "Pickable");
        Ball(toy, 0.15f);
        Set(toy.AddComponent<Rigidbody>(), ("mass", 0.2f));
    }

    static GameObject Monster(string name, float x, float z, float speed)
    {
        var monster = Make(name, x, 0, z);
        Ball(monster, 0.5f);
        // Kinematic, so physics leaves it alone until AntagonistDamageController's SetRagdolled
        // clears isKinematic.
        Set(monster.AddComponent<Rigidbody>(), ("mass", 400f), ("isKinematic", true));
        Set(monster.AddComponent<NavMeshAgent>(), ("speed", speed));
        // Both events fire at 0.5 s in this order and go to every script on the monster that has
        // the method.
        monster.AddComponent<Animator>().AddClip("Attack", 1f, (0.5f, "attack_objet"), (0.5f, "attack_fille"));
        return monster;
    }

    static BarreSantee Bar(string name)
    {
        var bar = Make(name, 0, 0, 0);
        var slider = bar.AddComponent<Slider>();
        // Starts full, at 1.
        slider.value = 1f;
        return Set(bar.AddComponent<BarreSantee>(), ("m_slider", slider));
    }

    static GameObject Make(string name, float x, float y, float z, Transform parent = null, string tag = "Untagged", int layer = 0)
    {
        var o = new GameObject(name) { tag = tag, layer = layer };
        // The parent is set before localPosition, so x, y, z are relative to it. Setting the
        // parent first keeps the new object's world origin, which moves nothing yet.
        o.transform.parent = parent;
        o.transform.localPosition = new Vector3(x, y, z);
        return o;
    }

    /// <summary>A sphere of that radius resting on the floor.</summary>
    static void Ball(GameObject o, float radius) => Set(o.AddComponent<SphereCollider>(), ("center", new Vector3(0, radius, 0)), ("radius", radius));

    /// <summary>Sets fields as the scene's data does, the private serialized ones too.</summary>
    static T Set<T>(T component, params (string field, object value)[] fields)
    {
        foreach (var (field, value) in fields)
        {
            // Looks the field up on the static type T, not on the object's runtime type. A
            // misspelt name gives null and a NullReferenceException, and a value of the wrong type
            // makes SetValue throw; either aborts the build.
            typeof(T).GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, value);
        }
        return component;
    }
}
