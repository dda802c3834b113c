// The host's part: builds the scene that Unity would load, with blank placeholder art, and plays it
// from commands read from standard input, one status line a command.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MelneNix;
using UnityEngine;
using UnityEngine.UI;

public static class Game
{
    static readonly string[] GunNames = { "Pistol", "Revolver", "Carbine", "Shotgun", "Rifle", "SMG", "Magnum", "Musket", "Blaster", "Sniper", "Minigun", "Derringer" };
    static readonly int[] Weights = { 1, 2, 2, 4, 3, 2, 3, 4, 2, 5, 5, 1 };
    static readonly int[] FireRates = { 2, 1, 2, 1, 2, 3, 1, 1, 3, 1, 3, 2 };
    static readonly int[] Magazines = { 10, 6, 12, 5, 10, 25, 6, 4, 15, 5, 40, 8 };

    static HorizontalScrollSnap sSnap;

    static GameObject Make(string name, Transform parent, params Type[] components)
    {
        var go = new GameObject(name);
        go.transform.parent = parent;
        foreach (var type in components)
        {
            go.AddComponent(type);
        }
        return go;
    }

    static void AddItem(GameObject section, Item.eItemType type, Vector3 at, GameObject fx, Type extra)
    {
        var go = Make(type.ToString(), section.transform, extra, typeof(BoxCollider), typeof(Item));
        go.transform.localPosition = at;
        go.GetComponent<BoxCollider>().isTrigger = true;
        go.GetComponent<Item>().Type = type;
        go.GetComponent<Item>().FXPrefab = fx;
    }

