/*
 * Manages player accounts through LootLocker white-label login: sign-up, login, password reset,
 * logout, and resuming a saved session at start. Each action is a chain of SDK callbacks, and a
 * failed step logs an error and ends the chain. A successful chain starts a session, shows the
 * player name, and swaps the login panel (logInSettings) for the logged-in panel
 * (managerSettings). StartSession holds the session and name steps shared by AutoLogin and Login.
 */
using UnityEngine;
using UnityEngine.UI;
using LootLocker.Requests;
using LootLocker;
using TMPro;

public class LootLockerManager : MonoBehaviour
{

    public static LootLockerManager mainClass;
    #region Register
    [Header("Register")]
    [SerializeField] GameObject registerWindow;
    [SerializeField] TMP_InputField registerEmailInput;
    [SerializeField] TMP_InputField registerPasswordInput;
    [SerializeField] TMP_InputField nameInput;
    #endregion  

    #region Login
    [Header("Login")]
    [SerializeField] GameObject loginWindow;
    [SerializeField] TMP_InputField loginEmailInput;
    [SerializeField] TMP_InputField loginPasswordInput;
    #endregion

    #region Password Reset
    [Header("Password Reset")]
    [SerializeField] GameObject passwordResetWindow;
    [SerializeField] TMP_InputField passwordResetEmailInput;
    #endregion

    [Header("Settings Page")]
    [SerializeField] Toggle rememberMe;
    [SerializeField] TMP_Text playerName;
    [SerializeField] GameObject logInSettings;
    [SerializeField] GameObject managerSettings;

    void Start()
    {
        AutoLogin();
    }

    public void Register()
    {
        string email = registerEmailInput.text;
        string password = registerPasswordInput.text;

        // The register window is hidden as soon as the request is sent, whatever the result.
        registerWindow.SetActive(false);

        LootLockerSDKManager.WhiteLabelSignUp(email, password, (response) =>
        {
            if (!response.success)
            {
                Debug.LogError("Error trying to sign up\n" + response);
                return;
            }
            Debug.Log("Account created.");

            registerWindow.SetActive(false);

            // A new account is logged in and given a session straight away with the same entered
            // credentials.
            LootLockerSDKManager.WhiteLabelLogin(email, password, (loginResponse) =>
            {
                if (!loginResponse.success)
                {
                    Debug.LogError("Error logging in\n" + loginResponse.Error);
                    return;
                }
                LootLockerSDKManager.StartWhiteLabelSession((session) =>
                {
                    if (!session.success)
                    {
                        Debug.LogError("Error starting LootLocker session\n" + session.Error);
                        return;
                    }
                    string name;
                    // An empty name field gives a default built from the session's player id, e.g.
                    // id 1234 becomes Player1234.
                    if (nameInput.text == "")
                        name = "Player" + session.player_id;
                    else
                        name = nameInput.text;

                    LootLockerSDKManager.SetPlayerName(name, (setNameResponse) =>
                    {
                        if (!setNameResponse.success)
                        {
                            Debug.LogError("Error trying to set player name");
                            return;
                        }
                        Debug.Log("Got player name");
                        playerName.text = name;
                    });

                    // Sent right after SetPlayerName without waiting for it, so it can return the
                    // old name; the set name is shown when the set succeeds.
                    LootLockerSDKManager.GetPlayerName((nameResponse) =>
                    {
                        if (!nameResponse.success)
                        {
                            Debug.LogError("Error getting player name");
                            return;
                        }
                        playerName.text = nameResponse.name;
                    });

                    // The panels switch once the session starts, without waiting for either name
                    // request.
                    logInSettings.SetActive(false);
                    managerSettings.SetActive(true);
                });
            });

        });
    }

    void AutoLogin()
    {
        // The bool tells whether a saved session is still valid; a valid one only needs a session
        // started, while an invalid one shows the login panel.
        LootLockerSDKManager.CheckWhiteLabelSession(response =>
        {
            if (response)
            {
                Debug.Log("Session is valid");
                StartSession();
            }
            else
            {
                Debug.Log("Session is invalid");
                logInSettings.SetActive(true);
                managerSettings.SetActive(false);
            }
        });
    }

    public void Login()
    {
        string email = loginEmailInput.text;
        string password = loginPasswordInput.text;
        // A remembered login is resumed by AutoLogin at the next start.
        bool rememberToggle = rememberMe.isOn;

        loginWindow.SetActive(false);

        LootLockerSDKManager.WhiteLabelLogin(email, password, rememberToggle, (response) =>
        {
            if (!response.success)
            {
                Debug.LogError("Error trying to LogIn\n" + response.Error);
                return;
            }
            StartSession();
        });
    }

    public void ResetPassword()
    {
        string email = passwordResetEmailInput.text;

        // Success closes the reset window; failure keeps it open and shows an error box so the
        // user can try again.
        LootLockerSDKManager.WhiteLabelRequestPassword(email, (response) =>
        {
            if (!response.success)
            {
                Debug.LogError("Error trying to request password reset\n" + response.Error);
                new MessageBox("Error", "Could not request password reset.\nPlease try again.", "ok");

                return;
            }
            new MessageBox("Success", "Sent a password reset request to " + email, "ok");

            passwordResetWindow.SetActive(false);

        });
    }

    public void LogOut()
    {
        // The panels swap back only when the session ends successfully; on failure the logged-in
        // panel stays.
        LootLockerSDKManager.EndSession(response =>
        {
            if (response.success)
            {
                Debug.Log("Logged out");
                new MessageBox("Logged out", "You have successfully logged out.", "ok");

                logInSettings.SetActive(true);
                managerSettings.SetActive(false);
            }
            else
            {
                Debug.LogError("Could not log out");
            }
        });
    }

    /// <summary>
    /// Shared final step of AutoLogin and Login: starts a session, then shows the name with a
    /// Logged in as prefix and the logged-in panel.
    /// </summary>
    void StartSession()
    {
        LootLockerSDKManager.StartWhiteLabelSession((response) =>
       {
           if (!response.success)
           {
               Debug.LogError("Error starting LootLocker session\n" + response.Error);
               return;
           }
           LootLockerSDKManager.GetPlayerName((nameResponse) =>
           {
               if (!nameResponse.success)
               {
                   Debug.LogError("Error getting player name");
                   return;
               }
               playerName.text = "Logged in as: " + nameResponse.name;
           });

           logInSettings.SetActive(false);
           managerSettings.SetActive(true);
       });
    }

}
