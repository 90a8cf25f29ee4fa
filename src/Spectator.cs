/*
 * Models one audience member with one taste value for each of three tracks. The tastes start as
 * normal random draws and drift toward zero every decayFrame seconds. Once all three are within
 * decay of zero, they are drawn afresh. While the selected track's taste exceeds
 * appreciationThreshold, the sprite switches and the spectator hops at a speed set by how far the
 * taste clears the threshold.
 */
using System.Collections;
using System.Collections.Generic;
using Random = UnityEngine.Random;
using UnityEngine;

public class Spectator : MonoBehaviour {

    public float[] deGustibus;
    public float standardDeviation = 1;
    public float mean = 0;
    public float decay = 0.001f;
    public float decayFrame = 0.1f;
    public bool noTaste;
    public float appreciationThreshold;

    public GameController controller;
    public bool havingFun;

    public Sprite havingFunSprite;
    public Sprite boredSprite;

    public float jumpThreshold;

    public float initialY;
    Transform myTrans;
    public float timer;
    SpriteRenderer mySprite;

    public float freqMultiplier;
    public float minimumFreq;

	// Use this for initialization
	void Start () {
        deGustibus = new float[3];
        changeTastes();
        StartCoroutine(LoseTaste());
        myTrans = GetComponent<Transform>();
        initialY = myTrans.position.y;
        mySprite = GetComponent<SpriteRenderer>();
        mySprite.sprite = boredSprite;
    }

    IEnumerator LoseTaste ()
    {
        noTaste = true;

        // Values already within decay of zero are left as they are, so they never cross it;
        // noTaste stays true only if all three are in that range.
        if (deGustibus[0] > decay)
        {
            deGustibus[0] -= decay;
            noTaste = false;
        }
        if (deGustibus[1] > decay)
        {
            deGustibus[1] -= decay;
            noTaste = false;
        }
        if (deGustibus[2] > decay)
        {
            deGustibus[2] -= decay;
            noTaste = false;
        }

        if (deGustibus[0] < -decay)
        {
            deGustibus[0] += decay;
            noTaste = false;
        }
        if (deGustibus[1] < -decay)
        {
            deGustibus[1] += decay;
            noTaste = false;
        }
        if (deGustibus[2] < -decay)
        {
            deGustibus[2] += decay;
            noTaste = false;
        }


        if (noTaste)
            changeTastes();

        yield return new WaitForSeconds(decayFrame);
        // Each pass starts a new coroutine and then ends, so the loop keeps running until the
        // object is disabled or destroyed.
        StartCoroutine(LoseTaste());
    }

	void changeTastes ()
    {
        changeTaste(0);
        changeTaste(1);
        changeTaste(2);
    }

    void changeTaste (int id)
    {
        deGustibus[id] = HelpingFunctions.nextGaussian(mean, standardDeviation);
    }

	// Update is called once per frame
	void Update () {
		if (controller.soundPlaying != -1)
        {
            if (deGustibus[controller.soundPlaying] > appreciationThreshold && !havingFun)
                StartCoroutine(HaveFun());
        }
	}

    IEnumerator HaveFun ()
    {
        havingFun = true;
        mySprite.sprite = havingFunSprite;
        while (true)
        {
            timer = 0;
            // For example, taste 1.5, threshold 0.5, freqMultiplier 2 and minimumFreq 1 give 3 Hz,
            // so one hop lasts 1/6 s.
            float sineFrequency = (deGustibus[controller.soundPlaying] - appreciationThreshold) * freqMultiplier + minimumFreq;
            // Each hop lasts half a sine period, so y rises to initialY + jumpThreshold and falls
            // back. Lerp clamps the small negative sine of the last frame to initialY.
            do
            {
                timer += Time.deltaTime;
                float harmonic = Mathf.Sin(2 * Mathf.PI * sineFrequency * timer);
                float position = Mathf.Lerp(initialY, initialY + jumpThreshold, harmonic);
                myTrans.position = new Vector3(myTrans.position.x, position, myTrans.position.z);
                yield return null;
            }
            while (timer < (1.0f / (2.0f * sineFrequency)));
            
            if (deGustibus[controller.soundPlaying] <= appreciationThreshold)
            {
                havingFun = false;
                mySprite.sprite = boredSprite;
                yield break;
            }
        }
    }
}
