using System.Collections;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// The player's account on the game's server: one instance survives scene loads, keeps the player
/// data in a save file and runs every server request as a coroutine.
/// </summary>
public class PlayerAccount : MonoBehaviour
{
    public string url;
    public PlayerData pd = new PlayerData();
    public string filePath;
    public bool firstTime;

    public string username;
    public string password;
    public string email;

    //panels set by AccountPanelScript
    public GameObject loginPanel;
    public GameObject createAccountPanel;
    public GameObject emailConfirmationPanel;
    public GameObject errorMessagePanel;
    public Text errorText;
    public GameObject confirmMessagePanel;
    public Text confirmText;

    public static PlayerAccount pa;

    private string emailKey;

    [System.Serializable]
    private class Form
    {
        public string username;
        public string password;
        public string password2;
        public string email;
        public string key;
        public string code;
    }

    [System.Serializable]
    private class StarsForm
    {
        public int level;
        public string stars;
    }

    [System.Serializable]
    private class ErrorAnswer
    {
        public string error;
    }

    private void Awake()
    {
        if (pa == null)
        {
            pa = this;
            filePath = Application.persistentDataPath + "/save.jog";
            // A saved account logs the player in again on start.
            if (File.Exists(filePath))
            {
                JsonUtility.FromJsonOverwrite(File.ReadAllText(filePath), pd);
            }
        }
        else
        {
            Destroy(gameObject);
        }
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Sends body (JSON, or nothing when null) and hands the finished request to done on success;
    /// a failure shows the server's message, or the connection error.
    /// </summary>
    private IEnumerator Send(string method, string path, string body, System.Action<UnityWebRequest> done)
    {
        UnityWebRequest request = new UnityWebRequest(url + path, method);
        request.certificateHandler = new CalritixCertificateHandler(url);
        request.downloadHandler = new DownloadHandlerBuffer();
        if (body != null)
        {
            request.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(body));
            request.SetRequestHeader("Content-Type", "application/json");
        }
        if (!string.IsNullOrEmpty(pd.tokenKey))
        {
            request.SetRequestHeader("Authorization", "Token " + pd.tokenKey);
        }
        yield return request.SendWebRequest();

        if (request.result == UnityWebRequest.Result.Success)
        {
            done(request);
        }
        else if (request.result == UnityWebRequest.Result.ProtocolError)
        {
            AnalyzeErrorMessage(request.downloadHandler.text);
        }
        else
        {
            AnalyzeErrorMessage("c:" + request.error);
        }
        request.Dispose();
    }

    /// <summary>
    /// Fills pd from an answer with player data, then writes the save file.
    /// </summary>
    private void SavePlayerData(string json)
    {
        JsonUtility.FromJsonOverwrite(json, pd);
        Directory.CreateDirectory(Path.GetDirectoryName(filePath));
        File.WriteAllText(filePath, JsonUtility.ToJson(pd));
    }

    private void ShowConfirmMessage(string message)
    {
        confirmText.text = message;
        confirmMessagePanel.SetActive(true);
    }

    /// <summary>
    /// Messages starting with "c:" are the game's own; any other is a server answer with an error.
    /// </summary>
    public void AnalyzeErrorMessage(string message)
    {
        if (message.StartsWith("c:"))
        {
            errorText.text = message.Substring(2);
        }
        else
        {
            errorText.text = JsonUtility.FromJson<ErrorAnswer>(message).error;
        }
        errorMessagePanel.SetActive(true);
    }

    public void SetTokenKey(string key)
    {
        emailKey = key;
    }

    public IEnumerator CreateAccountCalritix()
    {
        Form form = new Form { username = username, password = password, email = email };
        return Send("POST", "accounts", JsonUtility.ToJson(form), request =>
        {
            createAccountPanel.SetActive(false);
            emailConfirmationPanel.SetActive(true);
            ShowConfirmMessage("conta criada, veja o código no seu email");
        });
    }

    public IEnumerator EmailConfirmationAccountCalritix()
    {
        return Send("POST", "accounts/confirm", JsonUtility.ToJson(new Form { key = emailKey }), request =>
        {
            emailConfirmationPanel.SetActive(false);
            loginPanel.SetActive(true);
            ShowConfirmMessage("email confirmado");
        });
    }

    public IEnumerator CalritixLogin()
    {
        Form form = new Form { username = username, password = password };
        return Send("POST", "login", JsonUtility.ToJson(form), request =>
        {
            SavePlayerData(request.downloadHandler.text);
            loginPanel.SetActive(false);
        });
    }

    public IEnumerator CalritixResetPassword(string email)
    {
        return Send("POST", "password/reset", JsonUtility.ToJson(new Form { email = email }), request =>
        {
            ShowConfirmMessage("código enviado para seu email");
        });
    }

    public IEnumerator CalritixNewPassword(string password, string password2, string code, GameObject panel)
    {
        Form form = new Form { password = password, password2 = password2, code = code };
        return Send("POST", "password/new", JsonUtility.ToJson(form), request =>
        {
            panel.SetActive(false);
            ShowConfirmMessage("senha alterada");
        });
    }

    public IEnumerator CalritixGetPlayerData(int id, GameObject panel)
    {
        return Send("GET", "players/" + id, null, request =>
        {
            SavePlayerData(request.downloadHandler.text);
            panel.SetActive(false);
        });
    }

    /// <summary>
    /// Brings the stars of every level; the answer holds them all in one string.
    /// </summary>
    public IEnumerator CalritixGetStarsLevel(int level)
    {
        return Send("GET", "players/" + pd.id + "/stars", null, request =>
        {
            SavePlayerData(request.downloadHandler.text);
        });
    }

    public IEnumerator CalritixSetStarsLevel(int level, string stars)
    {
        StarsForm form = new StarsForm { level = level, stars = stars };
        return Send("POST", "players/" + pd.id + "/stars", JsonUtility.ToJson(form), request =>
        {
            SavePlayerData(request.downloadHandler.text);
        });
    }

    /// <summary>
    /// Sends only the given fields, or the whole player data when json is empty; a panel given is
    /// hidden when the answer comes.
    /// </summary>
    public IEnumerator CalritixUpdatePlayerData(string json, GameObject panel = null)
    {
        if (string.IsNullOrEmpty(json))
        {
            json = JsonUtility.ToJson(pd);
        }
        return Send("PATCH", "players/" + pd.id, json, request =>
        {
            SavePlayerData(request.downloadHandler.text);
            if (panel != null)
            {
                panel.SetActive(false);
            }
        });
    }
}
