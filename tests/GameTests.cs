/*
 * Drives the game through the same Program.Load and Program.Run that the console host uses, so
 * each assertion reads the state that typed commands would leave. xUnit builds a new GameTests for
 * each test, and its constructor reloads scene 0, dropping the previous test's objects and
 * coroutines, while the engine clock and frame count carry on. Tastes overwrites the spectators'
 * preferences so the meter moves by a known amount, and the tests then read controller, audio,
 * spectator and bar fields directly.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

//the engine stand-in is one static world
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test builds the scene with the start's own builder and drives it with the start's commands.
/// </summary>
public class GameTests
{
    //sums to 0, so the meter barely moves
    static readonly float[] neutral = { 1, 1, 1, -1.5f, -1.5f };

    /// <summary>
    /// Read through Program on each access, because a finished round reloads the scene and puts a
    /// new controller there.
    /// </summary>
    GameController controller => Program.controller;
    AudioController audio => Program.audioController;

    public GameTests()
    {
        Program.Load();
    }

    static void Run(string command)
    {
        // A command the host rejects fails the test instead of being skipped.
        Assert.True(Program.Run(command));
    }

    //every spectator's taste for all three tracks
    void Tastes(params float[] tastes)
    {
        // Fewer values than spectators leave the rest as they were; more than five would run past
        // the array and throw.
        for (int i = 0; i < tastes.Length; i++)
            controller.spectators[i].deGustibus = new[] { tastes[i], tastes[i], tastes[i] };
    }

    [Fact]
    public void A_round_starts_half_full_with_no_track_and_a_still_meter()
    {
        // A wait rounds to whole frames of 1/60 s, so 2 s is 120 steps, all with no track picked.
        Run("wait 2");
        Assert.Equal(-1, controller.soundPlaying);
        Assert.Equal(controller.totalPerformanceNeeded / 2, controller.performance);
        foreach (Spectator sp in controller.spectators)
        {
            Assert.Equal(3, sp.deGustibus.Length);
            Assert.Same(sp.boredSprite, sp.GetComponent<SpriteRenderer>().sprite);
        }
    }

    [Fact]
    public void The_first_pick_plays_the_intro_then_loops_the_track_and_a_later_pick_cross_fades()
    {
        Tastes(neutral);
        Run("track 1");
        Assert.Equal(1, controller.soundPlaying);
        Assert.Same(audio.startingClip, audio.audioB.clip);
        Assert.InRange(audio.audioB.volume, 0.01f, 0.99f);
        Run("wait 15");
        Assert.Same(audio.audioClips[1], audio.audioB.clip);
        Assert.True(audio.audioB.isPlaying && audio.audioB.loop);
        Assert.Equal(1, audio.audioB.volume);

        Run("track 2");
        Assert.Same(audio.audioClips[2], audio.audioA.clip);
        Assert.InRange(audio.audioA.volume, 0.01f, 0.99f);
        Assert.InRange(audio.audioB.volume, 0.01f, 0.99f);
        Run("wait 2");
        Assert.False(audio.audioB.isPlaying);
        Assert.Equal(1, audio.audioA.volume);
        Assert.InRange(audio.pitchVariationSemitone, audio.minPitch, audio.maxPitch);
        // Compared to four decimals: 3 semitones give about 1.189, 0 gives 1.
        Assert.Equal(Mathf.Pow(2, audio.pitchVariationSemitone / 12f), audio.audioA.pitch, 4);
    }

    [Fact]
    public void A_pick_during_the_intro_or_after_the_round_starts_no_song()
    {
        Tastes(neutral);
        Run("track 0");
        // Picked one frame after track 0, while the intro still plays.
        Run("track 1");
        Assert.False(audio.audioA.isPlaying);
        Assert.Same(audio.startingClip, audio.audioB.clip);

        Run("wait 6");
        Tastes(2.5f, 2.5f, 2.5f, 2.5f, 2.5f);
        Run("wait 1.8");
        Assert.True(controller.gameOver);
        AudioSource jingle = audio.audioCurrent;
        // A pick after the round must leave the jingle's source as it was.
        Run("track 2");
        Assert.Same(jingle, audio.audioCurrent);
        Assert.Same(audio.Win, jingle.clip);
    }

    [Fact]
    public void A_pick_during_a_cross_fade_loses_the_round()
    {
        Tastes(-0.1f, -0.1f, -0.1f, -0.1f, -0.1f);
        Run("track 0");
        Run("wait 6");
        Run("track 1");
        // One frame after track 1, while that cross-fade is still running.
        Run("track 2");
        Run("wait 0.2");
        Assert.True(controller.lost);
    }

    [Fact]
    public void Swipes_move_the_target_pitch_and_the_current_pitch_follows()
    {
        //atan(200 / divisor) · 2/π · maxPitch = 3
        Run("swipe 200");
        // The host presses at y 300 and releases at 500 a frame later; atan(1) is π/4, so the
        // ratio is 0.5 and half of maxPitch 6 gives 3.
        Assert.Equal(3, audio.pitchVariationSemitone);
        //a tenth of a semitone every 0.05 s
        Run("wait 0.5");
        // 0.5 s holds ten steps of a tenth, about 1 semitone.
        Assert.InRange(audio.currentPitchVariation, 0.85f, 1.15f);
        Run("wait 2");
        Assert.Equal(3, audio.currentPitchVariation);
        Assert.Equal(3, audio.pitchError);
        Assert.Equal(Mathf.Pow(2, 3 / 12f), audio.audioCurrent.pitch, 4);

        //atan(10) · 2/π · minPitch rounds to -6
        Run("swipe -2000");
        // Going from 3 to -3 shows the swipe's -6 is added to the target rather than replacing it.
        Assert.Equal(-3, audio.pitchVariationSemitone);
        Run("swipe 0");
        // A zero-length swipe still counts as down but leaves the target where it was.
        Assert.True(Program.swiper.SwipeDown);
        Assert.Equal(-3, audio.pitchVariationSemitone);
    }

    [Fact]
    public void The_meter_grows_with_liked_tastes_and_shrinks_with_disliked_ones_and_pitch_error()
    {
        Run("track 0");
        audio.pitchVariationSemitone = 0;
        audio.currentPitchVariation = 0;
        float before = controller.performance;
        Tastes(1, 1, 1, 1, 1);
        Run("wait 1");
        Assert.InRange(controller.performance - before, 45, 55);

        before = controller.performance;
        Tastes(-1, -1, -1, -1, -1);
        Run("wait 1");
        Assert.InRange(controller.performance - before, -55, -45);

        //the crowd alone would take about 0.2 off in 2 s, the pitch error about 1
        before = controller.performance;
        Tastes(neutral);
        audio.pitchVariationSemitone = 6;
        audio.currentPitchVariation = 6;
        Run("wait 2");
        // The window is centred on -0.2 - 1 = -1.2, with 0.4 either way.
        Assert.InRange(controller.performance - before, -1.6f, -0.8f);
    }

    [Theory]
    [InlineData(2.5f)]
    [InlineData(-2.5f)]
    public void A_full_bar_wins_an_empty_one_loses_and_the_scene_reloads(float taste)
    {
        bool win = taste > 0;
        // Kept because the reload replaces Program.controller; this round's objects stay readable
        // after they leave the engine.
        GameController round = controller;
        RectTransform banner = win ? round.victory : round.lose;
        Tastes(neutral);
        Run("track 0");
        Run("wait 6");
        Tastes(taste, taste, taste, taste, taste);
        Run("wait 1.8");
        Assert.Equal(win, round.win);
        Assert.Equal(!win, round.lost);
        Assert.All(round.spectators, sp => Assert.Equal(win ? 3 : -3, sp.deGustibus[0], 1));
        Assert.Same(win ? audio.Win : audio.Lose, audio.audioA.clip);
        Assert.InRange(audio.audioA.volume, 0.01f, 0.99f);
        // Banners start at -400, so this catches the banner partway up.
        Assert.InRange(banner.anchoredPosition.y, -399, round.finalY - 1);

        float alpha = round.flash.effectColor.a;
        Run("wait 0.4");
        // Over these 24 frames only the victory outline's alpha changes; after a loss it keeps its
        // value.
        Assert.Equal(win, alpha != round.flash.effectColor.a);

        Run("wait 1");
        Assert.Equal(round.finalY, banner.anchoredPosition.y);
        // A different controller means the scene was rebuilt.
        Assert.NotSame(round, controller);
        Assert.Equal(-1, controller.soundPlaying);
        Assert.Equal(controller.totalPerformanceNeeded / 2, controller.performance);
    }

    [Theory]
    [InlineData(0.25f, 0.5f, 0.5f, 0f)]
    [InlineData(0.75f, 0f, 0.5f, 0.5f)]
    [InlineData(1.5f, 0f, 0f, 1f)]
    [InlineData(-0.5f, 1f, 0f, 0f)]
    public void The_bar_runs_red_green_blue_with_the_performance_and_stays_in_range(float ratio, float r, float g, float b)
    {
        controller.performance = ratio * controller.totalPerformanceNeeded;
        Run("wait 0.1");
        Color colour = Program.bar.bar.color;
        Assert.Equal(new[] { r, g, b }, new[] { colour.r, colour.g, colour.b });
        // Ratio 0.25 gives -266.25, and 1.5 and -0.5 clamp to 0 and -355.
        Assert.Equal(-355 * (1 - Math.Clamp(ratio, 0, 1)), Program.bar.myTransf.offsetMax.y, 3);
    }

    [Fact]
    public void Tastes_decay_toward_zero_and_are_drawn_anew_once_all_are_spent()
    {
        Spectator sp = controller.spectators[0];
        sp.deGustibus = new[] { 1, -1, 0.0005f };
        //ten decay frames
        Run("wait 1");
        Assert.InRange(1 - sp.deGustibus[0], 9.5f * sp.decay, 10.5f * sp.decay);
        Assert.Equal(-sp.deGustibus[0], sp.deGustibus[1]);
        Assert.Equal(0.0005f, sp.deGustibus[2]);

        float[] spent = { 0.001f, -0.001f, 0 };
        // Cloned so that spent keeps the old values even if the spectator rewrites its array in
        // place.
        sp.deGustibus = (float[])spent.Clone();
        Run("wait 0.2");
        Assert.All(sp.deGustibus.Zip(spent), pair => Assert.NotEqual(pair.Second, pair.First));
    }

    [Fact]
    public void A_spectator_jumps_while_it_likes_the_track_playing_and_sulks_after()
    {
        Tastes(neutral);
        Run("track 0");
        Spectator fan = controller.spectators[0];
        SpriteRenderer look = fan.GetComponent<SpriteRenderer>();
        Assert.True(fan.havingFun);
        Assert.Same(fan.havingFunSprite, look.sprite);
        // In neutral spectators 0 to 2 like every track and 3 and 4 dislike them.
        Assert.False(controller.spectators[3].havingFun);
        float highest = fan.initialY;
        for (int i = 0; i < 30; i++)
        {
            // 0.02 s rounds to a single frame, so the loop samples 30 frames, half a second.
            Run("wait 0.02");
            Assert.InRange(fan.transform.position.y, fan.initialY, fan.initialY + fan.jumpThreshold);
            highest = Math.Max(highest, fan.transform.position.y);
        }
        Assert.True(highest > fan.initialY + 0.9f * fan.jumpThreshold);

        fan.deGustibus[0] = 0;
        Run("wait 0.5");
        Assert.False(fan.havingFun);
        Assert.Same(fan.boredSprite, look.sprite);
        Assert.Equal(fan.initialY, fan.transform.position.y, 2);
    }

    [Fact]
    public void NextGaussian_draws_have_the_asked_mean_and_standard_deviation()
    {
        float[] draws = new float[20000];
        for (int i = 0; i < draws.Length; i++)
            draws[i] = HelpingFunctions.nextGaussian(3, 2);
        double mean = draws.Average();
        // The mean's standard error is 2/√20000, about 0.014, so ±0.1 is about seven of them.
        Assert.InRange(mean, 2.9, 3.1);
        // Population standard deviation; its standard error is about 2/√40000 = 0.01, so ±0.1 is
        // ten.
        Assert.InRange(Math.Sqrt(draws.Average(d => (d - mean) * (d - mean))), 1.9, 2.1);
    }
}
