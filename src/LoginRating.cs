/*
 * Counts calls to AppStarted in PlayerPrefs under "totalLogins" and calls
 * NativeReviewRequest.RequestReview on every fifth one.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoginRating : MonoBehaviour
{
    private int loginCount;
    public void AppStarted()
    {
        loginCount = GetLoginCounter();
        loginCount += 1;
        AdjustLoginCounter();

        // A missing key reads as 0, so the 5th, 10th and 15th calls trigger the request.
        if (loginCount % 5 == 0)
        {
            NativeReviewRequest.RequestReview();
        }
    }

    private int GetLoginCounter()
    {
        int count = 0;
        if (PlayerPrefs.HasKey("totalLogins"))
        {
            count = PlayerPrefs.GetInt("totalLogins");
        }
        return count;
    }
    private void AdjustLoginCounter()
    {
        PlayerPrefs.SetInt("totalLogins", loginCount);
    }
    }
