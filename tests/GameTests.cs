/*
 * Drives the game through Game.Command text commands and checks the resulting status line, UI
 * components, save file and console output. Each test gets its own temporary save folder through
 * PERSISTENT_DATA_PATH, a reachable network and a console captured in mOutput, and then a scene
 * rebuilt by Restart. Tests that seed a save file write it first and call Restart again, so the
 * new build loads it. Run returns only the last command's status, so earlier commands in a call
 * only set the scene up. Dispose deletes the folder.
 */
using System;
using System.IO;
using System.Linq;
using MelneNix;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The game keeps static singletons, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests : IDisposable
{
    class Marker : MonoBehaviour
    {
    }

    /// <summary>
    /// xUnit makes a new instance for every test, so each test gets a fresh folder and saves never
    /// carry over between tests.
    /// </summary>
    private readonly string mSaveFolder = Directory.CreateTempSubdirectory().FullName;
    private readonly StringWriter mOutput = new StringWriter();

    static UIManager UI { get { return SingletonMono<UIManager>.Instance; } }
    static GameState State { get { return SingletonMono<GameState>.Instance; } }
    string SaveFile { get { return Path.Combine(mSaveFolder, "gamedata"); } }

    // Each test plays the start's scene with its own empty save folder.
    public GameTests()
    {
        // This must be set before Restart so that the build loads from and saves to this test's
        // folder.
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", mSaveFolder);
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        // Output is captured before the scene is built, so the sound and ads lines searched for
        // later include anything printed at startup.
        Console.SetOut(mOutput);
        Restart();
    }

    public void Dispose()
    {
        Directory.Delete(mSaveFolder, true);
    }

    static void Restart()
    {
        Game.Build();
        // The engine is stepped once after building, so a test starts from a scene that has
        // already run a frame.
        Engine.Frame();
    }

    static string Run(params string[] commands)
    {
        // Stays null when no command is given.
        string status = null;
        foreach (var command in commands)
        {
            status = Game.Command(command);
        }
        return status;
    }

    [Fact]
    public void Start_ShowsTheSavedGoldBestScoreAndVideos_AndTheWarningBlinks()
    {
        // The seed unlocks gun 0 and records one video for gun 1. Gun 1 needs 5 videos (see the
        // carousel test), so "4 Ads" remain after the restart loads it.
        File.WriteAllText(SaveFile, "{\"HighestScore\":40,\"Gold\":500,\"GunData\":{\"_keys\":[1],\"_values\":[\"1\"]},\"UnlockedList\":[0]}");
        Restart();
        Assert.EndsWith("Ads: 4 Ads", Run("swipe -100"));
        Assert.Contains("coins 500 | Bestscore 40", Game.Status());

        // The first Image under the warning must lose alpha within five seconds, which shows that
        // it is fading.
        var blink = UI.Warning.GetComponentsInChildren<Image>()[0];
        float alpha = blink.color.a;
        Run("wait 5");
        Assert.True(blink.color.a < alpha);
    }

    [Fact]
    public void Carousel_SnapsToTheSwipedGun_ClampsAtTheEnds_AndGrowsTheCentredCard()
    {
        var cards = UI.Menu.transform.Find("GunScroll").GetComponent<ScrollRect>().content;
        // A swipe of -100 moves one card on, to gun 1. That card is centred at scale 1.5 while gun
        // 0's card stays at 1.
        Assert.EndsWith("gun 1 Revolver weight 2 rate 1 bullets 6 | Ads: 5 Ads", Run("swipe -100"));
        Assert.Equal(1.5f, cards.GetChild(1).localScale.x);
        Assert.Equal(1f, cards.GetChild(0).localScale.x);

        // Oversized swipes clamp: +1000 stops at the first gun and -5000 at the last one, gun 11.
        Assert.EndsWith("gun 0 Pistol weight 1 rate 2 bullets 10 | Play", Run("swipe 1000"));
        Assert.EndsWith("gun 11 Derringer weight 1 rate 2 bullets 8 | Buy: 15000", Run("swipe -5000"));
    }

    [Fact]
    public void Buy_NeedsEnoughGold_ThenTakesTheCostUnlocksAndSaves()
    {
        // With 999 gold and gun 2 costing 1000, the purchase is refused and the gold is unchanged.
        // Adding 1 makes exactly 1000, so buying leaves 0.
        File.WriteAllText(SaveFile, "{\"Gold\":999,\"UnlockedList\":[0]}");
        Restart();
        Assert.EndsWith("Buy: 1000", Run("swipe -200", "click BuyButton_UseGold"));
        Assert.Contains("coins 999", Game.Status());

        Singleton<FlipGunDataManager>.Instance.AddGold(1);
        Assert.EndsWith("Play", Run("click BuyButton_UseGold"));
        Assert.Contains("\"Gold\":0", File.ReadAllText(SaveFile));
        Assert.Contains("\"UnlockedList\":[0,2]", File.ReadAllText(SaveFile));
    }

    [Fact]
    public void Videos_CountAcrossSaveAndLoad_UnlockAtTheNeed_AndNeedNetAndAVideo()
    {
        // With the network off the button gives a "No Internet" popup, and OK closes it. With the
        // network on but no video, "No Ads" shows and no video is played.
        Run("swipe -100", "net off");
        Assert.EndsWith("popup \"No Internet\"", Run("click ViewAdsButton_ToUnlock"));
        Assert.DoesNotContain("popup", Run("click MessageOkButton"));
        Assert.EndsWith("popup \"No Ads\"", Run("net on", "ads off", "click ViewAdsButton_ToUnlock"));
        Assert.DoesNotContain("ads: video", mOutput.ToString());

        // The one watched video is saved by "background" and survives Restart, still showing "4
        // Ads". Four more views reach the five that gun 1 needs.
        Assert.EndsWith("Ads: 4 Ads", Run("click MessageOkButton", "ads on", "click ViewAdsButton_ToUnlock", "wait 40", "background"));
        Restart();
        Assert.EndsWith("Ads: 4 Ads", Run("swipe -100"));
        for (int i = 0; i < 4; i++)
        {
            Run("click ViewAdsButton_ToUnlock", "wait 40");
        }
        Assert.EndsWith("Play", Game.Status());
        Assert.True(Singleton<FlipGunDataManager>.Instance.IsGunUnlocked(1));
    }

    [Fact]
    public void Run_FiresClimbsAndScores_ThenTheFallEndsIt()
    {
        // Holding for 30 frames fires from the 10-bullet pistol, lifts the gun and the camera, and
        // scores. The best score follows the score because the saved best starts at 0.
        Run("click PlayButton", "hold 30");
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<Bullet>());
        Assert.True(int.Parse(UI.BulletText.text) < 10);
        Assert.True(State.CurrentGun.transform.position.y > 0);
        Assert.True(Camera.main.transform.position.y > 3.2f);
        Assert.NotEqual("0", UI.Score.text);
        Assert.Equal("Bestscore " + UI.Score.text, UI.BestScoreText.text);
        Assert.NotEqual(UI.Bullets[0].color, UI.Bullets[4].color);

        // Without holding, 90 frames are enough for the fall to end the run.
        Assert.StartsWith("GameOver", Run("wait 90"));
    }

    [Fact]
    public void Gun_FiresOnlyUnpausedLoadedAndAfterItsInterval_AndThePauseKeepsItsMotion()
    {
        Run("click PlayButton");
        var gun = State.CurrentGun;
        var body = gun.GetComponent<Rigidbody>();
        // A run starts paused, and the gun cannot fire until the first hold.
        Assert.True(gun.IsPause());
        Assert.False(gun.CanFire());

        // One hold spends one bullet (10 to 9). Firing is then blocked until the interval passes,
        // which takes no more than six frames.
        Run("hold 1");
        Assert.Equal("9", UI.BulletText.text);
        Assert.False(gun.CanFire());
        Run("wait 6");
        Assert.True(gun.CanFire());

        // Pausing for ten frames must leave the position untouched. After Continue, the upward
        // speed is lower but by less than 1, which shows that motion resumed rather than reset.
        Vector3 velocity = body.velocity, position = gun.transform.position;
        Assert.StartsWith("Pause", Run("click InGamePauseButton", "wait 10"));
        Assert.Equal(position, gun.transform.position);
        Run("click ContinueButton");
        Assert.True(body.velocity.y < velocity.y && body.velocity.y > velocity.y - 1);

        // Out of the pickups' lane, so no magazine refills it.
        gun.transform.position = new Vector3(50, gun.transform.position.y);
        // Sixty frames of holding empty the magazine, which turns the warning on and stops firing.
        Run("hold 60");
        Assert.Contains("bullets 0 warning on", Game.Status());
        Assert.False(gun.CanFire());

        // Going home destroys the gun and removes every map section.
        Assert.StartsWith("Menu", Run("click InGamePauseButton", "click HomeButton"));
        Assert.True(gun == null);
        Assert.Equal(0, State.MapGenerator.transform.childCount);
    }

    [Fact]
    public void Pickups_PayOutOnce_WithTheirSoundAndEffect()
    {
        Run("click PlayButton");
        var gun = State.CurrentGun;
        var section = State.MapGenerator.transform.GetChild(0);
        var coin = section.Find("Gold");
        Assert.Equal("CoinRotate", coin.GetComponent<Animator>().state);
        // An inactive template holds a child with a Marker, and that child becomes the coin's
        // effect. The Marker therefore appears only once the pickup spawns a copy.
        var fx = new GameObject("Effect");
        fx.SetActive(false);
        new GameObject("Flash").AddComponent<Marker>().transform.parent = fx.transform;
        coin.GetComponent<Item>().FXPrefab = fx.transform.GetChild(0).gameObject;

        gun.transform.position = coin.position;
        Run("wait 1", "wait 1");
        // 925252525 is the fresh-save gold (see the saving test). One coin makes 925252526 even
        // over two frames, with exactly one coin sound.
        Assert.Contains("coins 925252526", Game.Status());
        Assert.Equal(1, mOutput.ToString().Split("sound: coin").Length - 1);
        Assert.True(coin == null);
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<Marker>());
        Run("wait 61");
        Assert.Null(UnityEngine.Object.FindObjectOfType<Marker>());

        // The hold spends one bullet, so the Bullet pickup's refill back to "10" is visible.
        Run("hold 1");
        gun.transform.position = section.Find("Bullet").position;
        Run("wait 1");
        Assert.Equal("10", UI.BulletText.text);

        var body = gun.GetComponent<Rigidbody>();
        float speed = body.velocity.y;
        gun.transform.position = section.Find("SpeedBuff").position;
        Run("wait 1");
        // The speed pickup must raise the upward speed by more than 5.
        Assert.True(body.velocity.y > speed + 5);
        Assert.Contains("sound: speed", mOutput.ToString());
    }

    [Fact]
    public void Map_SwitchesPoolsByScore_NeverRepeats_DropsOldSections_AndClearsAtTheEnd()
    {
        Run("click PlayButton");
        var map = State.MapGenerator.transform;
        Assert.StartsWith("Easy", map.GetChild(0).gameObject.name);

        // The camera is placed at 3.2 × 160 = 512 and 3.2 × 320 = 1024. After 60 frames the newest
        // section must come from the matching pool, neighbours must differ, and the oldest must
        // lie less than 24 below the camera.
        foreach (var (y, pool) in new[] { (3.2f * 160, "Normal"), (3.2f * 320, "Hard") })
        {
            Camera.main.transform.position = new Vector3(0, y, -10);
            Run("wait 60");
            var names = Enumerable.Range(0, map.childCount).Select(i => map.GetChild(i).gameObject.name).ToArray();
            Assert.StartsWith(pool, names.Last());
            Assert.All(Enumerable.Range(1, names.Length - 1), i => Assert.NotEqual(names[i - 1], names[i]));
            Assert.True(map.GetChild(0).position.y > y - 24);
        }

        // Skipping the game-over screen clears every section.
        Run("click TapToSkipButton");
        Assert.Equal(0, map.childCount);
    }

    [Fact]
    public void GameOver_ContinuesThreeTimesARun_AndEveryThirdLossShowsAnInterstitial()
    {
        Run("click PlayButton");
        // Each of the first three losses offers a continue, and the ad button returns the run to
        // play. The fourth loss in the same run hides the offer.
        for (int i = 0; i < 3; i++)
        {
            Assert.Contains("continue shown", Run("hold 1", "wait 90"));
            Assert.StartsWith("InGame", Run("click AdsButtonContinue", "wait 40"));
        }
        Assert.Contains("continue hidden", Run("hold 1", "wait 90"));
        Assert.StartsWith("Menu", Run("click TapToSkipButton"));

        // Two more losing runs follow. No interstitial is expected until the last one waits 910
        // frames and ends at the menu.
        Run("click PlayButton", "hold 1", "wait 90", "click TapToSkipButton", "click PlayButton", "hold 1", "wait 90");
        Assert.DoesNotContain("interstitial", mOutput.ToString());
        Assert.StartsWith("Menu", Run("wait 910"));
        Assert.Contains("ads: interstitial plays", mOutput.ToString());
    }

    [Fact]
    public void Saving_HappensInTheBackgroundAndOnQuit_AndTheNextStartLoadsIt()
    {
        // No save file exists before the first save, and a fresh game shows 925252525 gold.
        Assert.False(File.Exists(SaveFile));
        Assert.StartsWith("Menu | coins 925252525 | Bestscore 0 | gun 0 Pistol weight 1 rate 2 bullets 10 | Play", Game.Status());
        Singleton<FlipGunDataManager>.Instance.AddGold(5);
        // Going to the background writes the file: 925252525 + 5 = 925252530. Quitting saves the
        // next 5, so the restart loads 925252535.
        Run("background");
        Assert.Contains("\"Gold\":925252530", File.ReadAllText(SaveFile));

        Singleton<FlipGunDataManager>.Instance.AddGold(5);
        Run("quit");
        Restart();
        Assert.Contains("coins 925252535", Game.Status());

        // Fresh data holds no video counts, and walking them yields nothing.
        foreach (var entry in new FlipGunDataManager.FlipGunData().GunData)
        {
            Assert.Fail("fresh data holds " + entry);
        }
    }

    [Fact]
    public void Effects_SpotLightFlashes_BulletLightDies_BulletLeavesTheView_RotationSpins_LoopReplays()
    {
        // Right after the first shot the fade image is on and the spotlight sits mid-flash,
        // between 1 and 80.
        Run("click PlayButton", "hold 1");
        var spot = State.CurrentGun.SpotLight.GetComponent<Light>();
        Assert.True(UI.FadeImage.gameObject.activeSelf);
        Assert.InRange(spot.intensity, 1, 80);
        var bullet = UnityEngine.Object.FindObjectOfType<Bullet>();
        // A zero direction keeps the bullet in view, so its own light can be seen fading and then
        // being destroyed while the bullet lives on.
        bullet.SetDirection(Vector3.zero);
        var light = bullet.transform.GetChild(0).GetComponent<Light>();
        Run("wait 2");
        Assert.InRange(light.intensity, 0.1f, 7.9f);
        Run("wait 10");
        Assert.Equal(0, spot.intensity);
        Assert.True(light == null && bullet != null);
        // Sent sideways, the bullet leaves the camera's view and is destroyed.
        bullet.SetDirection(new Vector3(1, 0));
        Run("wait 10");
        Assert.True(bullet == null);
        Assert.False(UI.FadeImage.gameObject.activeSelf);

        // 180 degrees a second: a quarter turn in 15 frames.
        var speed = State.MapGenerator.transform.GetChild(0).Find("SpeedBuff");
        var before = speed.rotation;
        Run("wait 15");
        // A 90-degree turn about z gives a quaternion z of sin 45° ≈ 0.707, hence the range 0.69
        // to 0.72.
        Assert.InRange((Quaternion.Inverse(before) * speed.rotation).z, 0.69f, 0.72f);

        // The effect's parent is inactive, so only loopScript's copies carry a live Marker. With a
        // 0.5-second limit, the first copy must be gone after 16 frames, with a new one in its
        // place.
        var template = new GameObject("Template");
        template.SetActive(false);
        var effect = new GameObject("Effect");
        effect.transform.parent = template.transform;
        effect.AddComponent<Marker>();
        var loop = new GameObject("Torch").AddComponent<loopScript>();
        loop.chosenEffect = effect;
        loop.loopTimeLimit = 0.5f;
        Run("wait 1");
        var first = UnityEngine.Object.FindObjectOfType<Marker>();
        Run("wait 16");
        Assert.True(first == null);
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<Marker>());
    }

    [Fact]
    public void HorizonScrollSnap_SnapsAVerticalListToTheNearestElementAtOrAboveZero()
    {
        var list = new GameObject("List").AddComponent<HorizonScrollSnap>();
        list.ElementHeightSize = 100;
        var content = new GameObject("Content", typeof(RectTransform)).transform;
        content.parent = list.transform;
        list.GetComponent<ScrollRect>().content = (RectTransform)content;
        Run("wait 1");

        // With 100-unit elements, 260 snaps to the nearest step, 300. -80 is held at 0, the lowest
        // position allowed.
        foreach (var (from, to) in new[] { (260f, 300f), (-80f, 0f) })
        {
            content.localPosition = new Vector3(0, from);
            list.PointerDown();
            list.EndDrap();
            Run("wait 60");
            Assert.InRange(content.localPosition.y, to - 0.01f, to + 0.01f);
        }

        // With vertical scrolling off, ending a drag must leave the content at 260.
        list.GetComponent<ScrollRect>().vertical = false;
        content.localPosition = new Vector3(0, 260);
        list.EndDrap();
        Run("wait 10");
        Assert.Equal(260, content.localPosition.y);
    }
}
