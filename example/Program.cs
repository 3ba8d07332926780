/*
 * Does Unity's part for the scripts in src/: registers the scenes Menu, Game and Sandbox and the
 * Resources, built from blank placeholders with made-up questions, starts in Menu, then reads typed
 * commands from standard input, one a line, and runs the frames through the engine stand-in.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        // Loading here runs Menu at once, and its scripts get Start in the first Engine.Frame.
        Build();
        Run(Console.In);
    }

    /// <summary>
    /// Resetting quit lets Build run again in the same process after an earlier run ended with
    /// Application.Quit; the scene table and the asset paths are overwritten, not cleared.
    /// </summary>
    public static void Build()
    {
        Engine.quit = false;
        // Twenty-two paths: nine single digits and nine doubled digits under Objects, and four
        // under Hard. Each object is named after the part after the slash, so Hard/11 and
        // Objects/11 both give an object named 11.
        foreach (string path in "Objects/1 Objects/2 Objects/3 Objects/4 Objects/5 Objects/6 Objects/7 Objects/8 Objects/9 Objects/11 Objects/22 Objects/33 Objects/44 Objects/55 Objects/66 Objects/77 Objects/88 Objects/99 Hard/1 Hard/2 Hard/11 Hard/22".Split(' '))
        {
            // Item already took the object out of the scene, so GameObject.Find never returns it;
            // the path also lets Resources.Load<GameObject>("Objects/3") return it.
            Engine.Asset(Item(path.Split('/')[1]), path);
        }
        // Engine.Load runs the builder anew on every load, so each visit to a scene starts from
        // newly made objects whose scripts have not started.
        Engine.scenes["Menu"] = Menu;
        Engine.scenes["Game"] = Game;
        Engine.scenes["Sandbox"] = Sandbox;
        Engine.Load("Menu");
    }

    static void Menu()
    {
        // The Help object exists but is inactive, so GameObject.Find and the click and send
        // commands cannot reach it until a script activates it.
        Obj("Menu").AddComponent<menuScript>().helpMenu = Hidden(Obj("Help"));
        var volume = Obj("Volume");
        volume.AddComponent<Slider>().value = 1;
        var change = volume.AddComponent<VolumeChange>();
        change.enabled1 = new Sprite { name = "volumeOn" };
        change.disabled1 = new Sprite { name = "volumeOff" };
        change.btn = Obj("VolumeButton").AddComponent<Button>();
        // Putting the Image on the button's own object makes show print its sprite name on the
        // VolumeButton line.
        change.btn.image = change.btn.gameObject.AddComponent<Image>();
        Loader();
    }

    static void Game()
    {
        // The camera below is a separate object at the player's starting x and z, not a child of
        // the player as it is in Sandbox.
        var player = Obj("Player", null, 0, 0, -5);
        player.AddComponent<CharacterController>();
        player.AddComponent<SimpleCharacterControl>();
        var q = player.AddComponent<Questions>();
        var camera = Obj("Camera", null, 0, 1.6f, -5);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraLogic>();
        var placer = camera.AddComponent<ItemPlacerScript>();
        // While disabled, Engine.Frame skips its Start and Update until another script enables it.
        placer.enabled = false;
        var time = camera.AddComponent<TimeScript>();
        var esc = camera.AddComponent<EscMenuScript>();
        // The floor's top face lies at y = 0, and it spans z from -10 to 30, under all three rooms
        // at z 0, 10 and 20.
        Box(Obj("Floor", null, 0, -0.5f, 10), 20, 1, 40);

        (q.basicQuestions, q.basicAnswers, q.basicWrongAnswers) = Tier(10);
        (q.mediumQuestions, q.mediumAnswers, q.mediumWrongAnswers) = Tier(20);
        (q.hardQuestions, q.hardAnswers, q.hardWrongAnswers) = Tier(30);
        var rooms = new GameObject[3];
        var boards = new SpriteRenderer[3];
        var answers = new TextMesh[9];
        for (int r = 0; r < 3; r++)
        {
            // Rooms s1, s2 and s3 sit 10 apart along z, and the boards and answers below are
            // placed relative to their room.
            rooms[r] = Obj("s" + (r + 1), null, 0, 0, r * 10);
            // Board Qn sits at local (0, 3, 2), so Q2 is at world (0, 3, 12).
            boards[r] = Obj("Q" + (r + 1), rooms[r].transform, 0, 3, 2).AddComponent<SpriteRenderer>();
            for (int a = 0; a < 3; a++)
            {
                // x runs -1.5, 0, 1.5 for A, B, C, and the name joins the letter and the room
                // number, so r = 1, a = 2 gives C2 at x = 1.5; the thin box is what a ray from the
                // camera can hit.
                var answer = Box(Obj("ABC"[a].ToString() + (r + 1), rooms[r].transform, a * 1.5f - 1.5f, 1.5f, 2), 1, 1, 0.1f);
                answer.tag = "Quest";
                // Slot r * 3 + a keeps room order, so answers[5] is C2, which the tuple below
                // hands to q.C2.
                answers[r * 3 + a] = answer.AddComponent<TextMesh>();
            }
        }
        (q.s1, q.s2, q.s3, q.d1, q.d2) = (rooms[0], rooms[1], rooms[2], Obj("d1", null, 0, 0, 7), Obj("d2", null, 0, 0, 17));
        (q.Q1, q.Q2, q.Q3) = (boards[0], boards[1], boards[2]);
        (q.A1, q.B1, q.C1, q.A2, q.B2, q.C2, q.A3, q.B3, q.C3) = (answers[0], answers[1], answers[2], answers[3], answers[4], answers[5], answers[6], answers[7], answers[8]);
        // Each trigger object gets a bare Collider for the enter and exit commands to pass. The
        // assets named 11 and 22 are out of the scene, so Find picks these objects.
        foreach (string trigger in new[] { "11", "12", "21", "22" })
        {
            Obj(trigger).AddComponent<Collider>();
        }
        q.wonMenu = Hidden(Obj("WonMenu"));
        q.wonImage1 = Obj("WonImage1", q.wonMenu.transform).AddComponent<Image>();
        q.wonImage11 = Obj("WonImage11", q.wonMenu.transform).AddComponent<Image>();
        q.loseMenu = Hidden(Obj("LoseMenu"));
        // One EscMenu object is shared, so Questions and EscMenuScript see the same active state.
        q.escMenu = esc.escMenu = Hidden(Obj("EscMenu"));
        q.timer = time.clock = Obj("Timer");
        time.timeText = q.timer.AddComponent<Text>();
        q.Player = placer.player = player;
        q.doorOpenSound = Obj("DoorSound").AddComponent<AudioSource>();
        q.objToDisable = new GameObject[0];

        placer.continueMenu = Hidden(Obj("ContinueMenu"));
        placer.sureMenu = Hidden(Obj("SureMenu"));
        placer.finishImg = Hidden(Obj("FinishImg"));
        placer.finishedWonMenu = Hidden(Obj("RewardMenu"));
        placer.b1 = Obj("b1", placer.finishedWonMenu.transform).AddComponent<Image>();
        placer.b2 = Obj("b2", placer.finishedWonMenu.transform).AddComponent<Image>();
        // Because Item makes them, the six Final objects are outside the scene and not under any
        // Resources path; only placer holds them.
        placer.finishedGameObjects = Enumerable.Range(1, 6).Select(i => Item("Final" + i)).ToArray();
        Loader();
    }

    static void Sandbox()
    {
        Box(Obj("Floor", null, 0, -0.5f, 0), 40, 1, 40);
        var player = Obj("Player");
        player.AddComponent<CharacterController>();
        player.AddComponent<Movement>();
        var camera = Obj("Camera", player.transform, 0, 1.6f, 0);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<Roate>();
        camera.AddComponent<ItemPlacerScript1>().player = player;
        var gates = Obj("Gates").AddComponent<NewBehaviourScript>();
        gates.Gate1 = Obj("Gate1", null, -2, 2, 10);
        gates.Gate2 = Obj("Gate2", null, 2, 2, 10);
        Box(Obj("Switch", null, 0, 1, 6), 1, 1, 1).tag = "Quest";
        Obj("Fan", null, 5, 3, 5).AddComponent<rotatingFan>().point = Obj("FanPoint", null, 4, 3, 5).transform;
        Obj("Sign", null, -5, 2, 5).AddComponent<lookat>();
    }

    // Nine questions "i+n" with the answer and its two neighbours as wrong answers.
    static (Sprite[], string[], string[]) Tier(int n)
    {
        // Sprite names spell the question, for example "3+20" for n = 20, whose answer at the same
        // index is "23".
        var questions = Enumerable.Range(1, 9).Select(i => new Sprite { name = i + "+" + n }).ToArray();
        var answers = Enumerable.Range(1, 9).Select(i => (i + n).ToString()).ToArray();
        // k runs from 2 to 19 and k / 2 is the question number; even k gives one less and odd k
        // one more. For n = 10, question 1 gets 10 and 12 at indices 0 and 1, and question i sits
        // at 2i - 2 and 2i - 1.
        var wrong = Enumerable.Range(2, 18).Select(k => (k / 2 + n + (k % 2 == 0 ? -1 : 1)).ToString()).ToArray();
        return (questions, answers, wrong);
    }

    static void Loader()
    {
        var loader = Obj("Loader").AddComponent<LoadingScript>();
        // The loading menu starts hidden, and its slider and text are its children, so they are
        // inactive along with it.
        loader.loadingMenu = Hidden(Obj("Loading"));
        loader.slider = Obj("LoadingSlider", loader.loadingMenu.transform).AddComponent<Slider>();
        loader.loadingText = Obj("LoadingText", loader.loadingMenu.transform).AddComponent<Text>();
    }

    static GameObject Item(string name)
    {
        // The GameObject constructor adds the object to the scene's list, and Engine.Asset takes
        // it out again, so Item objects never take part in frames, Find or raycasts.
        var item = new GameObject(name);
        item.AddComponent<Image>().sprite = new Sprite { name = "item" + name };
        return Engine.Asset(item);
    }

    /// <summary>
    /// Coordinates are local to parent, or world ones when parent is null.
    /// </summary>
    static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
    {
        var o = new GameObject(name);
        o.transform.SetParent(parent);
        o.transform.localPosition = new Vector3(x, y, z);
        return o;
    }

    static GameObject Hidden(GameObject o)
    {
        // Only this object's own flag goes false; its children keep theirs but count as inactive
        // in the hierarchy while it is hidden.
        o.SetActive(false);
        return o;
    }

    static GameObject Box(GameObject o, float x, float y, float z)
    {
        // The box is centred on the object, so a size of 1 puts each face 0.5 from the object's
        // position.
        o.AddComponent<BoxCollider>().size = new Vector3(x, y, z);
        return o;
    }

    public static void Run(TextReader input)
    {
        string line;
        // The loop stops at the end of input or once Application.Quit has set Engine.quit. A
        // command that throws is reported, and the next line still runs.
        while (!Engine.quit && (line = input.ReadLine()) != null)
        {
            try
            {
                Command(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
            }
            catch (Exception e)
            {
                Console.WriteLine("Cannot run '" + line + "': " + e.Message);
            }
        }
    }

    static void Command(string[] w)
    {
        // Most commands set input and fall through to one Engine.Frame at the end; hold and wait
        // run their own frames, and show, blank lines and unknown words run none.
        switch (w.FirstOrDefault())
        {
            case "key":
                // Pressed keys count only for the single frame below, because Engine.Frame clears
                // Input at its end.
                w.Skip(1).ToList().ForEach(k => Input.pressed.Add(Key(k)));
                break;
            case "hold":
                // Engine.Frame clears held keys after every frame, so the key is added again
                // before each one. hold W 50 keeps W down for 50 frames, one second of game time,
                // and GetKeyDown never sees it.
                for (int i = 0; i < int.Parse(w[2]); i++)
                {
                    Input.held.Add(Key(w[1]));
                    Engine.Frame();
                }
                return;
            case "mouse":
                Input.mousePosition = new Vector3(F(w[1]), F(w[2]), 0);
                break;
            case "look":
                Input.mouseMove = new Vector2(F(w[1]), F(w[2]));
                break;
            case "wheel":
                Input.mouseScrollDelta = new Vector2(0, F(w[1]));
                break;
            case "click":
                if (w.Length > 1)
                {
                    // This aims at the named object's position through the main camera; if the
                    // object is hidden, Find throws and Run reports it.
                    Input.mousePosition = Camera.main.WorldToScreenPoint(Find(w[1]).transform.position);
                }
                Input.click = true;
                break;
            case "send":
                // The optional fourth word goes along as a string argument, which a method without
                // a parameter does not receive.
                Find(w[1]).SendMessage(w[2], w.Length > 3 ? w[3] : null);
                break;
            case "slide":
                Find(w[1]).GetComponent<Slider>().value = F(w[2]);
                break;
            case "enter":
            case "exit":
                // Every script on Player gets the message with the named object's first Collider,
                // or null if it has none.
                Find("Player").SendMessage(w[0] == "enter" ? "OnTriggerEnter" : "OnTriggerExit", Find(w[1]).GetComponent<Collider>());
                break;
            case "wait":
                // The frame count is the time divided by deltaTime and rounded, so wait 1 runs 50
                // frames and wait 0.1 runs 5.
                for (int i = 0; i < Math.Round(F(w[1]) / Time.deltaTime); i++)
                {
                    Engine.Frame();
                }
                return;
            case "show":
                // Objects print in creation order with their world position and rotation, followed
                // only by the values their components have.
                foreach (var o in Engine.objects.Where(o => o.activeInHierarchy))
                {
                    // ?. turns a missing component into null and the filter below drops it, so a
                    // plain object prints just its name and pose.
                    var shown = new object[] { o.GetComponent<TextMesh>()?.text, o.GetComponent<Text>()?.text, o.GetComponent<Text>()?.color, o.GetComponent<SpriteRenderer>()?.sprite?.name, o.GetComponent<Image>()?.sprite?.name, o.GetComponent<Slider>()?.value };
                    Console.WriteLine(string.Join(" ", new object[] { o.name, o.transform.position, o.transform.rotation }.Concat(shown.Where(s => s != null))));
                }
                return;
            case null:
                return;
            default:
                Console.WriteLine("Unknown command: " + w[0]);
                return;
        }
        Engine.Frame();
    }

    /// <summary>
    /// Only active objects in the current scene are found; assets and hidden menus give an
    /// ArgumentException.
    /// </summary>
    static GameObject Find(string name) => GameObject.Find(name) ?? throw new ArgumentException("no active object " + name);
    /// <summary>
    /// Digits become Alpha keys and names match without regard to case, so 1 gives Alpha1 and w
    /// gives W; F1 starts with a letter and stays F1.
    /// </summary>
    static KeyCode Key(string k) => Enum.Parse<KeyCode>(char.IsDigit(k[0]) ? "Alpha" + k : k, true);
    /// <summary>
    /// Invariant culture keeps 0.5 meaning one half whatever the machine's locale.
    /// </summary>
    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);
}
