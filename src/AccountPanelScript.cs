/*
 * Drives the account screens. Start hands its panels and message widgets to PlayerAccount.pa, then
 * a coroutine waits for a stored login before starting the PlayerAccount.pa data coroutines and
 * hiding the login and loading panels. The Verify methods are button handlers: they check the
 * input fields here, copy values into PlayerAccount.pa or pass them as arguments, and start its
 * coroutines on this component. Failed checks go to AnalyzeErrorMessage instead, and the Show
 * methods only toggle panels.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class AccountPanelScript : MonoBehaviour
{
    //title
    public Text titulo;
    //panels
    public GameObject loginPanel;
    public GameObject createAccountPanel;
    public GameObject emailConfirmationPanel;
    public GameObject resetPasswordPanel;
    public GameObject newPasswordPanel;
    //inputfields
    public InputField usernameText;
    public InputField passwordText;
    public InputField passwordText2;
    public InputField emailNewPassText;
    public InputField codeText;
    public InputField passwordNewPassText;
    public InputField passwordNewPassText2;
    public InputField emailText;
    public InputField usernameLoginText;
    public InputField passwordLoginText;
    public InputField keyEmailConfirmationText;
    //loading
    public GameObject errorMessagePanel;
    public Text errorText;
    public GameObject confirmMessagePanel;
    public Text confirmText;
    public GameObject loadingGamePanel;
    public GameObject exitButton;

    /// <summary>
    /// Done in Start, before VerifyLoggedIn begins, so the references are already set when the
    /// first PlayerAccount.pa coroutine is started from here.
    /// </summary>
    private void Start()
    {
        PlayerAccount.pa.loginPanel = loginPanel;
        PlayerAccount.pa.createAccountPanel = createAccountPanel;
        PlayerAccount.pa.emailConfirmationPanel = emailConfirmationPanel;
        PlayerAccount.pa.errorMessagePanel = errorMessagePanel;
        PlayerAccount.pa.errorText = errorText;
        PlayerAccount.pa.confirmMessagePanel = confirmMessagePanel;
        PlayerAccount.pa.confirmText = confirmText;

        StartCoroutine(VerifyLoggedIn());
    }

    private IEnumerator VerifyLoggedIn()
    {
        //TEM ARQUIVO?
        if (!File.Exists(PlayerAccount.pa.filePath))
        {
            loadingGamePanel.SetActive(false);
            yield break;
        }
        //se não ta logado aguarda o jogador digitar os dados de login
        while (string.IsNullOrEmpty(PlayerAccount.pa.pd.tokenKey))
        {
            yield return null;
        }
        //se tá logado recupera os dados no servidor e carrega o jogo como estava
        StartCoroutine(PlayerAccount.pa.CalritixGetPlayerData(PlayerAccount.pa.pd.id, loadingGamePanel));
        StartCoroutine(PlayerAccount.pa.CalritixGetStarsLevel(0));

        if (PlayerAccount.pa.firstTime)
        {
            PlayerAccount.pa.firstTime = false;
        }
        loginPanel.SetActive(false);
        loadingGamePanel.SetActive(false);
    }

    /////////////////PANELS///////////////////
    public void ShowCreateAccountPanel(bool show)
    {
        createAccountPanel.SetActive(show);
    }

    public void ShowResetPanel(bool show)
    {
        resetPasswordPanel.SetActive(show);
    }

    public void ShowNewPasswordPanel(bool show)
    {
        newPasswordPanel.SetActive(show);
    }

    /////////////////VALIDATIONS///////////////////

    public void VerifyCreateAccount()
    {
        // All four fields must be non-empty; whitespace-only text still passes this check.
        if (!string.IsNullOrEmpty(usernameText.text) && !string.IsNullOrEmpty(passwordText.text) && !string.IsNullOrEmpty(passwordText2.text) && !string.IsNullOrEmpty(emailText.text))
        {
            // String.Equals is ordinal and case-sensitive, so "Abc" and "abc" count as different
            // passwords.
            if (passwordText.text.Equals(passwordText2.text))
            {
                PlayerAccount.pa.username = usernameText.text;
                PlayerAccount.pa.password = passwordText.text;
                PlayerAccount.pa.email = emailText.text;
                StartCoroutine(PlayerAccount.pa.CreateAccountCalritix());
                // The password was already copied into PlayerAccount.pa, and clearing the box
                // replaces its text with a new string, so the stored value is unchanged.
                passwordText.text = "";
                passwordText2.text = "";
            }
            else
            {
                PlayerAccount.pa.AnalyzeErrorMessage("c:senhas diferentes");
            }
        }
        else
        {
            PlayerAccount.pa.AnalyzeErrorMessage("c:todos os campos são obrigatórios");
        }
    }

    public void VerifyEmailConfirmation()
    {
        if (!string.IsNullOrEmpty(keyEmailConfirmationText.text))
        {
            // The code is stored through SetTokenKey before the coroutine starts, because
            // StartCoroutine runs the coroutine's first step immediately.
            PlayerAccount.pa.SetTokenKey(keyEmailConfirmationText.text);
            StartCoroutine(PlayerAccount.pa.EmailConfirmationAccountCalritix());
        }
        else
        {
            PlayerAccount.pa.AnalyzeErrorMessage("c:informe o código enviado para seu email");
        }
    }

    public void VerifyResetPassword()
    {
        if (!string.IsNullOrEmpty(emailNewPassText.text))
        {
            // The panel switch does not wait for the request to finish, so the new-password panel
            // opens whatever the request's outcome.
            StartCoroutine(PlayerAccount.pa.CalritixResetPassword(emailNewPassText.text));
            resetPasswordPanel.SetActive(false);
            newPasswordPanel.SetActive(true);
        }
        else
        {
            PlayerAccount.pa.AnalyzeErrorMessage("c:todos os campos são obrigatórios");
        }
    }

    public void VerifyNewPassword()
    {
        if (!string.IsNullOrEmpty(codeText.text) && !string.IsNullOrEmpty(passwordNewPassText.text) && !string.IsNullOrEmpty(passwordNewPassText2.text))
        {
            if (passwordNewPassText.text.Equals(passwordNewPassText2.text))
            {
                // Both password entries, the code and the panel are passed as arguments here,
                // rather than stored on PlayerAccount.pa as in account creation.
                StartCoroutine(PlayerAccount.pa.CalritixNewPassword(passwordNewPassText.text, passwordNewPassText2.text, codeText.text, newPasswordPanel));
                passwordNewPassText.text = "";
                passwordNewPassText2.text = "";
            }
            else
            {
                PlayerAccount.pa.AnalyzeErrorMessage("c:senhas diferentes");
            }
        }
        else
        {
            PlayerAccount.pa.AnalyzeErrorMessage("c:todos os campos são obrigatórios");
        }
    }
    public void VerifyLogin()
    {
        if (!string.IsNullOrEmpty(usernameLoginText.text) && !string.IsNullOrEmpty(passwordLoginText.text))
        {
            PlayerAccount.pa.username = usernameLoginText.text;
            PlayerAccount.pa.password = passwordLoginText.text;
            // Only the password box is cleared; the username stays filled for another attempt.
            StartCoroutine(PlayerAccount.pa.CalritixLogin());
            passwordLoginText.text = "";
        }
        else
        {
            PlayerAccount.pa.AnalyzeErrorMessage("c:todos os campos são obrigatórios");
        }
    }
}