    public static void Build()
    {
        Engine.Clear();
        // Prefabs are templates under an inactive holder, out of the frame loop.
        var prefabs = Make("Prefabs", null);
        prefabs.SetActive(false);

        var camera = Make("Main Camera", null, typeof(Camera));
        camera.GetComponent<Camera>().orthographicSize = 8;
        camera.transform.position = new Vector3(0, 0, -10);

        Make("SoundManager", null, typeof(SoundManager)).GetComponent<SoundManager>().SFXClips =
            new[] { new AudioClip { name = "coin" }, new AudioClip { name = "speed" } };
        Make("AdsManager", null, typeof(AdsManager));

        // Each Text, Image and Button field of UIManager gets a child of the panel its header names.
        var ui = Make("UIManager", null, typeof(UIManager)).GetComponent<UIManager>();
        var canvas = Make("Canvas", null).transform;
        ui.Menu = Make("Menu", canvas);
        ui.InGame = Make("InGame", canvas);
        ui.Pause = Make("Pause", canvas);
        ui.GameOver = Make("GameOver", canvas);
        ui.MessagePopup = Make("MessagePopup", canvas);
        var panels = new Dictionary<string, GameObject> { { "Main Menu", ui.Menu }, { "InGame", ui.InGame }, { "Pause", ui.Pause }, { "GameOver", ui.GameOver }, { "Popup group", ui.MessagePopup } };
        Transform panel = canvas;
        foreach (var f in typeof(UIManager).GetFields())
        {
            var header = f.GetCustomAttribute<HeaderAttribute>();
            if (header != null && panels.ContainsKey(header.header))
            {
                panel = panels[header.header].transform;
            }
            if (f.FieldType == typeof(Image[]))
            {
                f.SetValue(ui, Enumerable.Range(0, f.Name == "FireRateIcon" ? 3 : 5).Select(i => Make(f.Name + i, panel, typeof(Image)).GetComponent<Image>()).ToArray());
            }
            else if (f.FieldType.IsSubclassOf(typeof(Component)))
            {
                f.SetValue(ui, Make(f.Name, panel).AddComponent(f.FieldType));
            }
        }
        ui.FadeImage.transform.parent = canvas;
        ui.FadeImage.gameObject.SetActive(false);
        ui.Warning = Make("Warning", ui.InGame.transform);
        Make("WarningLeft", ui.Warning.transform, typeof(Image));
        Make("WarningRight", ui.Warning.transform, typeof(Image));
        foreach (var g in new[] { ui.InGame, ui.Pause, ui.GameOver, ui.MessagePopup })
        {
            g.SetActive(false);
        }

        // The gun carousel: gun i sits at content x (i + 0.5) * 100, so content x 116.5 centres gun 0.
        sSnap = Make("GunScroll", ui.Menu.transform, typeof(HorizontalScrollSnap)).GetComponent<HorizontalScrollSnap>();
        sSnap.ElementWidthSize = 100;
        var content = new GameObject("Content", typeof(RectTransform));
        content.transform.parent = sSnap.transform;
        content.transform.localPosition = new Vector3(116.5f, 0);
        sSnap.GetComponent<ScrollRect>().content = (RectTransform)content.transform;
        sSnap.GetComponent<ScrollRect>().vertical = false;

        var guns = new GameObject[GunNames.Length];
        for (int i = 0; i < guns.Length; i++)
        {
            var card = Make(GunNames[i], content.transform, typeof(GunUI)).GetComponent<GunUI>();
            card.transform.localPosition = new Vector3((i + 0.5f) * 100, 0);
            card.GunName = card.GunPrefab = GunNames[i];
            card.Weight = Weights[i];
            card.FireRate = FireRates[i];
            card.MaxBullet = Magazines[i];

            guns[i] = Make(GunNames[i], prefabs.transform, typeof(BoxCollider), typeof(HandGun));
            guns[i].layer = LayerMask.NameToLayer("Gun");
            guns[i].transform.position = new Vector3(0, -2);
            guns[i].GetComponent<BoxCollider>().size = new Vector3(2, 1, 1);
            guns[i].GetComponent<Rigidbody>().mass = Weights[i];
            var gun = guns[i].GetComponent<HandGun>();
            gun.MaxBullet = Magazines[i];
            gun.FireRate = FireRates[i];
            gun.Muzzle = Make("Muzzle", guns[i].transform).transform;
            gun.RecoilForce = 8 * Weights[i];
            gun.SpinForce = 2 * Weights[i];
            // Held muzzle down, so the recoil lifts the gun.
            gun.Muzzle.localPosition = new Vector3(1, -1);
            gun.SpotLight = Make("SpotLight", guns[i].transform, typeof(Light), typeof(GunSpotLight)).GetComponent<GunSpotLight>();
        }

        var bullet = Make("Bullet", prefabs.transform, typeof(Bullet), typeof(SpriteRenderer));
        bullet.GetComponent<SpriteRenderer>().size = new Vector3(0.3f, 0.3f, 1);
        Make("Light", bullet.transform, typeof(Light), typeof(BetterLightScript)).GetComponent<Light>().intensity = 8;

        // Two sections a pool, 16 and 20 high, each with a coin, a magazine, a spinning speed-up and
        // a torch that replays its flame.
        var fx = Make("PickupFX", prefabs.transform);
        var flame = Make("Flame", prefabs.transform);
        var map = Make("Map", null, typeof(Map)).GetComponent<Map>();
        var pools = new Dictionary<string, GameObject[]>();
        foreach (var pool in new[] { "Easy", "Normal", "Hard" })
        {
            pools[pool] = new GameObject[2];
            for (int k = 0; k < 2; k++)
            {
                float h = 16 + 4 * k;
                var section = pools[pool][k] = Make(pool + k, prefabs.transform);
                Make("MapSize", section.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().size = new Vector3(9, h, 1);
                AddItem(section, Item.eItemType.Gold, new Vector3(-2, 1 - h / 2), fx, typeof(Animator));
                AddItem(section, Item.eItemType.Bullet, new Vector3(3, 6 - h / 2), fx, typeof(SpriteRenderer));
                AddItem(section, Item.eItemType.SpeedBuff, new Vector3(0, h / 2 - 3), fx, typeof(BetterRotationScript));
                section.transform.GetChild(3).GetComponent<BetterRotationScript>().rotateVector = new Vector3(0, 0, 180);
                var torch = Make("Torch", section.transform, typeof(loopScript));
                torch.transform.localPosition = new Vector3(-3.5f, 0);
                torch.GetComponent<loopScript>().chosenEffect = flame;
            }
        }
        map.EasySection = pools["Easy"];
        map.NormalSection = pools["Normal"];
        map.HardSection = pools["Hard"];

        var state = Make("GameState", null, typeof(GameState)).GetComponent<GameState>();
        state.GunPrefabs = guns;
        state.BulletPrefab = bullet;
        state.CameraMoveSpeed = 5;
        state.MapGenerator = map;
    }

    static void Frames(int n)
    {
        for (int i = 0; i < n; i++)
        {
            Engine.Frame();
        }
    }

    public static string Command(string line)
    {
        var ui = SingletonMono<UIManager>.Instance;
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries).Concat(new[] { "", "" }).ToArray();
        string arg = words[1];
        switch (words[0])
        {
            case "click":
                var button = typeof(UIManager).GetField(arg)?.GetValue(ui) as Button;
                if (button == null || !button.gameObject.activeInHierarchy)
                {
                    return arg + " is not shown | " + Status();
                }
                button.onClick.Invoke();
                Engine.Frame();
                break;
            case "swipe":
                var content = sSnap.GetComponent<ScrollRect>().content;
                sSnap.PointerDown();
                content.localPosition += new Vector3(float.Parse(arg), 0);
                sSnap.EndDrap();
                for (float x = float.NaN; x != content.localPosition.x; Engine.Frame())
                {
                    x = content.localPosition.x;
                }
                break;
            case "hold":
            case "wait":
                Input.mouseHeld = words[0] == "hold";
                Frames(int.Parse(arg));
                Input.mouseHeld = false;
                break;
            case "net":
                Application.internetReachability = arg == "off" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
                break;
            case "ads":
                SingletonMono<AdsManager>.Instance.VideoReady = arg == "on";
                break;
            case "background":
                Engine.Send("OnApplicationPause", true);
                Engine.Send("OnApplicationFocus", false);
                break;
            case "quit":
                Engine.Send("OnApplicationQuit");
                break;
            default:
                return "unknown command: " + line;
        }
        return Status();
    }

