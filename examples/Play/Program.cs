// The host: it does Unity's part for the game's scripts on the stand-ins in stubs/. It registers the
// prefabs and builds the scenes in code, reads typed commands and prints the screen as text.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using FairyGUI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Play
{
    /// <summary>
    /// All state here is static and lasts for the whole process. Begin runs first. Then Apply and
    /// Screen take turns, and each Apply ends with two seconds of frames.
    /// </summary>
    public static class Host
    {
        /// <summary>
        /// Set by the first Register. Later Begin calls then reuse the prefabs and scene builders
        /// made that time, instead of registering them twice.
        /// </summary>
        static bool registered;
        /// <summary>
        /// Maps each menu command to the name of the child clicked in the topmost window's content
        /// pane. Apply reaches this lookup only for these four words, so the indexer always finds a
        /// key.
        /// </summary>
        static readonly Dictionary<string, string> menuButtons = new Dictionary<string, string> {
            { "start", "n3" }, { "reset", "n8" }, { "exit", "n9" }, { "ad", "n10" } };
        /// <summary>
        /// Maps a sprite-name prefix to its board character, looked up by Cell. Every sprite that
        /// can land on the board must have a name that starts with one of these keys.
        /// </summary>
        static readonly Dictionary<string, char> cells = new Dictionary<string, char> {
            { "hongtu", '#' }, { "background", '.' }, { "role", 'P' }, { "yuanqiu", 'B' }, { "huangtu", 'E' },
            { "men", 'D' }, { "jianci", '^' }, { "kaiguan", 'S' }, { "jiguanzhuan_001", 'G' }, { "jiguanzhuan_002", 'g' } };

        /// <summary>
        /// Prints the menu after its first two seconds, then handles one command per input line.
        /// The loop ends at end of input, or once a quit command has set Engine.quit; that flag is
        /// checked before the next line is read.
        /// </summary>
        public static void Main()
        {
            Begin();
            Engine.Run(2);
            Console.WriteLine(Screen());
            string line;
            while (!Engine.quit && (line = Console.ReadLine()) != null)
            {
                Apply(line.Trim());
                Console.WriteLine(Screen());
            }
        }

        /// <summary>
        /// Loads the menu, scene 0, on a fresh engine at the next frame.
        /// </summary>
        public static void Begin()
        {
            Register();
            Engine.Reset();
            // GRoot.inst is a static singleton whose window list is emptied here. A window from an
            // earlier run is then neither drawn by Screen nor clicked by menu commands.
            GRoot.inst.windows.Clear();
            SceneManager.LoadScene(0);
        }

        /// <summary>
        /// The prefabs and the scenes by build index, registered once, before anything loads.
        /// </summary>
        static void Register()
        {
            if (registered)
            {
                return;
            }
            registered = true;
            // Map has no sprite, so it gets no Collider2D and never appears on the printed board,
            // because Screen skips renderers without a sprite.
            Prefab("Map", null, "Untagged", 0);
            // Sorting orders decide what Screen prints when sprites share a cell. The player (2)
            // shows over a ball (1), and a ball shows over the door, spikes and the other order-0
            // pieces.
            Prefab("Player", "role", "Player", 2).AddComponent<PlayerMove>();
            Prefab("Men", "men_001", "Untagged", 0).AddComponent<StageComplete>();
            Prefab("Block", "yuanqiu_001", "Block", 1).AddComponent<BlockMove>();
            Prefab("JianCi", "jianci_001", "Untagged", 0).AddComponent<PlayerDie>();
            Prefab("KaiGuan", "kaiguan_001", "Untagged", 0).AddComponent<KaiGuan>();
            Prefab("JiGuan", "jiguanzhuan_002", "Untagged", 0).AddComponent<JiGuan>();
            Prefab("HuangTu", "huangtu_001", "Untagged", 0).AddComponent<HuangTu>();
            // Scenes 1 and 2 share one builder. Scene 3 holds only the RestartAll object, which is
            // what the again command looks for.
            Engine.RegisterScene(0, Menu);
            Engine.RegisterScene(1, Stage);
            Engine.RegisterScene(2, Stage);
            Engine.RegisterScene(3, () => new GameObject("RestartAll").AddComponent<RestartAll>());
        }

        /// <summary>
        /// Builds one template and registers it under Prefabs/&lt;name&gt; with its tag and sorting
        /// order. Its sprite comes from Textures/&lt;sprite&gt;. Only prefabs that have a sprite,
        /// apart from JiGuan and HuangTu, get a Collider2D.
        /// </summary>
        static GameObject Prefab(string name, string sprite, string tag, int sortingOrder)
        {
            var go = new GameObject(name);
            Resources.Register("Prefabs/" + name, go);
            go.tag = tag;
            var r = go.AddComponent<SpriteRenderer>();
            r.sortingOrder = sortingOrder;
            if (sprite != null)
            {
                r.sprite = Resources.Load<Sprite>("Textures/" + sprite);
                if (name != "JiGuan" && name != "HuangTu")
                {
                    go.AddComponent<Collider2D>();
                }
            }
            return go;
        }

        /// <summary>
        /// The menu scene makes just the ad and analytics objects. MapCreate.instance stays null
        /// there, so Screen prints no board.
        /// </summary>
        static void Menu()
        {
            new GameObject("AdsPlayer").AddComponent<AdsPlayer>();
            new GameObject("UmengManager").AddComponent<UmengManager>();
        }

        static void Stage()
        {
            var camera = new GameObject("Main Camera");
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            camera.AddComponent<AudioSource>();
            camera.AddComponent<CameraScaller>();

            var map = new GameObject("MapCreate");
            // The object stays inactive while its fields are filled. MapCreate's start-up code,
            // which Unity runs on activation, then finds maps and background already set.
            map.SetActive(false);
            var create = map.AddComponent<MapCreate>();
            create.maps = new GameObject("Maps");
            create.background = new GameObject("Background").AddComponent<SpriteRenderer>();
            // This order is below every prefab's, so any piece in a cell outranks the background
            // sprite in Screen.
            create.background.sortingOrder = -10;
            map.SetActive(true);

            var ui = new GameObject("UI");
            // Same pattern as the map: the four button objects are assigned before UIFUNCTION
            // starts.
            ui.SetActive(false);
            var buttons = ui.AddComponent<UIFUNCTION>();
            buttons.left = new GameObject("left");
            buttons.right = new GameObject("right");
            buttons.upOrDown = new GameObject("upOrDown");
            buttons.re = new GameObject("re");
            ui.SetActive(true);

            var stages = new GameObject("SelectStage");
            stages.AddComponent<Dropdown>();
            stages.AddComponent<SelectStage>();

            var themes = new GameObject("SelectStyle");
            // Themes get four fixed options, 1 to 4. The stage dropdown is given none here.
            themes.AddComponent<Dropdown>().AddOptions(new List<string> { "1", "2", "3", "4" });
            themes.AddComponent<SelectStyle>();
        }

        /// <summary>
        /// Applies one typed command as a player would, then runs 2 s of frames.
        /// </summary>
        public static void Apply(string command)
        {
            // An empty or all-space line leaves words empty, so FirstOrDefault gives null. No case
            // matches, and only the two seconds of frames run.
            string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            switch (words.FirstOrDefault())
            {
                case "start":
                case "reset":
                case "exit":
                case "ad":
                    // Menu buttons act only while a window shows; with none, the null-conditional
                    // skips the click.
                    GRoot.inst.windows.LastOrDefault()?.contentPane.GetChild(menuButtons[words[0]]).Click();
                    break;
                case "w":
                case "a":
                case "d":
                    // The key is down for exactly one frame. Input.GetKey sees it only during that
                    // Step, so one command is one press.
                    var key = words[0] == "w" ? KeyCode.W : words[0] == "a" ? KeyCode.A : KeyCode.D;
                    Engine.Hold(key, true);
                    Engine.Step();
                    Engine.Hold(key, false);
                    break;
                case "up":
                case "left":
                case "right":
                case "restart":
                    // Maps the command to the button object names that Stage creates: up becomes
                    // upOrDown, restart becomes re, and left and right stay as they are.
                    Press(words[0] == "up" ? "upOrDown" : words[0] == "restart" ? "re" : words[0]);
                    break;
                case "stage":
                case "theme":
                    var list = words[0] == "stage" ? Dropdown<SelectStage>() : Dropdown<SelectStyle>();
                    // The typed number is 1-based, so stage 3 selects index 2. Nothing changes if
                    // the number is missing, not numeric or out of range, or if there is no
                    // dropdown, as on the menu.
                    if (list != null && words.Length > 1 && int.TryParse(words[1], out int n) && n >= 1 && n <= list.options.Count)
                    {
                        list.value = n - 1;
                    }
                    break;
                case "again":
                    // Acts only where a RestartAll exists, which is scene 3.
                    UnityEngine.Object.FindObjectOfType<RestartAll>()?.LoadScene();
                    break;
                case "pause":
                case "resume":
                    Engine.Pause(words[0] == "pause");
                    break;
                case "quit":
                    // Sends OnApplicationQuit and sets Engine.quit. The frames below still run,
                    // and Main prints the screen once more before its loop stops.
                    Application.Quit();
                    break;
            }
            // Every command, an unknown one included, is followed by the same two seconds of
            // frames.
            Engine.Run(2);
        }

        /// <summary>
        /// Returns the Dropdown on the object that also carries T, since Stage puts each selector
        /// script next to its dropdown. Gives null when no T exists, such as on the menu.
        /// </summary>
        static Dropdown Dropdown<T>() where T : Component
        {
            return UnityEngine.Object.FindObjectOfType<T>()?.GetComponent<Dropdown>();
        }

        /// <summary>
        /// A press on an on-screen button, held one frame, then its release and click.
        /// </summary>
        static void Press(string name)
        {
            // An EventTriggerListener is found here too, because it derives from EventTrigger. If
            // the object or its trigger is missing, the press does nothing.
            var trigger = GameObject.Find(name)?.GetComponent<EventTrigger>();
            if (trigger == null)
            {
                return;
            }
            var data = new PointerEventData();
            trigger.OnPointerDown(data);
            // One frame passes between down and up, so code that watches the held state sees the
            // button down.
            Engine.Step();
            trigger.OnPointerUp(data);
            trigger.OnPointerClick(data);
        }

        /// <summary>
        /// The menu's buttons while it shows; on a stage its number, scene, orientation, stage list
        /// and board, a character a cell from the topmost sprite there.
        /// </summary>
        public static string Screen()
        {
            var text = new StringBuilder();
            // The last shown window is the one on top, and it is the only one listed.
            var menu = GRoot.inst.windows.LastOrDefault();
            if (menu != null)
            {
                text.AppendLine("menu:");
                for (int i = 0; i < menu.contentPane.numChildren; i++)
                {
                    // Lists only children that are components with a title text field, such as
                    // buttons. Each shows its title, plus a note when disabled.
                    var title = (menu.contentPane.GetChildAt(i) as GComponent)?.GetChild("title") as GTextField;
                    if (title != null)
                    {
                        var child = menu.contentPane.GetChildAt(i);
                        text.AppendLine("  " + child.name + " [" + title.text + "]" + (child.enabled ? "" : " (disabled)"));
                    }
                }
            }
            if (Engine.scene == 3)
            {
                text.AppendLine("the end: again");
            }
            // With no MapCreate, this is the menu or the end scene, and no board is drawn.
            if (MapCreate.instance == null)
            {
                return text.ToString();
            }
            var stages = Dropdown<SelectStage>();
            text.AppendLine("stage " + Data.GameData.CurStage + ", scene " + Engine.scene + ", " + UnityEngine.Screen.orientation);
            // Stage builds SelectStage alongside MapCreate, so stages exists whenever this line is
            // reached. The selected option prints in brackets.
            text.AppendLine("stages: " + string.Join(" ", stages.options.Select((s, i) => i == stages.value ? "[" + s + "]" : s)));
            // One slot per board cell, ArrayY rows by ArrayX columns, each holding the renderer
            // that wins that cell.
            var top = new SpriteRenderer[Data.GameData.ArrayY, Data.GameData.ArrayX];
            foreach (var r in Engine.FindAll<SpriteRenderer>().Where(r => r.sprite != null))
            {
                // Rows count down from StartY and columns right from StartX. Rounding puts a piece
                // that is mid-move in its nearest cell, and an exact half goes to the even index.
                // For example, with StartY 4 and OffsetY 1.5, y = 1 gives (4 − 1) / 1.5 = 2, the
                // third row.
                int row = (int)Math.Round((Data.GameData.StartY - r.transform.position.y) / Data.GameData.OffsetY);
                int col = (int)Math.Round((r.transform.position.x - Data.GameData.StartX) / Data.GameData.OffsetX);
                // Positions outside the grid are dropped. On equal sorting order, the renderer met
                // later wins, because of <=.
                if (row >= 0 && row < Data.GameData.ArrayY && col >= 0 && col < Data.GameData.ArrayX && (top[row, col] == null || top[row, col].sortingOrder <= r.sortingOrder))
                {
                    top[row, col] = r;
                }
            }
            for (int row = 0; row < Data.GameData.ArrayY; row++)
            {
                for (int col = 0; col < Data.GameData.ArrayX; col++)
                {
                    // A cell with no sprite prints as a space.
                    text.Append(top[row, col] == null ? ' ' : Cell(top[row, col].sprite.name));
                }
                text.AppendLine();
            }
            return text.ToString();
        }

        /// <summary>
        /// Takes the first key the sprite name starts with. A name that starts with none of the
        /// keys makes First throw InvalidOperationException.
        /// </summary>
        static char Cell(string sprite)
        {
            return cells.First(c => sprite.StartsWith(c.Key)).Value;
        }
    }
}
