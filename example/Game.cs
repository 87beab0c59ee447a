using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Loads the scene on the engine stand-in and plays it from the player's typed commands: the
/// presses, drags, keys and buttons of the game.
/// </summary>
public class Game
{
    private static Dictionary<FieldInfo, object> startValues;
    private readonly bool touch;
    private Vector3 mouse = new Vector3(540, 960, 0);
    private bool held;

    public Scene Scene { get; private set; }

    public bool Quit { get { return Application.quitRequested; } }

    public Game(string dataPath, int seed, bool touch)
    {
        ResetStatics();
        Engine.Reset(dataPath);
        UnityEngine.Random.InitState(seed);
        this.touch = touch;
        Scene = new Scene(!touch);
        Engine.Load();
        Engine.Frame();
    }

    public string Run(string line)
    {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return Status();
        }

        switch (words[0])
        {
            case "wait":
                Wait(Number(words, 1));
                break;
            case "press":
                Press();
                break;
            case "drag":
                Drag(Number(words, 1));
                break;
            case "release":
                Release();
                break;
            case "escape":
                Input.PressKey(KeyCode.Escape);
                Engine.Frame();
                break;
            case "click":
                if (words.Length < 2)
                {
                    return "click NAME [N]";
                }

                string refused = Click(words[1], (int)Number(words, 2));
                if (refused != null)
                {
                    return refused;
                }

                break;
            case "look":
                return Look();
            default:
                return "commands: wait S, press, drag DX, release, escape, click NAME [N], look";
        }

