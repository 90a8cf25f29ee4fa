/*
 * Scores the act while a track is playing: each frame, every Spectator's taste for the selected
 * track adds to performance, and the audio pitch error subtracts from it. Performance starts
 * halfway to totalPerformanceNeeded; reaching that total wins and reaching zero loses. Either
 * ending sets every spectator's taste for the track to a fixed value, which their own Update acts
 * on. It then slides a banner up and reloads the scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameController : MonoBehaviour {

    public Spectator[] spectators;
    public int soundPlaying;
    public float performance;
    public float totalPerformanceNeeded;
    public AudioController audioController;
    public bool gameOver;
    public bool win;
    public bool lost;
    public RectTransform victory;
    public RectTransform lose;
    public Outline flash;
    public float gameOverTextSpeed;
    public float gameOverTextFrame;
    public float finalY;

    public float points = 10;
    public float pitchPenalty = 0.1f;


    // Use this for initialization
    void Start () {
        // A value of -1 means no track has been chosen yet, so Update scores nothing until
        // SwipeDetect.ChangeTrack sets an index.
        soundPlaying = -1;
        performance = totalPerformanceNeeded / 2;
    }
	
	// Update is called once per frame
	void Update () {
        if (soundPlaying != -1)
        {
            if (!gameOver)
            {
                foreach (Spectator sp in spectators)
                    performance += sp.deGustibus[soundPlaying] * points * Time.deltaTime - pitchPenalty * Mathf.Log(Mathf.Abs(1 + audioController.pitchError), 1 + audioController.maxPitch) * Time.deltaTime;

                if (performance >= totalPerformanceNeeded)
                {
                    gameOver = true;
                    win = true;
                    AllJump();
                }    

                if (performance <= 0)
                {
                    gameOver = true;
                    lost = true;
                    Loser();
                }
            }
        }
	}

    void AllJump ()
    {
        foreach (Spectator sp in spectators)
            sp.deGustibus[soundPlaying] = 3;
        StartCoroutine(MoveTextUp(victory));
        StartCoroutine(FlashText());
    }

    void Loser()
    {
        foreach (Spectator sp in spectators)
            sp.deGustibus[soundPlaying] = -3;
        StartCoroutine(MoveTextUp(lose));
    }

    IEnumerator MoveTextUp (RectTransform textToMove)
    {
        audioController.gameOver();
        do
        {
            float newY = Mathf.MoveTowards(textToMove.anchoredPosition.y, finalY, gameOverTextSpeed);
            textToMove.anchoredPosition = new Vector2(textToMove.anchoredPosition.x, newY);
            yield return new WaitForSeconds(gameOverTextFrame);
        }
        while (textToMove.anchoredPosition.y < finalY);
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    IEnumerator FlashText ()
    {
        while (true)
        {
            if (flash.effectColor.a == 1)
                flash.effectColor = new Color(flash.effectColor.r, flash.effectColor.g, flash.effectColor.b, 0.0f);
            else
                flash.effectColor = new Color(flash.effectColor.r, flash.effectColor.g, flash.effectColor.b, 1.0f);
            yield return new WaitForSeconds(20 * gameOverTextFrame);
        }
    }
}
