/*
 * Plays the music by cross-fading between two AudioSources, audioA and audioB, which take turns
 * through audioCurrent. startSong fades the playing source out and the other one in, picks a
 * random semitone offset, and plays either the pattern clip chosen by the controller or, the first
 * time, a starting clip. Update turns vertical swipes into changes of the target offset, and
 * pitchAdapt keeps easing the sounding pitch toward that target. gameOver does the same cross-fade
 * into a win or lose clip.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AudioController : MonoBehaviour
{
    public AudioSource audioA;
    public AudioSource audioB;
    /// <summary>
    /// Whichever of audioA or audioB is active; each song change flips it to the other source.
    /// </summary>
    public AudioSource audioCurrent;
    public SwipeDetect swiper;
    public GameController controller;
    public float minPitch;
    public float maxPitch;
    public float divisor;
    public int pitchVariationSemitone;
    public float currentPitchVariation;
    public bool firstPatternLoaded;
    public float pitchChangeFrame;
    public float pitchError;
    public float pitchChangeSteps;
    public float volumeChangeFrame;
    public float volumeChangeSteps;
    public AudioClip[] audioClips;
    public AudioClip startingClip;
    /// <summary>
    /// True while intro runs, so startSong ignores calls until the first pattern has started.
    /// </summary>
    private bool runningCoroutine;
    private bool runningFadeIn;
    /// <summary>
    /// Counts running fades of each kind, so a second overlapping fade can end the first one early.
    /// </summary>
    public int fadeInCoRunning;
    public int fadeOutCoRunning;


    //audios gameover
    public AudioClip Win;
    public AudioClip Lose;

    // Start is called before the first frame update
    void Start()
    {
        audioCurrent = audioA;
        firstPatternLoaded = false;
        runningCoroutine = false;

        StartCoroutine(pitchAdapt());
    }

    public void startSong()
    {
        //no execution of start song during coroutine or after gameover
        if (runningCoroutine || controller.gameOver)
            return;

        //fadeout of current music
        if (audioCurrent.isPlaying)
        {
            StopCoroutine(pitchAdapt());
            StartCoroutine(FadeOut(audioCurrent.GetComponent<AudioSource>()));
        }

        //change of audio source
        if (audioCurrent.GetInstanceID() == audioA.GetInstanceID())
            audioCurrent = audioB;
        else
            audioCurrent = audioA;

        //fadein of new music
        StartCoroutine(FadeIn(audioCurrent.GetComponent<AudioSource>()));

        //pitch variation between values
        pitchVariationSemitone = Mathf.RoundToInt(Random.value * (maxPitch - minPitch) + minPitch);
        currentPitchVariation = pitchVariationSemitone;

        //set the song at the current pitch
        audioCurrent.pitch = Mathf.Pow(2, pitchVariationSemitone / 12f);

        if (firstPatternLoaded)
        {
            audioCurrent.clip = audioClips[controller.soundPlaying];
            audioCurrent.Play();
        }
        else
        {
            StartCoroutine(intro ());
        }

        swiper.Click = false;
    }

    IEnumerator intro()
    {
        runningCoroutine = true;
        audioCurrent.clip = startingClip;
        audioCurrent.Play();

        // Looping is still off here, so the starting clip ends, isPlaying turns false and the wait
        // finishes.
        yield return new WaitWhile(() => audioCurrent.isPlaying) ;

        audioCurrent.clip = audioClips[controller.soundPlaying];
        audioCurrent.Play();

        firstPatternLoaded = true;

        //enable looping
        audioA.loop = true;
        audioB.loop = true;

        runningCoroutine = false;
        
    }

    IEnumerator FadeOut(AudioSource audioSource)
    {
        fadeOutCoRunning++;

        do
        {
            // Each step changes volume by 1/volumeChangeSteps. With 20 steps and a
            // volumeChangeFrame of 0.05, a full fade takes about one second.
            audioSource.volume -= 1 / volumeChangeSteps;
            yield return new WaitForSeconds(volumeChangeFrame);
        }
        while (audioSource.volume > 0 && fadeOutCoRunning < 2);

        audioSource.Stop();

        // A count above 1 means fades overlapped, and the controller's performance is set back to
        // 0.
        if(fadeOutCoRunning > 1)
            controller.performance = 0f;

        fadeOutCoRunning--;
    }

    IEnumerator FadeIn(AudioSource audioSource)
    {
        fadeInCoRunning++;

        do
        {
            audioSource.volume += 1 / volumeChangeSteps;
            yield return new WaitForSeconds(volumeChangeFrame);
        }
        while (audioSource.volume < 1 && fadeInCoRunning < 2);

        if (fadeInCoRunning > 1)
            controller.performance = 0f;

        fadeInCoRunning--;
    }

    // Update is called once per frame
    void Update()
    {
        if (swiper.SwipeUp)
        {
            // The arctangent scales swipe strength into a share from 0 up to (but not reaching) 1
            // of maxPitch. When intensity equals divisor, atan(1)·2/π is 0.5, so a maxPitch of 4
            // adds 2 semitones.
            pitchVariationSemitone += Mathf.RoundToInt(Mathf.Atan(Mathf.Abs(swiper.swipeIntensity)/divisor) * 2 / Mathf.PI * maxPitch);
        }

        if (swiper.SwipeDown)
        {
            // Same curve, scaled by minPitch, so a negative minPitch lowers the target.
            pitchVariationSemitone += Mathf.RoundToInt(Mathf.Atan(Mathf.Abs(swiper.swipeIntensity) / divisor) * 2 / Mathf.PI * minPitch);
        }
    }

    IEnumerator pitchAdapt()
    {
        while (true)
        {
            //La pitchError denota la distanza del pitch attuale dal pitch originale.
            pitchError = Mathf.Abs(currentPitchVariation);

            //Il pitch attuale si muove linearmente verso il target del pitch.
            currentPitchVariation = Mathf.MoveTowards(currentPitchVariation, pitchVariationSemitone, 1 / pitchChangeSteps);

            //Il pitch attuale viene passato alla variabile della funzione pitch utilizzando la formula dei semitoni.
            audioCurrent.pitch = Mathf.Pow(2, currentPitchVariation / 12);

            yield return new WaitForSeconds(pitchChangeFrame);
        }
    }

    public void gameOver()
    {
        StartCoroutine(FadeOut(audioCurrent.GetComponent<AudioSource>()));

        if (audioCurrent.GetInstanceID() == audioA.GetInstanceID())
            audioCurrent = audioB;
        else
            audioCurrent = audioA;

        //fadein of new music
        StartCoroutine(FadeIn(audioCurrent.GetComponent<AudioSource>()));

        if(controller.win)
            audioCurrent.clip = Win;
        else
            audioCurrent.clip = Lose;

        audioCurrent.Play();
    }


}
