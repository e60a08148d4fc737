/*
 * Tests of Facebook sign-in, sign-out and sharing. SignIn sets the user id and first name read by
 * the login, then starts the game and calls Login. Results are read from PlayerPrefs, the visible
 * buttons, the greeting label and console output. The base constructor clears both variables and
 * logs out first, so a test that skips SignIn starts signed out.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using Xunit;

public class FacebookTests : HostTest
{
    private static void SignIn(string firstName)
    {
        // The same id is later expected in PlayerPrefs and at the start of the shared link.
        Environment.SetEnvironmentVariable("FB_USER_ID", "1042");
        Environment.SetEnvironmentVariable("FB_FIRST_NAME", firstName);
        Host.Start();
        Host.Command("call Login");
    }

    [Fact]
    public void SignInGreetsThePlayerAndKeepsTheId()
    {
        SignIn("Ann");
        Assert.Equal("1042", PlayerPrefs.GetString("facebookUserId"));
        Assert.Null(Shown("facebookButton"));
        Assert.Null(Shown("facebookLabel"));
        Assert.NotNull(Shown("facebookButtonLogout"));
        Assert.Equal("Hello Ann", Shown("playerNameLabel").GetComponent<TextMeshProUGUI>().text);
        Assert.Equal("Ann", PlayerPrefs.GetString("facebookUserName"));
    }

    [Fact]
    public void AFailedSignInKeepsTheButtonAndNoFirstNameNoGreeting()
    {
        // With no id set the login fails: the sign-in button stays and no id is stored.
        Host.Start();
        Host.Command("call Login");
        Assert.Contains("Login not success", output.ToString());
        Assert.NotNull(Shown("facebookButton"));
        Assert.Equal(string.Empty, PlayerPrefs.GetString("facebookUserId"));

        // A null first name still signs in but hides the greeting label.
        SignIn(null);
        Assert.NotNull(Shown("facebookButtonLogout"));
        Assert.Null(Shown("playerNameLabel"));
    }

    [Fact]
    public void SignOutBringsTheSignInButtonBack()
    {
        SignIn("Ann");
        Host.Command("call Logout");
        Assert.Equal(string.Empty, PlayerPrefs.GetString("facebookUserId"));
        Assert.NotNull(Shown("facebookButton"));
        Assert.Null(Shown("facebookButtonLogout"));
    }

    [Fact]
    public void SignedInPlayersGetTenTriesOnLevelOne()
    {
        SignIn("Ann");
        Host.Command("call NewGamePressed");
        // The screen shows 30 tries while the save holds 20, so the extra ten are not written to
        // the save.
        Assert.Equal(30, Game.TryAmountValue);
        Assert.Equal(20, Saved().totalTryCount);
    }

    [Fact]
    public void ShareHandsTheResultToOnShare()
    {
        SignIn("Ann");
        Host.Command("call NewGamePressed");
        // A matched pair scores 11, which the shared text repeats.
        List<string> pair = Groups()[0];
        Tap(pair[0]);
        Tap(pair[1]);
        Host.Command("call Share");
        Assert.Contains("I scored 11!!!", output.ToString());
        // The link id is the user id, an underscore and digits on a line of its own; (?m) anchors
        // per line and \r? allows Windows line ends.
        Assert.Matches(new Regex(@"(?m)^1042_\d+\r?$"), output.ToString());

        // After signing out, a resumed game's share logs a link error.
        Host.Command("call LoadSceneByName MenuScene");
        Host.Command("call Logout");
        Host.Command("call ResumeGamePressed");
        Host.Command("call Share");
        Assert.Contains("Share Link error: ", output.ToString());
    }
}
