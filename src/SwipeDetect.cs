/*
 * Turns the primary mouse button into swipe flags that last one frame. It also lets a track be
 * chosen by index, which sets GameController.soundPlaying and starts the song.
 */
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class SwipeDetect : MonoBehaviour {

    public bool SwipeUp;
    public bool SwipeDown;
    public bool Click;
    public float swipeIntensity;
    public Vector2 positionStart;
    public Vector2 positionEnd;
    public GameController controller;
    public AudioController audio;

	void Start () {
        SwipeUp = false;
        SwipeDown = false;
        Click = false; 
	}

    public void ChangeTrack (int id)
    {
        controller.soundPlaying = id;
        Click = true;
        audio.startSong();
    }

    void Update ()
    {
        if (Input.GetMouseButtonDown(0))
            positionStart = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        else
            Click = false;

        if (Input.GetMouseButtonUp(0))
        {
            positionEnd = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

            swipeIntensity = (positionEnd.y - positionStart.y);

            // Only vertical movement counts. A press at y 100 released at y 250 gives 150, an up
            // swipe, and no movement counts as down.
            if (swipeIntensity > 0)
            {
                SwipeUp = true;
                SwipeDown = false;
            }
            else
            {
                SwipeUp = false;
                SwipeDown = true;
            }
        }
        else
        {
            SwipeUp = false;
            SwipeDown = false;
        }
    }
}
