/*
 * Smooths a stream of angles with a moving average over a fixed window, handling wrap at 0/360.
 * Between calls the list holds one fewer sample than the window; angle appends the new value,
 * averages the full window, then drops the oldest. init fills the window with one value so early
 * outputs are not pulled toward zero.
 */
using UnityEngine;
using System.Collections.Generic;

public class FilterHelper
{
    private const int NUMBER_OF_SAMPLES = 25;
    private int numberOfSamples = NUMBER_OF_SAMPLES;
    private List<float> angleArchivedList = new List<float>(new float[NUMBER_OF_SAMPLES-1]);

    public FilterHelper(){}

    public FilterHelper(float angle)
    {
        init(angle);
    }

    public float angle(float currentAngle)
    {
        angleArchivedList.Add(currentAngle);
        float minAngle = 360f;
        float maxAngle = 0f;
        float meanAngle = 0f;
        float meanAngle2 = 0f;
        foreach(float val in angleArchivedList){
            minAngle = (val < minAngle) ? val : minAngle;
            maxAngle = (val > maxAngle) ? val : maxAngle;
            meanAngle += val;
            // Values above 180 are shifted negative, so 350 counts as -10 in the wrapped mean.
            meanAngle2 += (val > 180f) ? val - 360f : val;
        }
        meanAngle /= numberOfSamples;
        meanAngle2 /= numberOfSamples;
        angleArchivedList.RemoveAt(0);
        // A spread over 300 is treated as wrapping past 0, e.g. 350 and 10 give a plain mean of
        // 180 but a wrapped mean of 0.
        if(maxAngle - minAngle > 300f)
            return (meanAngle2 < 0f)?meanAngle2+360f : meanAngle2;
        else
            return meanAngle;
    }

    public void init(float angle)
    {
        for (int i = 0; i < angleArchivedList.Count; i++ )
        {
            angleArchivedList[i] = angle;
        }
    }

    /// <summary>
    /// Resizes the window and refills it; numberOfSamples must be at least 1 or the list size is
    /// negative.
    /// </summary>
    public void init(float angle, int numberOfSamples)
    {
        this.numberOfSamples = numberOfSamples;
        angleArchivedList = new List<float>(new float[this.numberOfSamples - 1]);
        init(angle);
    }
}