    static int Lit(Image[] icons)
    {
        return icons.Count(i => i.color.Equals(Color.white));
    }

    public static string Status()
    {
        var ui = SingletonMono<UIManager>.Instance;
        var shown = new[] { ui.Menu, ui.InGame, ui.Pause, ui.GameOver }.Where(g => g.activeSelf).Select(g => g.name);
        var line = new List<string> { string.Join("+", shown), "coins " + ui.CoinText.text, ui.BestScoreText.text };
        if (ui.Menu.activeSelf)
        {
            line.Add($"gun {ui.SelectedGun} {ui.GunNameText.text} weight {Lit(ui.WeightIcon)} rate {Lit(ui.FireRateIcon)} bullets {ui.BulletNumText.text}");
            line.Add(ui.PlayButton.gameObject.activeSelf ? "Play" : ui.BuyButton_UseGold.gameObject.activeSelf ? "Buy: " + ui.BuyGoldCostText.text : "Ads: " + ui.ViewAdsTimeText.text);
        }
        if (ui.InGame.activeSelf || ui.Pause.activeSelf)
        {
            var gun = SingletonMono<GameState>.Instance.CurrentGun.transform.position.y;
            line.Add($"score {ui.Score.text} bullets {ui.BulletText.text} warning {(ui.Warning.activeSelf ? "on" : "off")} gun y {gun:0.0} camera y {Camera.main.transform.position.y:0.0}");
        }
        if (ui.Pause.activeSelf)
        {
            line.Add($"pause panel: {ui.PauseBestScoreText.text} coins {ui.PauseCoinText.text}");
        }
        if (ui.GameOver.activeSelf)
        {
            line.Add($"score {ui.GameOverScoreText.text} continue {(ui.AdsButtonContinue.gameObject.activeSelf ? "shown" : "hidden")} countdown {ui.CooldownImage.fillAmount * 30:0}s");
        }
        if (ui.MessagePopup.activeSelf)
        {
            line.Add($"popup \"{ui.MessagePopupText.text}\"");
        }
        return string.Join(" | ", line);
    }

    static void Main()
    {
        Build();
        Engine.Frame();
        Console.WriteLine(Status());
        string line;
        do
        {
            line = Console.ReadLine() ?? "quit";
            Console.WriteLine(Command(line));
        }
        while (line.Trim() != "quit");
    }
}
