using Random = UnityEngine.Random;
using UnityEngine;

public static class HelpingFunctions
{
    /// <summary>
    /// Box-Muller transform using the sine branch. Random.value can return 0, which makes Log(u1)
    /// infinite, so u1 is drawn again until it is not 0.
    /// </summary>
    public static float nextGaussian(float mean, float sd)
    {
        float u1 = Random.value;
        while (u1 == 0)
            u1 = Random.value;
        float u2 = Random.value;
        float randStdNormal = Mathf.Sqrt(-2 * Mathf.Log(u1)) * Mathf.Sin(2 * Mathf.PI * u2);
        float randNormal = mean + randStdNormal * sd;
        return randNormal;
    }

    public static float nextGaussianMeanZero(float sd)
    {
        return nextGaussian(0, sd);
    }

    public static float nextNormal()
    {
        return nextGaussian(0, 1);
    }
}
