// Stand-in for the game's Google Play in-app review wrapper (global class): there is no store here, so
// the review request is written to the log.
using UnityEngine;

public class PlayInAppReview
{
    static PlayInAppReview instance;

    public static PlayInAppReview GetInstance()
    {
        if (instance == null)
        {
            instance = new PlayInAppReview();
        }
        return instance;
    }

    public void DisplayReviewRequestFlow()
    {
        Debug.Log("PlayInAppReview: review request flow displayed");
    }

    internal static void ResetAll()
    {
        instance = null;
    }
}
