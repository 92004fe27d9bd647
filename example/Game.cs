// The host's part of the game: the scenes as Unity's Build Settings would hold them, the buttons
// that the menus offer, the commands a player types and the screen that a player sees.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using HedgehogTeam.EasyTouch;
using Ice.Box;
using Ice.EntryPoint;
using Ice.Models;
using Ice.UI;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Ice.Example
{
    /// <summary>
    /// Boot registers one scene builder per scene and runs frames; MainScene fills the buttons and
    /// menus lists that Do and Screen read, and each LevelScene sets shown for Grid. Boot therefore
    /// has to run before Do or Screen is used, and running it again clears both lists before the
    /// scenes rebuild them.
    /// </summary>
    public static class Game
    {
        // A level's map: # wall; < > ^ v wall with spikes on that side; M main box; c child box;
        // W wood box; X XBox; B BoomBox; o win point; l u r d change-direction tile; G teleport
        // gate (paired in order, leaving in Gates' directions); | endless line.
        public sealed class Map
        {
            /// <summary>
            /// Each character is one cell, and LevelScene places it at x = column, y = -row. Rows
            /// may differ in length. A space stays blank in Grid, while any other character, walls
            /// included, starts as '.' before the objects are drawn over it.
            /// </summary>
            public string[] Rows;
            /// <summary>
            /// Copied in order to MapController's ThreeStars, TwoStars, OneStars and ZeroStarStep,
            /// so it needs at least four entries or LevelScene throws.
            /// </summary>
            public int[] Stars;
            /// <summary>
            /// One entry for each G, in reading order (row by row, left to right). LevelScene
            /// throws if there are fewer entries than gates. The empty default lets a map without
            /// gates leave this unset.
            /// </summary>
            public CDirection[] Gates = new CDirection[0];
        }

        /// <summary>
        /// Map i is built by scene i + 2, since scenes 0 and 1 are the loading and main scenes, and
        /// LevelManager numbers it level i + 1. For example, Maps[4], the gate map, is scene 6 and
        /// level 5.
        /// </summary>
        public static readonly Map[] Maps =
        {
            new Map { Stars = new[] { 2, 3, 5, 7 }, Rows = new[]
            {
                "#######",
                "#M...c#",
                "#.....#",
                "#.....#",
                "#...oo#",
                "#######",
            } },
            new Map { Stars = new[] { 1, 2, 4, 6 }, Rows = new[]
            {
                "#########",
                "#M..W..<#",
                "#.......#",
                "#.......#",
                "#o......#",
                "#########",
            } },
            new Map { Stars = new[] { 6, 7, 9, 11 }, Rows = new[]
            {
                "#########",
                "#Mc..B#.#",
                "#.......#",
                "#.......#",
                "#..X....#",
                "#..o....#",
                "#########",
            } },
            new Map { Stars = new[] { 2, 3, 5, 7 }, Rows = new[]
            {
                "#########",
                "#M.W..d.#",
                "#.......#",
                "#.......#",
                "#.....o.#",
                "#.......#",
                "#########",
            } },
            new Map { Stars = new[] { 1, 2, 4, 6 }, Gates = new[] { CDirection.Left, CDirection.Right }, Rows = new[]
            {
                "##########",
                "#M..G....#",
                "#........#",
                "#........#",
                "#.G.....o#",
                "##########",
            } },
            new Map { Stars = new[] { 1, 2, 3, 4 }, Rows = new[]
            {
                " ###########################",
                "|M.........#......o........#",
                " ###########################",
            } },
        };

        /// <summary>
        /// Names are stored in lower case and can repeat across menus. "retry", "levels" and
        /// "previous" are on both Level complete and Game over, and Do takes the last active match,
        /// so Game over's button wins when both are shown.
        /// </summary>
        static readonly List<(GameObject menu, string name, Action click)> buttons = new List<(GameObject, string, Action)>();
        /// <summary>
        /// Screen lists the active menus in this registration order; view may be null, in which
        /// case the menu shows only its header and buttons.
        /// </summary>
        static readonly List<(GameObject menu, Func<string> view)> menus = new List<(GameObject, Func<string>)>();
        /// <summary>
        /// Set when a level scene is built and not cleared when the game leaves it, so Grid is
        /// guarded by the MapController check in Screen.
        /// </summary>
        static Map shown;

        // Launches the game in this process from scene 0, as a fresh start of the program.
        public static void Boot()
        {
            Engine.Reset();
            buttons.Clear();
            menus.Clear();
            Engine.Scenes.Add(LoadingScene);
            Engine.Scenes.Add(MainScene);
            // The foreach variable is fresh on each pass, so each lambda builds its own map and
            // not the last one.
            foreach (var map in Maps) Engine.Scenes.Add(() => LevelScene(map));
            Engine.Start();
            // Start builds scene 0 at once. The frames that follow run Start and Update and any
            // scene loads those request, until five quiet frames in a row, 3000 frames, or a quit.
            Engine.RunUntilStill();
        }

        // One command: a swipe, esc, or click NAME. Then frames run until the game is still.
        public static string Do(string command)
        {
            // The text splits at the first space only, so "click level 3" gives the verb "click"
            // and the name "level 3". Empty input gives the verb "" and ends in the help text.
            var words = command.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            var verb = words.Length > 0 ? words[0].ToLowerInvariant() : "";
            // Screen coordinates with y up, 200 pixels along each axis used. EasyTouch.Classify
            // calls a drag Left or Right only when |dx| > 2|dy|, so (200, 0) is Right and (-200,
            // 200) is UpLeft.
            var swipes = new Dictionary<string, Vector2>
            {
                ["left"] = new Vector2(-200, 0), ["right"] = new Vector2(200, 0), ["up"] = new Vector2(0, 200),
                ["down"] = new Vector2(0, -200), ["upleft"] = new Vector2(-200, 200), ["upright"] = new Vector2(200, 200),
                ["downleft"] = new Vector2(-200, -200), ["downright"] = new Vector2(200, -200),
            };
            // Only the difference between the two points is classified, so any start point gives
            // the same swipe.
            var centre = new Vector2(400, 300);
            if (swipes.TryGetValue(verb, out var drag))
            {
                // Run through Engine.Invoke, so an exception in a swipe handler is logged and the
                // command still returns the screen.
                Engine.Invoke(() => EasyTouch.Drag(centre, new Vector2(centre.x + drag.x, centre.y + drag.y)));
            }
            else if (verb == "esc")
            {
                // Frame clears Pressed at its end, so the key is down for exactly the next frame.
                Engine.PressKey(KeyCode.Escape);
            }
            else if (verb == "click" && words.Length == 2)
            {
                // Only buttons whose menu is active in the hierarchy are searched, and the name is
                // trimmed and lower-cased, so "click  Play " finds "play". With no match,
                // LastOrDefault gives a default tuple whose click is null.
                var button = buttons.LastOrDefault(b => b.menu.activeInHierarchy && b.name == words[1].Trim().ToLowerInvariant());
                if (button.click == null) return $"there is no '{words[1]}' button on the screen\n";
                Engine.Invoke(button.click);
            }
            else
            {
                // An unknown verb and a bare "click" both end here without running any frames.
                return "commands: left, right, up, down, upleft, upright, downleft, downright, esc, click NAME\n";
            }
            Engine.RunUntilStill();
            // Once the game asks to quit, RunUntilStill has already stopped and the screen is no
            // longer drawn.
            return Application.quitRequested ? "the game quits\n" : Screen();
        }

        // What a player sees: the level, the menus shown, and the sounds heard since the last look.
        public static string Screen()
        {
            var screen = new StringBuilder();
            // The grid appears only while a MapController instance is set and its object is active
            // in the hierarchy.
            if (MapController.Instance != null && MapController.Instance.gameObject.activeInHierarchy)
                screen.Append(Grid());
            foreach (var (menu, view) in menus.Where(m => m.menu.activeInHierarchy))
            {
                screen.Append($"[{menu.name}]");
                // Buttons are listed in the order MainScene registered them for this menu.
                var names = buttons.Where(b => b.menu == menu).Select(b => b.name).ToList();
                if (names.Count > 0) screen.Append(" buttons: ").Append(string.Join(", ", names));
                var text = view?.Invoke();
                // Text starting with a newline, such as Level select's one line per level, goes
                // under the header as it is. Other text follows " | ", for example "[HUD] buttons:
                // audio | sound on".
                if (!string.IsNullOrEmpty(text)) screen.Append(text.StartsWith('\n') ? "" : " | ").Append(text);
                screen.AppendLine();
            }
            if (AudioSource.Heard.Count > 0) screen.AppendLine("sounds: " + string.Join(", ", AudioSource.Heard));
            // Cleared after every look, so each sound appears on one screen only.
            AudioSource.Heard.Clear();
            return screen.ToString();
        }

        /// <summary>
        /// Draws the live objects onto the map's shape by rounding each position back to a cell,
        /// using row = -y and column = x. Tiles are drawn first and boxes last, so a box standing
        /// on a win point shows as the box. An object outside the rows is not drawn.
        /// </summary>
        static string Grid()
        {
            var cells = shown.Rows.Select(r => r.Select(c => c == ' ' ? ' ' : '.').ToArray()).ToArray();
            void Put(Component c, char symbol)
            {
                // Rounding makes a box partway through a slide show in the nearest cell; at (2.6,
                // -1.2) it appears at row 1, column 3.
                int row = (int)Math.Round(-c.transform.position.y), column = (int)Math.Round(c.transform.position.x);
                if (row >= 0 && row < cells.Length && column >= 0 && column < cells[row].Length) cells[row][column] = symbol;
            }
            foreach (var point in Object.FindObjectsOfType<WinPoint>()) Put(point, 'o');
            // The direction value indexes "lurd", the reverse of the (CDirection)"lurd".IndexOf
            // mapping that LevelScene uses, so a tile built from 'r' is drawn as 'r'.
            foreach (var tile in Object.FindObjectsOfType<ChangeDirection>()) Put(tile, "lurd"[(int)tile.Direction]);
            foreach (var gate in Object.FindObjectsOfType<TGate>()) Put(gate, 'G');
            foreach (var line in Object.FindObjectsOfType<EndLessLine>()) Put(line, '|');
            var counters = new List<string>();
            foreach (var box in Object.FindObjectsOfType<BoxBase>())
            {
                // Spike flags are tested left, right, up, then down. A ChildBox shows as M only if
                // it is BoxManager's MainBox, and any box type not named here falls through to
                // 'B'.
                char symbol = box switch
                {
                    WallBox wall => wall.LeftThrone ? '<' : wall.RightThrone ? '>' : wall.UpThrone ? '^' : wall.DownThrone ? 'v' : '#',
                    ChildBox child => child == BoxManager.Instance.MainBox ? 'M' : 'c',
                    WoodBox => 'W',
                    XBox => 'X',
                    _ => 'B',
                };
                Put(box, symbol);
                // Only XBox and BoomBox carry a count mesh; its text is printed after the box's
                // symbol, as "X 1".
                var count = (box as XBox)?.NumberCountDownMesh ?? (box as BoomBox)?.NumberCountDownMesh;
                if (count != null) counters.Add($"{symbol} {count.text}");
            }
            var grid = new StringBuilder($"level {Array.IndexOf(Maps, shown) + 1}\n");
            foreach (var row in cells) grid.AppendLine(new string(row));
            if (counters.Count > 0) grid.AppendLine("counters: " + string.Join(", ", counters));
            return grid.ToString();
        }

        /// <summary>
        /// The active flag is set after parenting, and activeInHierarchy also needs every ancestor
        /// active, so an inactive menu hides its children from the frames.
        /// </summary>
        static GameObject Make(string name, GameObject parent = null, bool active = true)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.parent = parent.transform;
            go.SetActive(active);
            return go;
        }

        /// <summary>
        /// Every menu starts inactive unless active is true, which is passed only for the Start
        /// menu.
        /// </summary>
        static GameObject Menu(string name, GameObject parent, bool active = false, Func<string> view = null)
        {
            var menu = Make(name, parent, active);
            menus.Add((menu, view));
            return menu;
        }

        /// <summary>
        /// Do lower-cases what the player types, so a name registered with capitals could never be
        /// clicked.
        /// </summary>
        static void Button(GameObject menu, string name, Action click) => buttons.Add((menu, name, click));

        /// <summary>
        /// Arguments come in pairs of a trigger and a method name. An odd count throws on the
        /// missing method name.
        /// </summary>
        static Animator Animate(GameObject go, params string[] triggerThenMethod)
        {
            var animator = go.AddComponent<Animator>();
            for (int i = 0; i < triggerThenMethod.Length; i += 2) animator.Events[triggerThenMethod[i]] = triggerThenMethod[i + 1];
            return animator;
        }

        static Text Label(GameObject parent, string name) => Make(name, parent).AddComponent<Text>();

        static void LoadingScene()
        {
            var scene = Make("Loading scene");
            scene.AddComponent<LoadingScene>().LoadingSlider = Make("Progress bar", scene).AddComponent<Slider>();
        }

        /// <summary>
        /// Builds scene 1. Several views are lambdas that read fields (controller.LoadingCanvas,
        /// audio.AudioButton, stars, window) assigned only after the lambda is made, which works
        /// because a view runs only when Screen is called.
        /// </summary>
        static void MainScene()
        {
            var game = Make("Game");
            var manager = game.AddComponent<GameManager>();
            // One Level per map, numbered from 1, with a thumb sprite named after that number.
            game.AddComponent<LevelManager>().Levels = Maps.Select((m, i) => new Level { LevelNumber = i + 1, LevelThumb = new Sprite($"thumb {i + 1}") }).ToArray();
            var audio = game.AddComponent<AudioManager>();
            AudioSource Source(string clip)
            {
                var source = game.AddComponent<AudioSource>();
                // A null clip leaves the source without one; only the sound effects source is made
                // that way.
                source.clip = clip == null ? null : new AudioClip(clip);
                return source;
            }
            audio.BackGroundMusicAudioSource = Source("music");
            audio.SoundEffectsAudioSource = Source(null);
            audio.SlideAudioSource = Source("slide");
            audio.BoxImpactAudioClip = new AudioClip("impact");
            audio.BoomCountDownAudioClip = new AudioClip("countdown");
            audio.BoomExplosionAudioClip = new AudioClip("explosion");
            audio.TeleportGateActiveAudioClip = new AudioClip("teleport");
            audio.WinningAudioClip = new AudioClip("win");
            audio.LoosingAudioClip = new AudioClip("lose");
            audio.OnSprite = new Sprite("sound on");
            audio.OffSprite = new Sprite("sound off");
            var resources = game.AddComponent<ResourceController>();
            // Prefabs are kept out of the scene, and Engine.Added skips objects marked as prefabs,
            // so components added here are not woken.
            resources.BoomAnimation = Engine.Prefab("Boom");
            resources.BoomAnimation.AddComponent<BoomAnimation>();
            Animate(resources.BoomAnimation, "", "Despawn");
            resources.SmokeEffect = Engine.Prefab("Smoke");
            resources.SmokeEffect.AddComponent<XBoxExplosion>();
            Animate(resources.SmokeEffect, "", "AutoDespawn");
            resources.ZeroStar = new Sprite("0 stars");
            resources.OneStar = new Sprite("1 star");
            resources.TwoStar = new Sprite("2 stars");
            resources.ThreeStar = new Sprite("3 stars");

            var ui = Make("UI");
            var controller = ui.AddComponent<UiController>();
            // The slider value is scaled to a whole percent: 0.5 shows as "50%".
            var loading = Menu("Loading", ui, view: () => $"{controller.LoadingCanvas.LoadingSlider.value * 100:0}%");
            controller.LoadingCanvas = loading.AddComponent<LoadingCanvas>();
            controller.LoadingCanvas.LoadingSlider = Make("Progress bar", loading).AddComponent<Slider>();
            controller.LoadingCanvas.LoadingCanvasRenderer = loading.AddComponent<CanvasRenderer>();

            var start = Menu("Start menu", ui, true);
            controller.StartMenu = start.AddComponent<StartMenu>();
            Button(start, "play", manager.StartGame);

            var levelButtons = new List<LevelButton>();
            // Each level line shows the thumb sprite's name while the Thumb object is active and
            // "locked" when it is not, followed by the star sprite's name. The leading newline
            // puts each level on its own line.
            var select = Menu("Level select", ui, view: () => string.Concat(levelButtons.Select(b =>
                $"\n  {b.LevelText.text}: {(b.LockImage.gameObject.activeSelf ? b.LockImage.sprite.name : "locked")}, {b.StarImage.sprite?.name}")));
            controller.LevelSelectMenu = select.AddComponent<LevelSelectMenu>();
            for (int i = 0; i < Maps.Length; i++)
            {
                var row = Make($"Level {i + 1}", select);
                var levelButton = row.AddComponent<LevelButton>();
                levelButton.LevelText = row.AddComponent<Text>();
                levelButton.LockImage = Make("Thumb", row).AddComponent<Image>();
                levelButton.StarImage = Make("Stars", row).AddComponent<Image>();
                // Buttons are made in map order, matching the numbers from 1 that
                // LevelSelectMenu.OpenMenu later gives by array index.
                Button(select, $"level {i + 1}", levelButton.OnLevelButtonClick);
                levelButtons.Add(levelButton);
            }
            controller.LevelSelectMenu.LevelButtons = levelButtons.ToArray();

            var hud = Menu("HUD", ui, view: () => audio.AudioButton.sprite?.name);
            controller.HudMenu = hud.AddComponent<HudMenu>();
            audio.AudioButton = Make("Audio", hud).AddComponent<Image>();
            Button(hud, "audio", audio.OnAudioButtonClick);

            var shadow = Make("Shadow", ui, false);
            var confetti = Make("Confetti", ui, false);
            // Declared before the view lambda so the lambda can capture it; it is filled in by the
            // assignment below.
            Animator stars = null;
            // Shows the last trigger set on the star animator; with none, LastOrDefault gives null
            // and the line reads "stars: ".
            var complete = Menu("Level complete", ui, view: () => "stars: " + stars.Triggers.LastOrDefault());
            var levelComplete = controller.LevelCompleteMenu = complete.AddComponent<LevelCompleteMenu>();
            // Shadow and Confetti are plain inactive objects, not menus, so Screen never lists
            // them.
            levelComplete.Shadown = shadow;
            levelComplete.Confetti = confetti;
            levelComplete.StarAnimator = stars = Animate(Make("Stars", complete));
            // Each Open or Close trigger is paired with the method named after it, and the pairs
            // are stored in the animator's Events.
            Animate(complete, "Open", "OnOpenAnimationCompleted", "Close", "OnCloseAnimationCompleted");
            Button(complete, "next", levelComplete.OnOpenNextLevelButtonClick);
            Button(complete, "previous", levelComplete.OnOpenPreviouLevelButtonClick);
            Button(complete, "retry", levelComplete.OnRetryButtonClick);
            Button(complete, "levels", levelComplete.OnOpenLevelMenuButtonClick);
            Button(complete, "quit", levelComplete.QuitGameButtonClick);

            var over = Menu("Game over", ui);
            var gameOver = controller.GameOverMenu = over.AddComponent<GameOverMenu>();
            Animate(over, "Close", "CloseAnimationCompleted");
            Button(over, "retry", gameOver.RetryGameButtonClick);
            Button(over, "levels", gameOver.LevelMenuButtonClick);
            Button(over, "previous", gameOver.OpenPreviouLevelButtonClick);

            // Has no buttons and no view, so when active it shows only its header.
            controller.InformationMenu = Menu("Information", ui).AddComponent<InformationMenu>();

            // Both dialogs register "yes" and "no". If both are open, Do picks the larger dialog's
            // buttons, since they are registered last.
            DialogeWindow Dialog(string name)
            {
                DialogeWindow window = null;
                var go = Menu(name, ui, view: () => $"{window.DialogeContent.text} ({window.ConfirmButtonText.text} / {window.CancelButtonText.text})");
                window = go.AddComponent<DialogeWindow>();
                window.DialogeContent = Label(go, "Content");
                window.ConfirmButtonText = Label(go, "Confirm");
                window.CancelButtonText = Label(go, "Cancel");
                Animate(go, "Close", "CloseAnimationComplete");
                Button(go, "yes", window.OnConfirmButtonClick);
                Button(go, "no", window.OnCancelButtonClick);
                return window;
            }
            controller.SmallDialogeWindow = Dialog("Small dialog");
            controller.LargerDialogeWindow = Dialog("Dialog");

            audio.BackGroundMusicAudioSource.Play();
        }

        // A level: the map object holds the camera, the box manager and every tile and box.
        static void LevelScene(Map level)
        {
            // Set before anything is built, so Grid draws this level as soon as the scene exists.
            shown = level;
            var map = Make("Map");
            var controller = map.AddComponent<MapController>();
            controller.ThreeStars = level.Stars[0];
            controller.TwoStars = level.Stars[1];
            controller.OneStars = level.Stars[2];
            controller.ZeroStarStep = level.Stars[3];
            var camera = Make("Main Camera", map);
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            var manager = Make("Box manager", map).AddComponent<BoxManager>();
            // The list must exist before the cell loop, because each 'o' adds to it.
            manager.WinPoint = new List<WinPoint>();
            var gates = new List<TGate>();
            for (int row = 0; row < level.Rows.Length; row++)
                for (int column = 0; column < level.Rows[row].Length; column++)
                {
                    // One unit per cell, with rows going down as y falls: the M at row 1, column 1
                    // sits at (1, -1). Grid reverses this mapping.
                    var at = new Vector3(column, -row);
                    T Put<T>(string name) where T : MonoBehaviour, new()
                    {
                        var go = Make(name, map);
                        go.transform.position = at;
                        return go.AddComponent<T>();
                    }
                    // Gives each box the layer, tag, collider, animator and destroyer priority
                    // that the box code reads. Walls, XBoxes and BoomBoxes get 3, wood boxes 2,
                    // child boxes 1.
                    T Box<T>(string name, string tag, int priority) where T : BoxBase, new()
                    {
                        var box = Put<T>(name);
                        box.gameObject.layer = LayerManager.BoxLayer;
                        box.tag = tag;
                        box.gameObject.AddComponent<BoxCollider2D>();
                        box.gameObject.AddComponent<Animator>();
                        box.DestroyerPriority = priority;
                        return box;
                    }
                    // A child object at the box's cell whose TextMesh text Grid prints as that
                    // box's counter.
                    TextMesh Count(BoxBase box)
                    {
                        var count = Make("Count", box.gameObject);
                        count.transform.position = at;
                        count.AddComponent<MeshRenderer>();
                        return count.AddComponent<TextMesh>();
                    }
                    switch (level.Rows[row][column])
                    {
                        // Matches any of the five wall characters; '#' leaves all four spike flags
                        // false.
                        case var spike when "#<>^v".Contains(spike):
                            var wall = Box<WallBox>("Wall", "Untagged", 3);
                            wall.LeftThrone = spike == '<';
                            wall.RightThrone = spike == '>';
                            wall.UpThrone = spike == '^';
                            wall.DownThrone = spike == 'v';
                            break;
                        case 'M':
                            // If a map had several M cells, the last one in reading order would
                            // become MainBox.
                            manager.MainBox = Box<ChildBox>("Main box", "ChildBox", 1);
                            break;
                        case 'c':
                            Box<ChildBox>("Child box", "ChildBox", 1);
                            break;
                        case 'W':
                            Box<WoodBox>("Wood box", "WoodBox", 2);
                            break;
                        case 'X':
                            var xBox = Box<XBox>("XBox", "Untagged", 3);
                            xBox.NumberCountDownMesh = Count(xBox);
                            xBox.NumberCountDownMeshMeshRenderer = xBox.NumberCountDownMesh.GetComponent<MeshRenderer>();
                            xBox.CollisionLeft = 1;
                            break;
                        case 'B':
                            var boomBox = Box<BoomBox>("BoomBox", "Untagged", 3);
                            boomBox.NumberCountDownMesh = Count(boomBox);
                            boomBox.NumberCountDownMeshMeshRenderer = boomBox.NumberCountDownMesh.GetComponent<MeshRenderer>();
                            boomBox.CollisionLeft = 1;
                            break;
                        case 'o':
                            var point = Put<WinPoint>("Win point");
                            point.gameObject.AddComponent<Animator>();
                            manager.WinPoint.Add(point);
                            break;
                        case var turn when "lurd".Contains(turn):
                            Put<ChangeDirection>("Change direction").Direction = (CDirection)"lurd".IndexOf(turn);
                            break;
                        case 'G':
                            var gate = Put<TGate>("Gate");
                            // The count before adding is this gate's index. In map 5 the G at row
                            // 1 gets Left and the G at row 4 gets Right.
                            gate.Direction = level.Gates[gates.Count];
                            gates.Add(gate);
                            // The second gate of each pair links both ways, so gates 0 and 1, then
                            // 2 and 3, point at each other. An odd last gate is left without a
                            // partner.
                            if (gates.Count % 2 == 0)
                            {
                                gate.Gate = gates[gates.Count - 2];
                                gate.Gate.Gate = gate;
                            }
                            break;
                        case '|':
                            // A serialized private field, which Unity's scene loader would fill.
                            var line = Put<EndLessLine>("Endless line");
                            var type = typeof(EndLessLine).GetField("Type", BindingFlags.Instance | BindingFlags.NonPublic);
                            // The enum type is taken from the field itself, so the value is parsed
                            // by the name "Horizontal". The call throws if either the field or
                            // that name is missing.
                            type.SetValue(line, Enum.Parse(type.FieldType, "Horizontal"));
                            break;
                    }
                }
        }
    }
}
