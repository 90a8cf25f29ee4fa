/*
 * Draws performance as a bar. The ratio of performance to the goal is clamped to 0..1, fades the
 * colour from red through green to blue, and moves the top edge down to 355 units below full
 * height.
 */
using UnityEngine;
using UnityEngine.UI;

public class PerfoBar : MonoBehaviour {

    public GameController controller;
    public RectTransform myTransf;
    public Image bar;
    public float R;
    public float G;
    public float B;
    public float performance;


	// Use this for initialization
	void Start () {
        myTransf = GetComponent<RectTransform>();
        bar = GetComponent<Image>();
	}
	
	// Update is called once per frame
	void Update () {
        performance = Mathf.Max(0, Mathf.Min(1, controller.performance / controller.totalPerformanceNeeded));
        R = 0; B = 0;
        if (performance <= 0.5)
        {
            R = Mathf.Lerp(1, 0, 2 * performance);
            G = Mathf.Lerp(0, 1, 2 * performance);
        }
        else
        {
            G = Mathf.Lerp(1, 0, 2 * (performance - 0.5f));
            B = Mathf.Lerp(0, 1, 2 * (performance - 0.5f));
        }
        bar.color = new Color(R, G, B);

        // At a ratio of 0.25 the colour is (0.5, 0.5, 0) and the top offset is -266.25.
        myTransf.offsetMax = new Vector2(0, -355 * (1 - performance));
    }
}