        return Status();
    }

    public void Wait(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds * 60) && !Quit; i++)
        {
            Engine.Frame();
        }
    }

    public void Press()
    {
        Pointer(true);
    }

    public void Release()
    {
        Pointer(false);
        Input.SetTouches();
    }

    /// <summary>
    /// Presses or lets go on the play area: the home screen's StartTrigger in the touch build while
    /// it is shown, the pillar otherwise.
    /// </summary>
    private void Pointer(bool down)
    {
        held = down;
        Input.SetMouse(down, mouse);
        PointerEventData data = new PointerEventData();
        if (touch)
        {
            Input.SetTouches(new Touch { fingerId = 0, phase = down ? TouchPhase.Began : TouchPhase.Ended, position = mouse });
        }

        if (touch && Scene.StartTrigger.gameObject.activeInHierarchy)
        {
            Engine.Guard(() => { if (down) Scene.StartTrigger.OnPointerDown(data); else Scene.StartTrigger.OnPointerUp(data); });
        }
        else if (!touch)
        {
            Engine.Guard(() => { if (down) Scene.PillarRotation.OnPointerDown(data); else Scene.PillarRotation.OnPointerUp(data); });
        }

        PhysicsStep();
    }

    /// <summary>
    /// Moves the pointer by dx within one physics step.
    /// </summary>
    public void Drag(float dx)
    {
        mouse.x += dx;
        Input.SetMouse(held, mouse);
        if (touch && held)
        {
            Input.SetTouches(new Touch { fingerId = 0, phase = TouchPhase.Moved, position = mouse, deltaPosition = new Vector2(dx, 0) });
        }

        PhysicsStep();
    }

    private void PhysicsStep()
    {
        long steps = Engine.FixedSteps;
        while (Engine.FixedSteps == steps)
        {
            Engine.Frame();
        }

        if (touch && held)
        {
            Input.SetTouches(new Touch { fingerId = 0, phase = TouchPhase.Stationary, position = mouse });
        }
    }

    /// <summary>
    /// Presses the named button if the player can see it; returns why not otherwise.
    /// </summary>
    public string Click(string name, int number)
    {
        List<Scene.Clickable> named = Scene.Buttons.Where(b => b.Name == name && (b.Index < 0 || b.Index == number)).ToList();
        if (named.Count == 0)
        {
            return "no button '" + name + "'; buttons: " + string.Join(", ", Scene.Buttons.Select(b => b.Name).Distinct());
        }

        Scene.Clickable shown = named.FirstOrDefault(b => b.OnScreen);
        if (shown == null)
        {
            return "'" + name + "' is not on screen\n" + Status();
        }

        Engine.Guard(() => shown.Press(number));
        Engine.Frame();
        return null;
    }

    public string Status()
    {
        return "[" + Scene.UIControl.NowUIType + "] " + Scene.StageLabel.text
            + " | head " + Scene.SnakeNodes.HpText.text
            + " | speed " + SpeedControl.Speed.ToString("0.000", CultureInfo.InvariantCulture)
            + " | progress " + (int)(Scene.StageProgress.StageProgressValue * 100) + "%"
            + " | fever " + (SnakeFever.IsFever ? "on" : "off")
            + " | rings " + Scene.Rings.Count(r => r.IsActive)
            + " | items " + Scene.Items.Count(i => i.gameObject.activeSelf)
            + " | banner " + (ADManager.Instance.IsBannerShown ? "on" : "off")
            + " | mute " + (SoundControl.IsMute ? "on" : "off")
            + " | ball " + BallCollectData.Instance.ChoiceBall;
    }

    /// <summary>
    /// The rings with their blocks and walls, the items, the head's angle, the texts on screen and
    /// the settings' licence panel.
    /// </summary>
    public string Look()
    {
        StringBuilder look = new StringBuilder();
        look.AppendLine("head at " + Degrees(Scene.AngleOf(-Scene.HeadBody.transform.forward)));
        foreach (ObstacleWave_2 ring in Scene.Rings.Where(r => r.IsActive).OrderBy(r => r.transform.position.y))
        {
            look.Append("ring at height " + ring.transform.position.y.ToString("0.0", CultureInfo.InvariantCulture) + ":");
            foreach (Obstacle block in Scene.Blocks.Where(b => b.gameObject.activeSelf && b.transform.parent == ring.transform).OrderBy(b => Scene.AngleOf(b.transform.up)))
            {
                look.Append(" block " + Degrees(Scene.Span(block).start) + "-" + Degrees(Scene.AngleOf(block.transform.up)) + " [" + ((TextMesh)Scene.Get(block, "hpCount")).text + "]");
            }

            foreach (Wall wall in Scene.Walls.Where(w => w.gameObject.activeSelf && w.transform.parent == ring.transform))
            {
                look.Append(" wall " + Degrees(Scene.AngleOf(wall.transform.up)));
            }

            look.AppendLine();
        }

        foreach (SnakeNodeItem item in Scene.Items.Where(i => i.gameObject.activeSelf).OrderBy(i => i.transform.position.y))
        {
            look.AppendLine("item at " + Degrees(Scene.AngleOf(-item.transform.forward)) + ", height "
                + item.transform.position.y.ToString("0.0", CultureInfo.InvariantCulture) + ": +" + item.ItemCount);
        }

        foreach (Text text in Scene.Texts.Where(t => t.gameObject.activeInHierarchy && t.text.Length > 0))
        {
            look.AppendLine(text.name + ": \"" + text.text + "\"");
        }

        Animator setting = Scene.Objects["SettingUI"].GetComponent<Animator>();
        if (setting.gameObject.activeInHierarchy)
        {
            look.AppendLine("licence panel " + (setting.GetBool("ShowLicense") ? "open" : "shut"));
        }

        look.Append("StageText glyphs at x:");
        foreach (float x in GlyphPositions(Scene.StageLabel))
        {
            look.Append(" " + x.ToString("0.#", CultureInfo.InvariantCulture));
        }

        return look.ToString();
    }

    /// <summary>
    /// The left edge of each glyph quad of a Text's mesh.
    /// </summary>
    public static List<float> GlyphPositions(Text text)
    {
        List<float> positions = new List<float>();
        for (int i = 0; i + 5 < text.mesh.Count; i += 6)
        {
            positions.Add(text.mesh.Skip(i).Take(6).Min(v => v.position.x));
        }

        return positions;
    }

    private static string Degrees(float angle)
    {
        return Math.Round(angle) + "°";
    }

    private static float Number(string[] words, int index)
    {
        return words.Length > index ? float.Parse(words[index], CultureInfo.InvariantCulture) : 0f;
    }

    /// <summary>
    /// Puts the game's static fields, and the SDK stand-in's, back to their start values.
    /// </summary>
    private static void ResetStatics()
    {
        IEnumerable<Type> types = typeof(GameControl).Assembly.GetTypes()
            .Concat(typeof(ADManager).Assembly.GetTypes().Where(t => t.Namespace == null || t.Namespace.StartsWith("Percent")))
            .Where(t => !t.ContainsGenericParameters);
        if (startValues == null)
        {
            startValues = new Dictionary<FieldInfo, object>();
            foreach (Type type in types)
            {
                RuntimeHelpers.RunClassConstructor(type.TypeHandle);
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!field.IsLiteral && !field.IsInitOnly)
                    {
                        startValues[field] = field.GetValue(null);
                    }
                }
            }
        }

        foreach (KeyValuePair<FieldInfo, object> start in startValues)
        {
            object value = start.Value;
            if (value is Array array)
            {
                value = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
            }
            else if (value is System.Collections.IList)
            {
                value = Activator.CreateInstance(value.GetType());
            }

            start.Key.SetValue(null, value);
        }
    }
}
