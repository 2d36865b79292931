/*
 * Tests two services outside the scripted flows. Lobby() builds a bare scene from four objects,
 * each holding one component, and only GameManager's component is disabled. The purchase test
 * marks the store as paid, opens the no-ads popup through UIManager and buys. The report test
 * serves HTTP on a free loopback port, points the collector's private address at that port, and
 * waits for its POST.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class ServiceTests
{
    static UserDataManager Data { get { return UserDataManager.instance; } }

    /// <summary>
    /// xUnit makes a new instance for every test, so each test starts from a reset scene.
    /// </summary>
    public ServiceTests() { TestScene.Reset(); }

    /// <summary>
    /// The lobby UI with the store; GameManager is there to be found, but does not start the game.
    /// </summary>
    static void Lobby()
    {
        // The order of roots sets which component goes on which object: objects[i] gets roots[i].
        Type[] roots = { typeof(TableManager), typeof(UIManager), typeof(UnityInApp.InAppPurchase), typeof(GameManager) };
        GameObject[] objects = roots.Select(t => new GameObject(t.Name)).ToArray();
        for (int i = 0; i < roots.Length; i++)
        {
            // Each object is inactive while its component is added and enabled, and
            // Engine.LoadScene then takes them all at once.
            objects[i].SetActive(false);
            ((Behaviour)objects[i].AddComponent(roots[i])).enabled = roots[i] != typeof(GameManager);
        }
        Engine.LoadScene(objects);
    }

    [Fact]
    public void PaidRemoveAdsPurchaseFlagsNoAdsAndGrantsGemsAndGold()
    {
        Lobby();
        MonoBehaviourSingleton<UnityInApp.InAppPurchase>.instance.SetPaid();
        // These are the balances before the purchase, so the assert checks the gain and not a
        // fixed total.
        int gem = Data.GetGem(), gold = Data.GetGold();
        UIManager.instance.GetPopup.OpenPopup_NoAds();

        UnityEngine.Object.FindObjectOfType<UIPopup_NoAds>().OnBuy();

        // One array assert reports all three values together. From 0 gems and 0 gold the expected
        // array is {1, 100, 5000}.
        Assert.Equal(new[] { 1, gem + 100, gold + 5000 }, new[] { Data.GetBuyRemoveAdsState(), Data.GetGem(), Data.GetGold() });
    }

    [Fact]
    public async Task GameStateReportReachesTheTestServerWithItsType()
    {
        // Binding port 0 lets the system choose a free port, and stopping the probe frees it for
        // HttpListener.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        HttpListener server = new HttpListener();
        server.Prefixes.Add("http://127.0.0.1:" + port + "/");
        server.Start();
        // The wait for a request starts before the request is sent, so an early POST is still
        // caught.
        Task<HttpListenerContext> received = server.GetContextAsync();

        GameInfoCollector collector = new GameObject("GameInfoCollector").AddComponent<GameInfoCollector>();
        Engine.RunFrame();
        // Start points the collector at its test server; the test listens on a free port of that host.
        FieldInfo address = typeof(GameInfoCollector).GetField("ServerAddress", BindingFlags.NonPublic | BindingFlags.Instance);
        // Only the ":10000/" part of the address is swapped, and the rest of it is kept.
        address.SetValue(collector, ((string)address.GetValue(collector)).Replace(":10000/", ":" + port + "/"));
        collector.RequestGameState(2);

        // If the five-second delay finishes first, WhenAny returns the delay task and Assert.Same
        // fails.
        Assert.Same(received, await Task.WhenAny(received, Task.Delay(5000)));
        HttpListenerContext context = await received;
        string body = new StreamReader(context.Request.InputStream).ReadToEnd();
        // The response is closed before the asserts, so the collector's request ends whatever the
        // result.
        context.Response.Close();
        server.Stop();
        Assert.Equal("POST /sendState", context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath);
        Assert.Equal("type=2", body);
    }
}
