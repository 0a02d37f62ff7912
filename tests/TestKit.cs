using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Xunit;

// The engine stand-in is one static world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The account server stand-in, started once in this process, and players made against it, each
/// with its own save folder.
/// </summary>
public static class TestKit
{
    static AccountServer server;
    static int port;
    static int accounts;

    public static AccountServer Server
    {
        get
        {
            if (server == null)
            {
                TcpListener l = new TcpListener(IPAddress.Loopback, 0);
                l.Start();
                port = ((IPEndPoint)l.LocalEndpoint).Port;
                l.Stop();
                server = new AccountServer();
                server.Start(port);
            }
            return server;
        }
    }

    public static string Url => "http://127.0.0.1:" + (Server != null ? port : 0) + "/";

    /// <summary>
    /// A new player on the Menu screen, its Play button interactable; keepSave starts it on the
    /// save folder of the last one.
    /// </summary>
    public static GamePlayer Start(bool keepSave = false)
    {
        if (!keepSave)
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", Directory.CreateTempSubdirectory("game").FullName);
        GamePlayer p = new GamePlayer(Url);
        p.Wait(4);
        return p;
    }

    public static string SaveFile => Environment.GetEnvironmentVariable("GAME_DATA_PATH") + "/save.jog";

    /// <summary>
    /// Signs a new account up and confirms it through the Menu, returning its name; the password is "pw".
    /// </summary>
    public static string SignUp(GamePlayer p)
    {
        string name = "player" + ++accounts;
        p.Run("send AccountPanel ShowCreateAccountPanel true");
        p.Run("type usernameText " + name);
        p.Run("type emailText " + name + "@mail.test");
        p.Run("type passwordText pw");
        p.Run("type passwordText2 pw");
        p.Run("send AccountPanel VerifyCreateAccount");
        p.Run("type keyEmailConfirmationText " + Server.LastMail);
        p.Run("send AccountPanel VerifyEmailConfirmation");
        return name;
    }

    /// <summary>
    /// A player logged in with a new account, on the Menu screen.
    /// </summary>
    public static GamePlayer LoggedIn()
    {
        GamePlayer p = Start();
        string name = SignUp(p);
        p.Run("type usernameLoginText " + name);
        p.Run("type passwordLoginText pw");
        p.Run("send AccountPanel VerifyLogin");
        p.Wait(1);
        return p;
    }
}
