/*
 * Tests a Lines-style board game by driving it through the host scene. Each test points persistent
 * data at its own temp folder and writes the binary save the game loads. It then sends touch and
 * button commands through Host.Command and checks board values, spawned ball objects, score text,
 * captured console output, and ad, store and sign-in state. The constructor resets the shared
 * static state before each test, and Dispose removes the folder. Tests run one at a time, so no
 * two tests touch these statics concurrently.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GoogleMobileAds.Api;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

//Игра через сцену хоста, каждый тест в своей папке данных
public class LinesTests : IDisposable
{
    /// <summary>
    /// Captures console writes; tests search it for messages such as "sound select" or "banner ad
    /// shown".
    /// </summary>
    readonly StringWriter output = new StringWriter();
    /// <summary>
    /// xUnit builds a new instance per test, so each test gets a fresh temp folder.
    /// </summary>
    readonly string folder = Directory.CreateTempSubdirectory().FullName;

    public LinesTests()
    {
        // Redirects persistent data so the save file and anything else the game writes land in
        // this test's folder.
        Application.persistentDataPath = folder;
        Console.SetOut(output);
        // These statics outlive a test, so ad ownership, purchase result, Play Games state and
        // volume are reset here to known values.
        AdsManager.check = false;
        UnityPurchasing.paid = false;
        PlayGamesPlatform.Instance = new PlayGamesPlatform();
        AudioListener.volume = 1;
    }

    public void Dispose()
    {
        // Recursive delete also removes the save and any other files the game wrote.
        Directory.Delete(folder, true);
    }

    /// <summary>
    /// Same file the game loads at start and the tests check after new game or quit.
    /// </summary>
    string save => Path.Combine(folder, "saveLines.chg");
    static GameManager game => GameObject.FindWithTag("GameManager").GetComponent<GameManager>();
    /// <summary>
    /// massCell is a flat list indexed x * 9 + y, so (2,3) is element 21.
    /// </summary>
    static GameObject Cell(int x, int y) => game.massCell[x * 9 + y];
    /// <summary>
    /// Counts cells with a placed ball object; Previews counts cells with a preview ball object
    /// instead.
    /// </summary>
    static int Balls => game.massCell.Count(c => c.GetComponentInChildren<BallScript>() != null);
    static int Previews => game.massCell.Count(c => c.GetComponentInChildren<BallNextScript>() != null);
    /// <summary>
    /// Selection is read from the "isTouch" bool on the Animator under the cell, so the cell must
    /// hold a ball.
    /// </summary>
    static bool Selected(int x, int y) => Cell(x, y).GetComponentInChildren<Animator>().GetBool("isTouch");
    static Button Button(string name) => GameObject.Find(name).GetComponent<Button>();

    static void Touch(int x, int y)
    {
        // A touch is sent to the host as the text command "x y".
        Host.Command(x + " " + y);
    }

    //Сохранение, которое читает LoadData; без previews три предв. шара в столбце 8
    void Start(int[,] balls, int[,] previews = null, int score = 0)
    {
        // With no previews given, three previews of colour 2 go to (8,0), (8,1) and (8,2).
        if (previews == null)
        {
            previews = new int[9, 9];
            previews[8, 0] = previews[8, 1] = previews[8, 2] = 2;
        }
        // Cast<int> walks a 2D array row by row, x outer and y inner. The file is therefore 81
        // ball ints, 81 preview ints, then the score: 163 little-endian ints, with the score at
        // byte 162 * 4 = 648.
        using (BinaryWriter writer = new BinaryWriter(File.Create(save)))
        {
            foreach (int value in balls.Cast<int>().Concat(previews.Cast<int>()).Append(score))
            {
                writer.Write(value);
            }
        }
        // Started only after the file is closed, so loading sees the complete save.
        Host.Start();
    }

    //Соседние клетки разного цвета: линий нет
    static int[,] FullBoard()
    {
        int[,] balls = new int[9, 9];
        for (int x = 0; x < 9; x++)
        {
            for (int y = 0; y < 9; y++)
            {
                // Colours run 1..7. Neighbours differ by 1 (along x), 2 (along y), 3 or 1
                // (diagonals) modulo 7, so no two adjacent cells match and no line can form.
                balls[x, y] = (x + 2 * y) % 7 + 1;
            }
        }
        return balls;
    }

    //Красный шар из (0,8) ставится первым в линию от (2,2) или (2,6)
    int[] MoveIntoLine(int length, int dx, int dy)
    {
        int[,] balls = new int[9, 9];
        // Up-diagonal lines start at y 6 so a six-ball line ends at y 1. Other lines start at y 2
        // and reach at most y 7, and x runs 2..7.
        int y0 = dy < 0 ? 6 : 2;
        // Starting at 1 leaves the line's first cell empty for the moved ball, so the line exists
        // only after the move.
        for (int i = 1; i < length; i++)
        {
            balls[2 + i * dx, y0 + i * dy] = 1;
        }
        // Colour 1 is red. (0,8) reaches (2,y0) around the line, which never touches column 0 or
        // row 8.
        balls[0, 8] = 1;
        Start(balls);
        Touch(0, 8);
        Touch(2, y0);
        // Returns the board values along the line after the move; 0 means the cell was cleared.
        return Enumerable.Range(0, length).Select(i => game.massPoleZnach[2 + i * dx, y0 + i * dy]).ToArray();
    }

    [Fact]
    public void NewGameHasThreeBallsThreePreviewsAndTopScore()
    {
        PlayerPrefs.SetInt("TopScore", 42);
        Host.Start();
        Assert.Equal(3, Balls);
        // Exactly three cells hold a colour 1..7, so previews are not counted as balls in the
        // board values.
        Assert.Equal(3, game.massPoleZnach.Cast<int>().Count(v => v >= 1 && v <= 7));
        Assert.Equal(3, Previews);
        Assert.Equal("0", game.textScore.text);
        Assert.Equal("42", game.textTopScore.text);
    }

    [Fact]
    public void TouchSelectsBallAndAnotherBallTakesSelection()
    {
        int[,] balls = new int[9, 9];
        balls[0, 0] = 1;
        balls[1, 0] = 2;
        Start(balls);
        Touch(0, 0);
        Assert.True(Selected(0, 0));
        Assert.Contains("sound select", output.ToString());
        Touch(1, 0);
        Assert.False(Selected(0, 0));
        Assert.True(Selected(1, 0));
    }

    [Fact]
    public void BallMovesToReachableCellOnly()
    {
        int[,] balls = new int[9, 9];
        balls[0, 0] = 1;
        balls[7, 8] = 3;
        balls[8, 7] = 4;
        Start(balls);
        Touch(0, 0);
        // (8,8) is closed in by (7,8) and (8,7), so the move is refused. The ball stays, and the
        // previews stay at three without turning into balls.
        Touch(8, 8);
        Assert.Equal(1, game.massPoleZnach[0, 0]);
        Assert.Null(Cell(8, 8).GetComponentInChildren<BallScript>());
        Assert.Equal(3, Previews);

        Touch(0, 0);
        // (0,4) is open along column 0, so this move succeeds.
        Touch(0, 4);
        Assert.Equal(0, game.massPoleZnach[0, 0]);
        Assert.Null(Cell(0, 0).GetComponentInChildren<BallScript>());
        Assert.Equal("red", Cell(0, 4).GetComponentInChildren<SpriteRenderer>().sprite.name);
        Assert.Contains("sound send", output.ToString());
    }

    [Fact]
    public void PathGoesAroundWallStepByStep()
    {
        int[,] balls = new int[9, 9];
        balls[0, 0] = 1;
        // Column 1 is walled for rows 0..7 with colours 2 and 3 alternating, so no line forms. The
        // path runs 8 steps down column 0, 2 across row 8 and 8 up column 2: 18 cells.
        for (int y = 0; y < 8; y++)
        {
            balls[1, y] = 2 + y % 2;
        }
        Start(balls);
        List<GameObject> way = new List<GameObject>();
        Assert.True(game.findWayScript.Find(0, 0, 2, 0, ref way));
        Assert.Equal(18, way.Count);
        GameObject previous = Cell(0, 0);
        foreach (GameObject cell in way)
        {
            // Cell tags are two digits "xy". Each step must move exactly one cell and pass only
            // through empty cells; the start cell is not in the list.
            Assert.Equal(1, Math.Abs(cell.tag[0] - previous.tag[0]) + Math.Abs(cell.tag[1] - previous.tag[1]));
            Assert.Equal(0, game.massPoleZnach[cell.tag[0] - '0', cell.tag[1] - '0']);
            previous = cell;
        }
        Assert.Same(Cell(2, 0), previous);
    }

    //Предв. шар в (4,4) становится шаром; в (0,1) его место занимает ход, а вместо него случайный шар
    [Theory]
    [InlineData(4, 4, 2)]
    [InlineData(0, 1, 1)]
    public void PreviewsBecomeBallsAfterMove(int x, int y, int colour)
    {
        int[,] balls = new int[9, 9];
        int[,] previews = new int[9, 9];
        balls[0, 0] = 1;
        previews[x, y] = 2;
        previews[5, 5] = 3;
        previews[6, 6] = 4;
        // For (0,1) the move lands on the preview cell, so it holds the moved colour 1. Either way
        // there are 1 moved + 3 new balls, and three fresh previews.
        Start(balls, previews);
        Touch(0, 0);
        Touch(0, 1);
        Assert.Equal(new[] { colour, 3, 4 }, new[] { game.massPoleZnach[x, y], game.massPoleZnach[5, 5], game.massPoleZnach[6, 6] });
        Assert.Equal(4, Balls);
        Assert.Equal(3, Previews);
    }

    [Fact]
    public void LineOfFiveIsClearedScoredAndGivesFreeMove()
    {
        // Completing a line clears it and spawns no balls, so the default previews stay previews.
        Assert.All(MoveIntoLine(5, 1, 0), v => Assert.Equal(0, v));
        Assert.Equal(0, Balls);
        Assert.Equal(3, Previews);
        Assert.Equal("10", game.textScore.text);
        Assert.Equal("10", game.textTopScore.text);
        Assert.Equal(10, PlayerPrefs.GetInt("TopScore"));
        Assert.Equal(10, PlayGamesPlatform.Instance.scores["YOUR_LEADERBOARD_ID"]);
        // (4,2) is the middle of the line x 2..6, and its particles take the red of colour 1.
        ParticleSystem particles = Cell(4, 2).GetComponent<ParticleSystem>();
        Assert.True(particles.isPlaying);
        Assert.Equal(new Color(1f, 0f, 0f, 1f), particles.main.startColor);
        Assert.Contains("sound line", output.ToString());
    }

    [Theory]
    [InlineData(0, 1)]
    [InlineData(1, 1)]
    [InlineData(1, -1)]
    public void LinesAreFoundInOtherDirections(int dx, int dy)
    {
        Assert.All(MoveIntoLine(5, dx, dy), v => Assert.Equal(0, v));
        Assert.Equal("10", game.textScore.text);
    }

    [Fact]
    public void RunOfFourStays()
    {
        // Four in a row is not cleared and scores nothing.
        Assert.All(MoveIntoLine(4, 1, 0), v => Assert.Equal(1, v));
        Assert.Equal("0", game.textScore.text);
    }

    [Fact]
    public void LineOfSixScoresEighteen()
    {
        // Five balls score 10 and six score 18.
        MoveIntoLine(6, 1, 0);
        Assert.Equal("18", game.textScore.text);
    }

    [Fact]
    public void FilledBoardEndsGameWithInterstitial()
    {
        int[,] balls = FullBoard();
        // One empty cell and no previews. Moving into it and spawning new balls leaves the board
        // full, which ends the game; later touches select nothing.
        balls[8, 8] = 0;
        Start(balls, new int[9, 9]);
        Touch(7, 8);
        Touch(8, 8);
        Assert.True(game.panelGameOver.activeSelf);
        Assert.False(game.panelBottom.activeSelf);
        Assert.Contains("interstitial ad shown", output.ToString());
        Touch(0, 0);
        Assert.False(Selected(0, 0));
    }

    [Fact]
    public void LoadedFullBoardIsGameOver()
    {
        // A loaded full board is over at once and accepts no moves.
        Start(FullBoard());
        Assert.True(game.panelGameOver.activeSelf);
        Assert.False(game.move);
    }

    [Fact]
    public void NewGameButtonDeletesSaveAndKeepsAdsAndSignIn()
    {
        int[,] balls = new int[9, 9];
        balls[0, 0] = 1;
        Start(balls, score: 50);
        // Kept so the new game can be shown to reuse the same banner rather than build a new one.
        BannerView banner = AdsManager.bannerAd;
        Host.Command("new");
        Assert.False(File.Exists(save));
        Assert.Equal("0", game.textScore.text);
        Assert.Equal(3, Balls);
        Assert.Equal(3, Previews);
        Assert.Same(banner, AdsManager.bannerAd);
        Assert.True(Button("leaders").interactable);
    }

    [Fact]
    public void QuitSavesBoardUnlessGameIsOver()
    {
        bool quit = false;
        Action onQuit = () => quit = true;
        Application.quitting += onQuit;
        int[,] balls = new int[9, 9];
        balls[0, 0] = 1;
        Start(balls, score: 7);
        // Deleted so the save found after quit must have been written by the quit itself.
        File.Delete(save);
        Host.Command("quit");
        byte[] saved = File.ReadAllBytes(save);
        Assert.True(quit);
        // The first int is balls[0,0]; int 162 is the score.
        Assert.Equal(1, BitConverter.ToInt32(saved, 0));
        Assert.Equal(7, BitConverter.ToInt32(saved, 162 * 4));

        // Quitting a game that is already over leaves no save behind.
        Start(FullBoard());
        Host.Command("quit");
        // Unsubscribed before the assert so the static event holds no handler from this test.
        Application.quitting -= onQuit;
        Assert.False(File.Exists(save));
    }

    [Fact]
    public void PausedGameResumesAtNextStart()
    {
        int[,] balls = new int[9, 9];
        balls[0, 0] = 1;
        Start(balls, score: 25);
        Touch(0, 0);
        Touch(3, 3);
        string board = Host.Board();
        // The pause saves the board, and the next start restores the same board and score.
        GameObject.FindWithTag("GameManager").SendMessage("OnApplicationPause", true);
        Host.Start();
        Assert.Equal(board, Host.Board());
        Assert.Equal("25", game.textScore.text);
    }

    [Fact]
    public void SoundOffIsKeptAfterRestart()
    {
        Host.Start();
        Host.Command("off");
        Assert.Equal(0, AudioListener.volume);
        // Volume is reset by hand, so only the stored mute setting can set it back to 0 on
        // restart.
        AudioListener.volume = 1;
        Host.Start();
        Assert.Equal(0, AudioListener.volume);
        Assert.False(game.buttonMute.gameObject.activeSelf);
        Assert.True(game.buttonMute2.gameObject.activeSelf);
        Host.Command("on");
        Assert.Equal(1, AudioListener.volume);
        Assert.Equal(0, PlayerPrefs.GetInt("Mute"));
        Assert.True(game.buttonMute.gameObject.activeSelf);
    }

    [Fact]
    public void LinkButtonsOpenStorePages()
    {
        Host.Start();
        Host.Command("rate");
        Host.Command("games");
        Assert.Contains("open https://play.google.com/store/apps/details?id=", output.ToString());
        Assert.Contains("open https://play.google.com/store/apps/dev?id=", output.ToString());
    }

    [Fact]
    public void BannerAndAdsButtonComeAfterStart()
    {
        Host.Start();
        Assert.True(AdsManager.bannerShow);
        Assert.Contains("banner ad shown", output.ToString());
        Assert.True(Button("ads").interactable);
    }

    [Fact]
    public void StoreDeclinesUnpaidPurchase()
    {
        Host.Start();
        Host.Command("ads");
        // An unpaid purchase is declined, so ownership stays false and the banner stays visible.
        Assert.False(AdsManager.check);
        Assert.True(AdsManager.bannerShow);
        Assert.Contains("PaymentDeclined", output.ToString());
    }

    [Fact]
    public void BoughtNoAdsHidesBanner()
    {
        Host.Start();
        UnityPurchasing.paid = true;
        Host.Command("ads");
        Assert.True(AdsManager.check);
        Assert.False(AdsManager.bannerShow);
        Assert.Contains("banner ad hidden", output.ToString());
    }

    [Fact]
    public void OwnedNoAdsShowsNoAds()
    {
        // Set before start, so ownership is known at load: no banner or interstitial, and the ads
        // button is disabled.
        UnityPurchasing.paid = true;
        Start(FullBoard());
        Assert.True(game.panelGameOver.activeSelf);
        Assert.DoesNotContain("ad shown", output.ToString());
        Assert.False(Button("ads").interactable);
    }

    [Fact]
    public void SignInReportsTopScoreToLeaderboard()
    {
        PlayerPrefs.SetInt("TopScore", 30);
        Host.Start();
        Assert.True(Button("leaders").interactable);
        Host.Command("leaders");
        // Signing in reports the stored top score to the leaderboard.
        Assert.Contains("YOUR_LEADERBOARD_ID 30", output.ToString());
    }

    [Fact]
    public void FailedSignInDisablesLeaderboard()
    {
        // A failed sign-in leaves the leaderboard button disabled.
        PlayGamesPlatform.Instance.signInFails = true;
        Host.Start();
        Assert.False(Button("leaders").interactable);
    }
}
