/*
 * Drives the game through GamePlayer commands (type into a field, send a message to an object,
 * wait some seconds) and checks the screen text they return, plus the PlayerAccount.pa and
 * GameManager.gm singletons the game leaves behind. Fresh gives every player an empty data folder,
 * so no save from an earlier test is found. Accounts live on the test server at TestKit.Url, whose
 * last mail supplies confirmation keys and reset codes. The TLS test instead serves one fixed
 * player over a local socket and changes the current user's trusted root store while it runs.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// Start-up and the account jobs on the Splash and Menu screens, against the server stand-in.
/// </summary>
public class AccountTests
{
    // A player on a new save folder, still on the Splash screen.
    internal static GamePlayer Fresh(string url)
    {
        // Environment variables are process-wide and shared by every test, so it is set before the
        // GamePlayer is built, with a new temporary folder on each call.
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", Directory.CreateTempSubdirectory("game").FullName);
        return new GamePlayer(url);
    }

    static string LogIn(GamePlayer p, string name, string password)
    {
        // The tests take the absence of usernameLoginText from the screen that VerifyLogin returns
        // as a successful login.
        p.Run("type usernameLoginText " + name);
        p.Run("type passwordLoginText " + password);
        return p.Run("send AccountPanel VerifyLogin");
    }

    // Changes the player's data on the server through the game's own request.
    internal static void Patch(GamePlayer p, string json)
    {
        // The 0.1 s wait lets the engine resume the coroutine until the request and its handling
        // are done.
        PlayerAccount.pa.StartCoroutine(PlayerAccount.pa.CalritixUpdatePlayerData(json));
        p.Wait(0.1f);
    }

    // The player's data as the server holds it.
    internal static string Saved()
    {
        using HttpClient client = new HttpClient();
        // Uses the Token scheme, so this only works after a login has set pd.tokenKey and pd.id.
        client.DefaultRequestHeaders.Add("Authorization", "Token " + PlayerAccount.pa.pd.tokenKey);
        return client.GetStringAsync(TestKit.Url + "players/" + PlayerAccount.pa.pd.id).Result;
    }

    [Fact]
    public void StartUpShowsSplashThenMenu()
    {
        GamePlayer p = Fresh(TestKit.Url);
        Assert.StartsWith("scene: Splash", p.Screen());
        Assert.True(GamePlayer.Find("CanvasOpenScreenTile").GetComponent<UnityEngine.UI.Image>().enabled);
        float y = GamePlayer.Find("NumberBackground").transform.position.y;
        // At 1.2 s the game is still on Splash, but the number background has moved and shows one
        // of 1-9, +, x, ÷ or - (the regex's last hyphen is literal; 0 does not match).
        p.Wait(1.2f);
        string screen = p.Screen();
        Assert.StartsWith("scene: Splash", screen);
        Assert.Matches("NumberBackground: [1-9+x÷-]", screen);
        Assert.Matches("textFPS: [0-9]+", screen);
        Assert.NotEqual(y, GamePlayer.Find("NumberBackground").transform.position.y);
        Assert.DoesNotContain(Engine.SceneObjects, o => o.name == "CanvasOpenScreen");
        // 1.8 more seconds, 3.0 s after launch in all, reach the Menu.
        screen = p.Run("wait 1.8");
        Assert.StartsWith("scene: Menu", screen);
        Assert.Contains("usernameLoginText []", screen);
        Assert.Contains("textFPS: 60", screen);
        // Object's implicit bool is false for null or destroyed, so all three singletons must have
        // survived the scene change.
        Assert.True(GameManager.gm && AudioManager.am && PlayerAccount.pa);
    }

    [Fact]
    public void SignUpSendsKeyThatConfirmsAccount()
    {
        GamePlayer p = TestKit.Start();
        p.Run("send AccountPanel ShowCreateAccountPanel true");
        p.Run("type usernameText signup");
        p.Run("type emailText signup@mail.test");
        p.Run("type passwordText pw");
        p.Run("type passwordText2 pw");
        string screen = p.Run("send AccountPanel VerifyCreateAccount");
        Assert.Contains("confirmText: conta criada", screen);
        Assert.Contains("keyEmailConfirmationText []", screen);
        Assert.DoesNotContain("usernameText", screen);
        // The test server's last mail is typed whole as the key that VerifyEmailConfirmation
        // checks.
        p.Run("type keyEmailConfirmationText " + TestKit.Server.LastMail);
        screen = p.Run("send AccountPanel VerifyEmailConfirmation");
        Assert.Contains("confirmText: email confirmado", screen);
        Assert.DoesNotContain("keyEmailConfirmationText", screen);
        Assert.Contains("usernameLoginText", screen);
    }

    [Fact]
    public void AccountInputsAndServerErrorsAreRefused()
    {
        GamePlayer p = TestKit.Start();
        string name = TestKit.SignUp(p);
        string mail = TestKit.Server.LastMail;
        p.Run("send AccountPanel ShowCreateAccountPanel true");
        p.Run("type usernameText other");
        // A type command with no text empties the field.
        p.Run("type emailText");
        p.Run("type passwordText pw");
        p.Run("type passwordText2 pw");
        Assert.Contains("errorText: todos os campos são obrigatórios", p.Run("send AccountPanel VerifyCreateAccount"));
        p.Run("type emailText other@mail.test");
        p.Run("type passwordText2 px");
        Assert.Contains("errorText: senhas diferentes", p.Run("send AccountPanel VerifyCreateAccount"));
        // No mail means neither refused attempt created an account.
        Assert.Equal(mail, TestKit.Server.LastMail);
        p.Run("type usernameText " + name);
        p.Run("type passwordText2 pw");
        Assert.Contains("errorText: usuário já existe", p.Run("send AccountPanel VerifyCreateAccount"));
        p.Run("send AccountPanel ShowCreateAccountPanel false");
        Assert.Contains("errorText: usuário ou senha inválidos", LogIn(p, name, "wrong"));
        // A failed login keeps the typed name and leaves no token.
        Assert.Contains("usernameLoginText [" + name + "]", p.Screen());
        Assert.True(string.IsNullOrEmpty(PlayerAccount.pa.pd.tokenKey));
        // The error panel fades in, holds, then clears its text and hides.
        Assert.True(GamePlayer.Find("errorMessagePanel").activeSelf);
        Assert.DoesNotContain("errorText", p.Run("wait 3.5"));
        Assert.False(GamePlayer.Find("errorMessagePanel").activeSelf);
    }

    [Fact]
    public void LogInGivesGameManagerThePlayersState()
    {
        GamePlayer p = TestKit.LoggedIn();
        string name = PlayerAccount.pa.pd.username;
        // Worked values: skins "11" gives two enabled skins, destroyCube 2 fills the third
        // help-item slot as [0, 0, 2], and musicVolume 30 plays at 0.30.
        Patch(p, "{\"level\":4,\"gold\":70,\"sappire\":5,\"currentSkin\":1,\"skins\":\"11\",\"destroyCube\":2,\"musicVolume\":30}");
        // A new start without the save shows level 0, so the values checked below can only come
        // from the login.
        p = TestKit.Start();
        Assert.Equal(0, GameManager.gm.level);
        string screen = LogIn(p, name, "pw");
        Assert.DoesNotContain("usernameLoginText", screen);
        Assert.Contains("music: LevelList volume 0.30", p.Run("wait 0.1"));
        GameManager gm = GameManager.gm;
        Assert.Equal((4, 70, 5, 1), (gm.level, gm.gold, gm.sappire, gm.indiceSkin));
        Assert.Equal(new[] { true, true }, gm.enabledSkins);
        Assert.Equal(new[] { 0, 0, 2 }, gm.quantHelpItens);
        // currentSkin must be the very object at index 1 of the SkinsList skins, matching
        // currentSkin 1 in the data.
        Assert.Same(GameObject.FindWithTag("SkinsList").GetComponent<SkinsScript>().skins[1], gm.currentSkin);
    }

    [Fact]
    public void SaveFileLogsInOnStartAndLogOutDeletesIt()
    {
        GamePlayer p = TestKit.LoggedIn();
        string name = PlayerAccount.pa.pd.username;
        Assert.Contains(name, File.ReadAllText(TestKit.SaveFile));
        // keepSave restarts on the same save file, and start-up logs in from it without the login
        // fields.
        p = TestKit.Start(keepSave: true);
        Assert.DoesNotContain("usernameLoginText", p.Screen());
        Assert.Equal(name, PlayerAccount.pa.pd.username);
        Assert.Equal(1, GameManager.gm.level);
        Assert.NotNull(GameManager.gm.currentSkin);
        p.Run("send Play LoadLevel 2");
        p.Wait(1);
        p.Run("send CanvasSettings Init");
        p.Run("send CanvasSettings ButtonLogoutClick");
        // Logout deletes the save at once, before the 1 s wait that brings back the Menu.
        Assert.False(File.Exists(TestKit.SaveFile));
        string screen = p.Run("wait 1");
        Assert.StartsWith("scene: Menu", screen);
        Assert.Contains("usernameLoginText []", screen);
        // With the save gone, the next start stays on the login fields.
        p = TestKit.Start(keepSave: true);
        Assert.Contains("usernameLoginText []", p.Screen());
    }

    [Fact]
    public void PasswordResetSetsNewPassword()
    {
        GamePlayer p = TestKit.Start();
        string name = TestKit.SignUp(p);
        p.Run("send AccountPanel ShowResetPanel true");
        // The test expects the signed-up account's mail to be its name at mail.test.
        p.Run("type emailNewPassText " + name + "@mail.test");
        string screen = p.Run("send AccountPanel VerifyResetPassword");
        Assert.Contains("confirmText: código enviado", screen);
        Assert.Contains("codeText []", screen);
        p.Run("type codeText " + TestKit.Server.LastMail);
        p.Run("type passwordNewPassText new");
        p.Run("type passwordNewPassText2 new");
        screen = p.Run("send AccountPanel VerifyNewPassword");
        Assert.Contains("confirmText: senha alterada", screen);
        Assert.DoesNotContain("codeText", screen);
        Assert.DoesNotContain("usernameLoginText", LogIn(p, name, "new"));
        Assert.False(string.IsNullOrEmpty(PlayerAccount.pa.pd.tokenKey));
    }

    // Logs in on a server that answers every request over TLS with that certificate and the same
    // player data; returns what the player then shows.
    static string LogInOverTls(X509Certificate2 certificate)
    {
        // Port 0 lets the system pick a free port, which is read back from LocalEndpoint below.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        new Thread(() =>
        {
            try
            {
                while (true)
                {
                    using TcpClient client = listener.AcceptTcpClient();
                    using SslStream ssl = new SslStream(client.GetStream());
                    // A handshake the game refuses throws here; it is swallowed and the loop
                    // accepts the next connection.
                    try
                    {
                        ssl.AuthenticateAsServer(certificate);
                        byte[] buffer = new byte[4096];
                        string got = "";
                        // A POST is complete at its JSON body's closing brace, and a bodiless GET
                        // at the blank line after its headers.
                        while (!got.EndsWith("}") && !(got.StartsWith("GET") && got.EndsWith("\r\n\r\n")))
                            got += Encoding.UTF8.GetString(buffer, 0, ssl.Read(buffer));
                        string body = "{\"id\":1,\"username\":\"a\",\"tokenKey\":\"t\",\"level\":1,\"skins\":\"10\"}";
                        // Content-Length uses body.Length, which equals the byte count only
                        // because the body is ASCII.
                        ssl.Write(Encoding.UTF8.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: application/json\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n" + body));
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (Exception)
            {
                // The listener stopped.
            }
        }) { IsBackground = true }.Start();
        GamePlayer p = Fresh("https://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/");
        // Three seconds take the player past the splash to the Menu, as in the start-up test.
        p.Wait(3);
        string screen = LogIn(p, "a", "b");
        // Stopping the listener makes AcceptTcpClient throw, which ends the thread through the
        // outer catch.
        listener.Stop();
        return screen;
    }

    // A certificate for that name (DNS name, or IP address) signed by issuer, or self-signed.
    static X509Certificate2 Certificate(string name, X509Certificate2 issuer = null)
    {
        using RSA rsa = RSA.Create(2048);
        CertificateRequest request = new CertificateRequest("CN=" + name, rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        SubjectAlternativeNameBuilder names = new SubjectAlternativeNameBuilder();
        if (IPAddress.TryParse(name, out IPAddress ip))
            names.AddIpAddress(ip);
        else
            names.AddDnsName(name);
        request.CertificateExtensions.Add(names.Build());
        if (issuer == null)
        {
            // The CA constraint lets this self-signed certificate sign others as a root.
            request.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
            return request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(1));
        }
        using X509Certificate2 leaf = request.Create(issuer, DateTimeOffset.Now.AddDays(-1), issuer.NotAfter, new byte[] { 1, 2, 3, 4 });
        // Create gives a certificate without a private key, which SslStream needs to serve it, so
        // the key is attached here; the end date is capped at the issuer's, since Create refuses a
        // later one.
        return leaf.CopyWithPrivateKey(rsa);
    }

    [Fact]
    public void OnlyATrustedCertificateForTheServersHostIsTaken()
    {
        using X509Certificate2 root = Certificate("root.test");
        using X509Store store = new X509Store(StoreName.Root, StoreLocation.CurrentUser);
        store.Open(OpenFlags.ReadWrite);
        // Only the public part is added, and the finally below removes it, so the user's store
        // ends as it began.
        store.Add(X509CertificateLoader.LoadCertificate(root.RawData));
        try
        {
            // A self-signed certificate for the right address fails for lack of a trusted root; a
            // root-signed one for another host fails on the name.
            foreach (X509Certificate2 refused in new[] { Certificate("127.0.0.1"), Certificate("other.test", root) })
            {
                string screen = LogInOverTls(refused);
                Assert.Matches("errorText: .+", screen);
                Assert.Contains("usernameLoginText [a]", screen);
                Assert.True(string.IsNullOrEmpty(PlayerAccount.pa.pd.tokenKey));
            }
            Assert.DoesNotContain("usernameLoginText", LogInOverTls(Certificate("127.0.0.1", root)));
            Assert.Equal("t", PlayerAccount.pa.pd.tokenKey);
        }
        finally
        {
            store.Remove(X509CertificateLoader.LoadCertificate(root.RawData));
        }
    }
}
