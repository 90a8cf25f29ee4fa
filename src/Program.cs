using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The host's part, in place of the engine's saved scene and player: builds the stage from the
/// scripts, then takes typed commands for the track buttons and the mouse, and prints what the
/// screen and the speakers would show.
/// </summary>
public static class Program
{
    const float frame = 1f / 60;

    public static GameController controller;
    public static AudioController audioController;
    public static SwipeDetect swiper;
    public static PerfoBar bar;

    static void Main()
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Load();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (Run(line))
                Console.WriteLine(Status());
            else
                Console.WriteLine("commands: track N (the button of track 0, 1 or 2), swipe DY (pixels, up when positive), wait S (seconds)");
        }
    }

    /// <summary>
    /// Registers the stage as scene 0, so that the reload at the end of a round builds it again,
    /// and loads it.
    /// </summary>
    public static void Load()
    {
        SceneManager.AddScene(0, BuildScene);
        SceneManager.LoadScene(0);
        Engine.Step(0);
    }

    /// <summary>
    /// What the scene would hold: the objects, their references and their inspector values. With
    /// five spectators a round lasts some tens of seconds.
    /// </summary>
    static void BuildScene()
    {
        swiper = new GameObject("SwipeDetect").AddComponent<SwipeDetect>();
        controller = new GameObject("GameController").AddComponent<GameController>();
        audioController = new GameObject("AudioController").AddComponent<AudioController>();
        bar = new GameObject("PerfoBar", typeof(RectTransform)).AddComponent<PerfoBar>();
        bar.gameObject.AddComponent<Image>();
        bar.controller = controller;
        swiper.controller = controller;
        swiper.audio = audioController;

        audioController.audioA = Source("AudioA");
        audioController.audioB = Source("AudioB");
        audioController.swiper = swiper;
        audioController.controller = controller;
        audioController.audioClips = new[] { Clip("Track0", 8), Clip("Track1", 6), Clip("Track2", 10) };
        audioController.startingClip = Clip("Intro", 4);
        audioController.Win = Clip("Win", 3);
        audioController.Lose = Clip("Lose", 3);
        audioController.minPitch = -6;
        audioController.maxPitch = 6;
        audioController.divisor = 200;
        audioController.pitchChangeFrame = 0.05f;
        audioController.pitchChangeSteps = 10;
        audioController.volumeChangeFrame = 0.05f;
        audioController.volumeChangeSteps = 20;

        controller.audioController = audioController;
        controller.totalPerformanceNeeded = 400;
        controller.victory = Banner("Victory");
        controller.lose = Banner("Lose");
        controller.flash = controller.victory.gameObject.AddComponent<Outline>();
        controller.flash.effectColor = new Color(1, 1, 0, 1);
        controller.gameOverTextSpeed = 10;
        controller.gameOverTextFrame = 0.02f;
        controller.finalY = 0;

        Sprite havingFun = new Sprite { name = "HavingFun" };
        Sprite bored = new Sprite { name = "Bored" };
        controller.spectators = new Spectator[5];
        for (int i = 0; i < controller.spectators.Length; i++)
        {
            GameObject body = new GameObject("Spectator" + i);
            body.transform.position = new Vector3(2 * i - 4, 0, 0);
            body.AddComponent<SpriteRenderer>();
            Spectator sp = body.AddComponent<Spectator>();
            sp.controller = controller;
            sp.havingFunSprite = havingFun;
            sp.boredSprite = bored;
            sp.appreciationThreshold = 0.5f;
            sp.jumpThreshold = 0.5f;
            sp.freqMultiplier = 1;
            sp.minimumFreq = 1;
            controller.spectators[i] = sp;
        }
    }

    //silent at the start, so that the first pick fades in
    static AudioSource Source(string name)
    {
        AudioSource source = new GameObject(name).AddComponent<AudioSource>();
        source.volume = 0;
        return source;
    }

    static AudioClip Clip(string name, float length)
    {
        return new AudioClip { name = name, length = length };
    }

    //starts below finalY, so that it rises
    static RectTransform Banner(string name)
    {
        RectTransform banner = (RectTransform)new GameObject(name, typeof(RectTransform)).transform;
        banner.anchoredPosition = new Vector2(0, -400);
        return banner;
    }

    /// <summary>
    /// Carries out one command: a track button, a swipe or a wait, in frames of 1/60 s. Any other
    /// line runs nothing and gives false.
    /// </summary>
    public static bool Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length != 2 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float value))
            return false;
        switch (words[0])
        {
            case "track" when value == 0 || value == 1 || value == 2:
                swiper.ChangeTrack((int)value);
                Engine.Step(frame);
                return true;
            case "swipe":
                Input.PressMouse(new Vector3(400, 300, 0));
                Engine.Step(frame);
                Input.ReleaseMouse(new Vector3(400, 300 + value, 0));
                Engine.Step(frame);
                return true;
            case "wait" when value >= 0:
                for (int i = Mathf.RoundToInt(value / frame); i > 0; i--)
                    Engine.Step(frame);
                return true;
        }
        return false;
    }

    static string Status()
    {
        int jumping = 0;
        foreach (Spectator sp in controller.spectators)
            if (sp.havingFun)
                jumping++;
        string state = "playing";
        if (controller.win)
            state = "won, banner at y " + controller.victory.anchoredPosition.y;
        else if (controller.lost)
            state = "lost, banner at y " + controller.lose.anchoredPosition.y;
        Color colour = bar.bar.color;
        return $"{Time.time,6:0.00}s track {controller.soundPlaying} | A {Playing(audioController.audioA)} | B {Playing(audioController.audioB)}"
            + $" | pitch {audioController.pitchVariationSemitone} now {audioController.currentPitchVariation:0.0} error {audioController.pitchError:0.0}"
            + $" | performance {controller.performance:0}/{controller.totalPerformanceNeeded} | bar ({colour.r:0.00}, {colour.g:0.00}, {colour.b:0.00}) top {bar.myTransf.offsetMax.y:0.0}"
            + $" | jumping {jumping}/{controller.spectators.Length} | {state}";
    }

    static string Playing(AudioSource source)
    {
        return $"{(source.isPlaying ? source.clip.name : "-")} {source.volume:0.00}";
    }
}
