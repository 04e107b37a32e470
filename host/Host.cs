// Хост вместо сцены и плеера Unity: строит сцену кодом, крутит кадры, читает касания из ввода
using System;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
    static readonly string[] colors = { "red", "orange", "yelow", "green", "blue", "blue2", "purple" };
    const string letters = "ROYGCBP";
    /// <summary>
    /// Words that Command accepts, each also the name of a button object made in BuildScene.
    /// </summary>
    static readonly string[] buttons = { "off", "on", "new", "quit", "ads", "leaders", "rate", "games" };
    static bool quit;

    static void Main()
    {
        // Subscribed before Start, so a quit raised during the first frames already stops the loop
        // below.
        Application.quitting += () => quit = true;
        Start();
        Console.WriteLine(Board());
        string line;
        // Runs until the game quits or standard input ends, since ReadLine returns null at end of
        // input; no board is printed after a quitting command.
        while (!quit && (line = Console.ReadLine()) != null)
        {
            Command(line);
            if (!quit)
            {
                Console.WriteLine(Board());
            }
        }
        // Only when input ran out without quitting does the GameManager get
        // OnApplicationPause(true), the message Unity sends when the app is paused.
        if (!quit)
        {
            GameObject.FindWithTag("GameManager").SendMessage("OnApplicationPause", true);
        }
    }

    //Запуск игры: сцена 0 и первые кадры
    public static void Start()
    {
        // Reset drops every object and queue left from an earlier run, so Start can be called
        // again on a fresh world.
        Player.Reset();
        SceneManager.scenes = new Action[] { BuildScene };
        // LoadScene only records the index, and BuildScene runs at the end of the first frame of
        // Run. Run keeps stepping frames, so the Start methods queued while building run before
        // Start returns.
        SceneManager.LoadScene(0);
        Player.Run();
    }

    //"X Y" касается клетки, слово нажимает кнопку
    public static void Command(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Two integers in 0..8 name a cell by column and row: "3 5" sends OnMouseDown to the
        // object tagged "35", the cell at x 3, y 5. Two words that are not such numbers fall
        // through to the unknown branch.
        if (words.Length == 2 && int.TryParse(words[0], out int x) && int.TryParse(words[1], out int y) && x >= 0 && x < 9 && y >= 0 && y < 9)
        {
            // touchCount is 1 only while OnMouseDown runs, so code reading Input.touchCount sees
            // the tap as a touch and sees no touch afterwards.
            Input.touchCount = 1;
            GameObject.FindWithTag(x + "" + y).SendMessage("OnMouseDown");
            Input.touchCount = 0;
        }
        else if (words.Length == 1 && Array.IndexOf(buttons, words[0]) >= 0)
        {
            // Find sees only active objects, so a hidden button gives null; both a hidden and a
            // non-interactable button are skipped without a message.
            Button button = GameObject.Find(words[0])?.GetComponent<Button>();
            if (button != null && button.interactable)
            {
                button.onClick();
            }
        }
        else
        {
            Console.WriteLine("unknown command: " + line + " (X Y or " + string.Join(", ", buttons) + ")");
        }
        // Frames run after every line, even an unknown one, so animations and coroutines started
        // by the tap finish before the board is printed, unless Run's 10-second limit is reached
        // first.
        Player.Run();
    }

    public static string Board()
    {
        GameManager gameManager = GameObject.FindWithTag("GameManager").GetComponent<GameManager>();
        StringBuilder board = new StringBuilder("   0 1 2 3 4 5 6 7 8\n");
        for (int y = 0; y < 9; y++)
        {
            board.Append(y + " ");
            for (int x = 0; x < 9; x++)
            {
                // Cells are stored column by column at index x*9+y, as in BuildScene, while
                // printed rows follow y; e.g. x 2, y 1 is index 19.
                GameObject cell = gameManager.massCell[x * 9 + y];
                BallScript ball = cell.GetComponentInChildren<BallScript>();
                BallNextScript next = cell.GetComponentInChildren<BallNextScript>();
                // Each cell takes two characters. The first is '*' before a ball whose Animator
                // has isTouch set, else a space. The second is the ball's capital letter, the
                // lower-case letter of a queued next ball, or '.' for an empty cell. A selected
                // green ball prints as "*G".
                board.Append(ball != null && ball.GetComponent<Animator>().GetBool("isTouch") ? '*' : ' ');
                board.Append(ball != null ? Letter(ball) : next != null ? char.ToLower(Letter(next)) : '.');
            }
            board.Append('\n');
        }
        board.Append("score " + gameManager.textScore.text + ", top " + gameManager.textTopScore.text);
        if (gameManager.panelGameOver.activeSelf)
        {
            board.Append("\nGAME OVER");
        }
        return board.ToString();
    }

    static char Letter(Component ball)
    {
        // Maps the sprite name to the letter at the same index, e.g. "blue" is index 4 and gives
        // 'C'. A sprite name not in colors gives index -1 and throws.
        return letters[Array.IndexOf(colors, ball.GetComponent<SpriteRenderer>().sprite.name)];
    }

    //Сцена 0, как её держит Unity
    public static void BuildScene()
    {
        // Templates are parented to this inactive object before their components are added, so
        // their Awake and Start never run and Find and FindWithTag skip them; copies made with
        // Instantiate are active under their new parent.
        GameObject prefabs = new GameObject("prefabs");
        prefabs.SetActive(false);
        GameObject[] massPref = new GameObject[7];
        GameObject[] massPrefPred = new GameObject[7];
        for (int i = 0; i < 7; i++)
        {
            // Ball and next-ball template share one Sprite, so Board gives both the same letter.
            Sprite sprite = new Sprite { name = colors[i] };
            massPref[i] = new GameObject(colors[i]);
            massPref[i].transform.SetParent(prefabs.transform);
            massPref[i].transform.localPosition = new Vector3(0f, 0f, -2f);
            massPref[i].AddComponent<BallScript>();
            massPref[i].AddComponent<Animator>();
            massPref[i].AddComponent<SpriteRenderer>().sprite = sprite;
            massPrefPred[i] = new GameObject(colors[i] + "Next");
            massPrefPred[i].transform.SetParent(prefabs.transform);
            massPrefPred[i].AddComponent<BallNextScript>();
            massPrefPred[i].AddComponent<SpriteRenderer>().sprite = sprite;
        }

        new GameObject("AdsManager").AddComponent<AdsManager>();
        new GameObject("PurchaseManager") { tag = "PurchManager" }.AddComponent<PurchaseManager>();
        GPSManager gpsManager = new GameObject("GPSManager").AddComponent<GPSManager>();
        gpsManager.btnLeads = Button("leaders", gpsManager.ShowLeaders);
        // Created with no handler because the AdsButtonClick that handles it can only be added to
        // the button's object once the button exists. It starts non-interactable, so the ads
        // command does nothing until that flag is set.
        Button ads = Button("ads", null);
        ads.gameObject.tag = "ADSButton";
        ads.interactable = false;
        ads.onClick = ads.gameObject.AddComponent<AdsButtonClick>().BuyPurchase;

        GameObject manager = new GameObject("GameManager") { tag = "GameManager" };
        // AddComponent runs GameManager's Awake at once, before the fields below are set. Its
        // Start runs in the next frame, after all of BuildScene, so only Start can rely on them.
        GameManager gameManager = manager.AddComponent<GameManager>();
        gameManager.findWayScript = manager.AddComponent<FindWayScript>();
        gameManager.findWayScript.gameManager = gameManager;
        manager.AddComponent<AudioSource>();
        gameManager.audioClips = new[] { new AudioClip { name = "line" }, new AudioClip { name = "select" }, new AudioClip { name = "send" } };
        gameManager.massPref = massPref;
        gameManager.massPrefPred = massPrefPred;
        gameManager.massCell = new GameObject[81];
        for (int x = 0; x < 9; x++)
        {
            for (int y = 0; y < 9; y++)
            {
                // Each cell is tagged with its digits, e.g. x 3, y 5 gives tag "35", index 32 and
                // position (3, 5). Command finds cells by that tag.
                GameObject cell = new GameObject("cell" + x + y) { tag = x + "" + y };
                cell.transform.localPosition = new Vector3(x, y, 0f);
                cell.AddComponent<CellScript>().gameManager = gameManager;
                cell.AddComponent<ParticleSystem>();
                gameManager.massCell[x * 9 + y] = cell;
            }
        }
        gameManager.panelBottom = new GameObject("panelBottom");
        gameManager.panelGameOver = new GameObject("panelGameOver");
        // Hidden at first; Board prints GAME OVER once it is active.
        gameManager.panelGameOver.SetActive(false);
        gameManager.textScore = new GameObject("textScore").AddComponent<Text>();
        gameManager.textTopScore = new GameObject("textTopScore").AddComponent<Text>();
        gameManager.buttonMute = Button("off", () => Mute(gameManager, true));
        gameManager.buttonMute2 = Button("on", () => Mute(gameManager, false));
        Button("new", gameManager.NewGame);
        Button("quit", gameManager.Quit);
        Button("rate", gameManager.OpenURL);
        Button("games", gameManager.OpenURLOtherGames);
    }

    //Кнопки звука: выключить или включить и показать другую кнопку
    static void Mute(GameManager gameManager, bool on)
    {
        gameManager.Mute(on);
        gameManager.buttonMute.gameObject.SetActive(!on);
        gameManager.buttonMute2.gameObject.SetActive(on);
    }

    static Button Button(string name, Action onClick)
    {
        // A root object named after the command word, so Command's Find by name reaches it.
        Button button = new GameObject(name).AddComponent<Button>();
        button.onClick = onClick;
        return button;
    }
}
