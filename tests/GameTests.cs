/*
 * Tests each job of the game through play's own scenes, commands and frames, with input given as
 * a player would. The stand-in engine is static, so the tests run one at a time, and each seeds
 * the random numbers so that powerup drops fall the same way every run.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test loads a scene with Load, drives it only through Play.Do command strings, and reads the
/// result back from scene objects and from the Console text that Count searches.
/// </summary>
public class GameTests
{
    /// <summary>
    /// The HUD colours the powerup tests compare against: lit while an effect is in force, dim once
    /// it has ended.
    /// </summary>
    private static readonly Color lit = new Color32(245, 245, 245, 255), dim = new Color32(50, 50, 50, 255);
    /// <summary>
    /// xUnit makes a new instance for each test, so each test starts with an empty writer. A test
    /// that calls Load twice keeps adding to the same writer.
    /// </summary>
    private readonly StringWriter output = new StringWriter();

    /// <summary>
    /// A static constructor runs once, before the first test, so Play.Register is called once for
    /// the whole class.
    /// </summary>
    static GameTests()
    {
        Play.Register();
    }

    /// <summary>
    /// The level is either a scene index (0, 1) or a scene name ("Player1Wins"). Output is
    /// redirected before loading so the load's own lines are captured. Seeding with 1 makes the
    /// drops repeat from run to run. Axes are cleared because the engine is static and would
    /// otherwise keep a press from an earlier test.
    /// </summary>
    private void Load(object level)
    {
        Console.SetOut(output);
        UnityEngine.Random.InitState(1);
        Engine.axes.Clear();
        Engine.Load(level);
        Type("wait 0.02");
    }

    /// <summary>
    /// Commands run in order, each through Play.Do, as the strings a player would type.
    /// </summary>
    private static void Type(params string[] commands)
    {
        foreach (string command in commands) Play.Do(command);
    }

    /// <summary>Presses an axis for one frame; the next frames let a step settle.</summary>
    private static void Press(string axis)
    {
        Type(axis + " 1", "wait 0.04", axis + " 0", "wait 0.02");
    }

    private int Count(string line)
    {
        // A line matches only if it ends with a space and then the text. For example, "sound b"
        // matches "... sound b" but not "... sound bomb".
        return output.ToString().Split('\n').Count(l => l.EndsWith(" " + line));
    }

    private static T Find<T>(string name)
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    private static Vector3 At(string name)
    {
        return GameObject.Find(name).transform.position;
    }

    /// <summary>
    /// Returns the points of the LineRenderer on the ghost's first child, in order from 0 to
    /// numPositions - 1, so they can be compared with Movement.pos.
    /// </summary>
    private static Vector3[] Line(string ghost)
    {
        LineRenderer line = GameObject.Find(ghost).transform.GetChild(0).GetComponent<LineRenderer>();
        return Enumerable.Range(0, line.numPositions).Select(line.GetPosition).ToArray();
    }

    /// <summary>Drops that powerup next to player 1, who steps right onto it.</summary>
    private Powerups PickUp(string name)
    {
        // The prefab is placed at (-7,1,-9), the cell the movement test shows Player1 reaching
        // after one Horizontal step. First throws if no prefab has that name.
        Load(1);
        UnityEngine.Object.Instantiate(Find<GameManager>("GameManager").powerupPrefabs.First(p => p.name == name), new Vector3(-7, 1, -9), Quaternion.identity);
        Press("Horizontal");
        return Find<Powerups>("Player1");
    }

    [Fact]
    public void MenuHidesTitleDrawsSpectrumMutesPlaysAndQuits()
    {
        Load(0);
        Assert.NotNull(GameObject.Find("Title"));
        Type("key");
        Assert.Null(GameObject.Find("Title"));

        // The tone completes 100 cycles over its 2048 samples, so the highest of the 1024 spectrum
        // points is expected at index 100.
        Find<AudioSource>("Menu").clip = new AudioClip("tone", Enumerable.Range(0, 2048).Select(j => (float)Math.Sin(Math.PI * 100 * j / 1024)).ToArray());
        Type("wait 0.02");
        LineRenderer line = Find<LineRenderer>("Spectrum");
        Assert.Equal(100, Enumerable.Range(0, 1024).OrderByDescending(i => line.GetPosition(i).y).First());

        // Each Mute toggles the listener volume between 0 and 1.
        Type("Mute");
        Assert.Equal(0, AudioListener.volume);
        Type("Mute");
        Assert.Equal(1, AudioListener.volume);
        Type("Play");
        Assert.NotNull(GameObject.Find("Player1"));

        // Main reads "Quit" and then "show" from Console input. The test expects quit to be set
        // and no "Main Camera (" entry in the output.
        Console.SetIn(new StringReader("Quit\nshow\n"));
        Play.Main();
        Assert.True(Engine.quit);
        Assert.DoesNotContain("Main Camera (", output.ToString());
    }

    [Fact]
    public void MatchCountsDownAndSpawnsAWaveEachSecond()
    {
        Load(1);
        // 140 frames of 0.02 s cover 2.8 s. Recording lastWave after each frame and keeping the
        // distinct values must give 3 waves, with three "b" and three "s" sounds, and the clock
        // showing "1".
        Wave[] waves = Enumerable.Range(0, 140).Select(i => { Type("wait 0.02"); return GameManager.lastWave; }).Distinct().ToArray();
        Assert.Equal(3, waves.Length);
        Assert.Equal(3, Count("sound b"));
        Assert.Equal(3, Count("sound s"));
        Assert.Equal("1", Find<Text>("Time").text);
    }

    [Fact]
    public void PowerupsDropEveryFiveSecondsOnOddCells()
    {
        Load(1);
        // Sixteen seconds with a drop every five seconds gives drops at 5, 10 and 15, so three in
        // all.
        Type("wait 16");
        Powerup[] drops = Engine.scene.Select(o => o.GetComponent<Powerup>()).Where(p => p != null).ToArray();
        Assert.Equal(3, drops.Length);
        Assert.Equal(3, Count("sound p"));
        foreach (Powerup drop in drops)
        {
            Assert.Contains(drop.name, Play.powerupNames);
            Assert.Equal(drop.name + "(Clone)", drop.gameObject.name);
            Vector3 at = drop.transform.position;
            // C# % keeps the sign, so -7 % 2 is -1 and negative odd cells also pass.
            Assert.True(at.x % 2 != 0 && at.z % 2 != 0 && at.y == 1, at.ToString());
        }
    }

    [Fact]
    public void PlayersStepOnceAPressWithinTheArea()
    {
        Load(1);
        // Holding both inputs for 0.5 s must still move each player by one cell only, leaving a
        // single path point per player at y 0.05.
        Type("Horizontal 1", "2Vertical -1", "wait 0.5", "Horizontal 0", "2Vertical 0", "wait 0.02");
        Assert.Equal(new Vector3(-7, 1, -9), At("Player1"));
        Assert.Equal(new Vector3(9, 1, 7), At("Player2"));
        Assert.Equal(new[] { new Vector3(-7, 0.05f, -9) }, Find<Movement>("Player1").pos);
        Assert.Equal(new[] { new Vector3(9, 0.05f, 7) }, Find<Movement>("Player2").pos);

        // From x 19, a step to the right is expected to be refused.
        GameObject.Find("Player1").transform.position = new Vector3(19, 1, -9);
        Press("Horizontal");
        Assert.Equal(new Vector3(19, 1, -9), At("Player1"));
    }

    [Theory]
    [InlineData(2f)]
    [InlineData(-1f)]
    public void StepsAndTheirChecksBothFollowSpeed(float speed)
    {
        Load(1);
        Transform p1 = GameObject.Find("Player1").transform, p2 = GameObject.Find("Player2").transform;
        p1.GetComponent<Movement>().speed = speed;
        p2.GetComponent<Movement>().speed = speed;
        // The step is 2 * speed units: 4 with speed 2, and -2 with speed -1 (inverted).
        Vector3 start = new Vector3(1, 1, 1), across = new Vector3(2 * speed, 0, 0), along = new Vector3(0, 0, 2 * speed);
        foreach (Tuple<string, Transform, Transform, Vector3> step in new[] {
            Tuple.Create("Horizontal", p1, p2, across), Tuple.Create("Vertical", p1, p2, along),
            Tuple.Create("2Horizontal", p2, p1, across), Tuple.Create("2Vertical", p2, p1, along) })
        {
            step.Item2.position = start;
            // The other player is parked at (-11,1,-11), away from the path.
            step.Item3.position = new Vector3(-11, 1, -11);
            Press(step.Item1);
            Assert.Equal(start + step.Item4, step.Item2.position);

            step.Item2.position = start;
            // With the other player on the target cell the mover must stay put, so the blocking
            // check also scales with speed.
            step.Item3.position = start + step.Item4;
            Press(step.Item1);
            Assert.Equal(start, step.Item2.position);
        }
    }

    [Fact]
    public void AWaveRevealsEachPlayerNotInStealthThenGoes()
    {
        Load(1);
        Wave wave = GameManager.lastWave;
        // After 0.7 s only Player1's ghost is shown: it stands on Player1 and draws its path. The
        // stealthy Player2's ghost stays at the origin, and 0.5 s later the wave tests false.
        Find<Powerups>("Player2").inStealth = true;
        Press("Horizontal");
        Press("Vertical");
        Vector3[] path = Find<Movement>("Player1").pos.ToArray();
        Type("wait 0.7");
        Assert.Equal(At("Player1"), At("Player1Ghost"));
        Assert.Equal(path, Line("Player1Ghost"));
        Assert.Equal(Vector3.zero, At("Player2Ghost"));
        Type("wait 0.5");
        Assert.False(wave);
    }

    [Fact]
    public void LasersDestroyPowerupsAndWinThroughPlayersAndMirrors()
    {
        Load(1);
        GameObject.Find("Player2").transform.position = new Vector3(9, 1, -9);
        // Prefab 0 is expected to be Speed. It sits at (1,1,-9), between the players, who share
        // row z -9.
        UnityEngine.Object.Instantiate(Find<GameManager>("GameManager").powerupPrefabs[0], new Vector3(1, 1, -9), Quaternion.identity);
        Press("SHorizontal");
        Assert.Null(GameObject.Find("Speed(Clone)"));
        // Two quick presses give only one shoot sound. After 2.1 s a third press gives the second
        // one.
        Press("SHorizontal");
        Assert.Equal(1, Count("sound shoot"));
        Type("wait 2.1");
        Press("SHorizontal");
        Assert.Equal(2, Count("sound shoot"));
        Type("wait 1");
        Assert.Equal(1, Count("load Player1Wins"));
        Assert.Equal("laser", PlayerPrefs.GetString("weapon"));

        Load(1);
        GameObject.Find("Player2").transform.position = new Vector3(9, 1, -9);
        // Child 1 is the object the Mirror powerup switches on, so Player2's shot meets it and
        // Player2 wins.
        GameObject.Find("Player2").transform.GetChild(1).gameObject.SetActive(true);
        Press("SHorizontal");
        Type("wait 1");
        Assert.Equal(1, Count("load Player2Wins"));
        Assert.Equal("mirror", PlayerPrefs.GetString("weapon"));
    }

    [Fact]
    public void AShotRevealsTheShooter()
    {
        Load(1);
        Press("Horizontal");
        Press("2Vertical");
        Vector3[] path1 = Find<Movement>("Player1").pos.ToArray(), path2 = Find<Movement>("Player2").pos.ToArray();
        Press("SVertical");
        Press("2SHorizontal");
        Assert.Equal(At("Player1"), At("Player1Ghost"));
        Assert.Equal(path1, Line("Player1Ghost"));
        Assert.Equal(At("Player2"), At("Player2Ghost"));
        Assert.Equal(path2, Line("Player2Ghost"));
    }

    [Theory]
    [InlineData("Speed", 10)]
    [InlineData("Knife", 6)]
    [InlineData("Stealth", 10)]
    [InlineData("Mirror", 10)]
    public void TimedPowerupsLightTheirTextAndLastTheirTime(string name, int seconds)
    {
        Powerups powerups = PickUp(name);
        // Reads the field named by the lowercase name plus "Text", for example "Knife" gives
        // knifeText.
        Text hud = (Text)typeof(Powerups).GetField(name.ToLower() + "Text").GetValue(powerups);
        // The effect is speed 2 for Speed, inStealth for Stealth, child 0 active for Knife and
        // child 1 active for Mirror.
        Func<bool> inEffect = () => name == "Speed" ? powerups.GetComponent<Movement>().speed == 2
            : name == "Stealth" ? powerups.inStealth : powerups.transform.GetChild(name == "Knife" ? 0 : 1).gameObject.activeSelf;
        Assert.True(inEffect());
        Assert.Equal(lit, hud.color);
        Type("wait " + seconds);
        Assert.False(inEffect());
        Assert.Equal(dim, hud.color);
    }

    [Fact]
    public void InverterAndTrackerTakeEffectWhenWalkedOnto()
    {
        Powerups powerups = PickUp("Inverter");
        Assert.Equal(lit, powerups.inverterText.color);
        // About 0.26 s later the inverter has set speed to -1 and its text is dim again.
        Type("wait 0.26");
        Assert.Equal(-1, powerups.GetComponent<Movement>().speed);
        Assert.Equal(dim, powerups.inverterText.color);

        // Stealth keeps the waves away, so only the tracker moves the ghost.
        powerups = PickUp("Tracker");
        powerups.inStealth = true;
        Assert.Equal(lit, powerups.trackerText.color);
        // The ghost must sit on the player after 0.62 s and again after a step. After 12 s more
        // the tracker text dims.
        Type("wait 0.62");
        Assert.Equal(At("Player1"), At("Player1Ghost"));
        Press("Vertical");
        Type("wait 0.6");
        Assert.Equal(At("Player1"), At("Player1Ghost"));
        Type("wait 12");
        Assert.Equal(dim, powerups.trackerText.color);
    }

    [Fact]
    public void KnifeTouchingTheOtherPlayerWins()
    {
        PickUp("Knife");
        // This puts Player2 one cell to the right of Player1, who holds the knife at (-7,1,-9).
        GameObject.Find("Player2").transform.position = new Vector3(-5, 1, -9);
        Type("wait 1.1");
        Assert.Equal(1, Count("load Player1Wins"));
        Assert.Equal("knife", PlayerPrefs.GetString("weapon"));
    }

    [Fact]
    public void BombTicksExplodesAndLosesForThePlayerInTheBlast()
    {
        Powerups powerups = PickUp("Bomb");
        Assert.Equal(lit, powerups.bombText.color);
        // Within 2.6 s the bomb must tick ten times and explode once. Two seconds later Player2
        // wins, because Player1 stands in the blast.
        Type("wait 2.6");
        Assert.Equal(dim, powerups.bombText.color);
        Assert.Equal(10, Count("sound tictic"));
        Assert.Equal(1, Count("sound explosion"));
        Type("wait 2");
        Assert.Equal(1, Count("load Player2Wins"));
        Assert.Equal("random bomb in a random crate", PlayerPrefs.GetString("weapon"));
    }

    [Fact]
    public void WinScreenShowsTheWeaponAndRestartsAfterThreeSeconds()
    {
        // The win screen reads this stored weapon into its sentence.
        PlayerPrefs.SetString("weapon", "knife");
        Load("Player1Wins");
        Assert.Equal("Player 1 wins with the knife!", Find<Text>("Text").text);
        // A key pressed at 2.9 s must not restart yet. A key after 3 s loads a fresh match, whose
        // single "b" sound is counted.
        Type("key", "wait 2.9");
        Assert.Null(GameObject.Find("Player1"));
        Type("wait 0.1", "key", "wait 0.02");
        Assert.NotNull(GameObject.Find("Player1"));
        Assert.Equal(1, Count("sound b"));
    }
}
