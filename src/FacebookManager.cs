/*
 * Starts the Facebook SDK and keeps the login button, logout button, label and greeting in step
 * with the login state. Start either initializes the SDK with a callback or, if it is already
 * initialized, activates the app and checks login at once. Login, Logout and the login callback
 * all lead to CheckLogin. When logged in, CheckLogin stores the user id in PlayerPrefs and asks
 * the Graph API for the first name. GetFacebookData then stores that name and shows the greeting.
 */
using Facebook.Unity;
using UnityEngine;
using TMPro;

public class FacebookManager : MonoBehaviour
{
    public GameObject facebookButton;
    public GameObject facebookLabel;
    public GameObject playerNameLabel;
    public GameObject facebookButtonLogout;

    // Start is called before the first frame update
    void Start()
    {
        if (!FB.IsInitialized)
        {
            // The init callback calls CheckLogin only when already logged in, so otherwise the
            // buttons keep their scene state.
            FB.Init(FBInitCallBack);
        }
        else
        {
            FB.ActivateApp();
            CheckLogin();
        }
    }

    private void FBInitCallBack()
    {
        FB.ActivateApp();
        if (FB.IsLoggedIn)
        {
            Debug.Log("Already Logged In!");
            Debug.Log("ID:" + AccessToken.CurrentAccessToken.UserId);
            CheckLogin();
        }
    }

    public void Login()
    {
        // No explicit read permissions are passed. OnLogin runs whatever the outcome, and
        // CheckLogin decides from FB.IsLoggedIn.
        FB.LogInWithReadPermissions(null, OnLogin);
    }

    public void Logout()
    {
        FB.LogOut();
        // Clears the stored id so PlayerPrefs does not keep the previous user.
        PlayerPrefs.SetString("facebookUserId", string.Empty);
        CheckLogin();
    }

    void OnLogin(ILoginResult result)
    {
        CheckLogin();
    }

    void CheckLogin()
    {
        if (FB.IsLoggedIn)
        {
            FB.Mobile.RefreshCurrentAccessToken();
            var accessToken = AccessToken.CurrentAccessToken;
            facebookButton.SetActive(false);
            facebookLabel.SetActive(false);
            PlayerPrefs.SetString("facebookUserId", accessToken.UserId);

            // The reply arrives later in GetFacebookData, and only that method shows the name
            // label.
            FB.API("/me?fields=first_name", HttpMethod.GET, GetFacebookData);

            facebookButtonLogout.SetActive(true);
        }
        else
        {
            Debug.Log("Login not success");
            facebookButton.SetActive(true);
            facebookLabel.SetActive(true);
            playerNameLabel.gameObject.SetActive(false);
            facebookButtonLogout.SetActive(false);
        }
    }

    void GetFacebookData(IGraphResult result)
    {
        try
        {
            // A missing first_name key or an error result throws here and lands in the catch,
            // which hides the greeting.
            string fbName = result.ResultDictionary["first_name"].ToString();
            Debug.Log("fbName: " + fbName);
            PlayerPrefs.SetString("facebookUserName", fbName);

            playerNameLabel.GetComponent<TextMeshProUGUI>().text = ("Hello " + fbName);
            playerNameLabel.SetActive(true);
        }
        catch
        {
            playerNameLabel.SetActive(false);
        }

    }
}
