using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Dreams;
using Play;
using UnityEngine;
using Xunit;

/// <summary>
/// Job 33, the error log upload, and the rules of the framework the server calls rest on: Net's
/// retry on status 0 and the JSON of a save node.
/// </summary>
public class NetTests
{
    static List<string> LoggedMessages(string phone)
    {
        var file = File.ReadAllText(Path.Combine(phone, "Exceptions.txt")).ToDictionary();
        return ((List<object>)file["Exceptions"]).Select(e => (string)((Dictionary<string, object>)e)["msg"]).ToList();
    }

    [Fact]
    public void ErrorsAreKeptOnceAndTheNextLaunchSendsFiveAndDropsThem()
    {
        string phone = Game.Start();
        // The same error from the same place is kept once.
        foreach (int i in new[] { 0, 1, 2, 3, 4, 5, 0 })
            Debug.LogError("error " + i);
        // Errors after a return from the background are kept too.
        Game.Run("focus off", "focus on");
        Debug.LogError("error 6");
        Game.Run("focus off");
        var kept = LoggedMessages(phone);
        Assert.Equal(1, kept.Count(m => m == "error 0"));
        Assert.Contains("error 6", kept);

        Game.Run("quit");
        Game.Launch(phone);
        Game.Run("wait 2", "focus off");
        var left = LoggedMessages(phone);
        Assert.Empty(kept.Take(5).Intersect(left));
        Assert.Equal(kept.Skip(5), left.Take(kept.Count - 5));
    }

    /// <summary>
    /// Sends the game's calls to one service to another address while Target is set.
    /// </summary>
    class Redirect : IWebRequestCreate
    {
        public static string Target;

        public WebRequest Create(Uri uri)
        {
            return WebRequest.CreateHttp(Target == null ? uri : new Uri(Target + uri.PathAndQuery));
        }
    }

    /// <summary>
    /// A loopback listener on a free port: it drops the first connections, as many as drops, inside their reply, then answers each
    /// call with its body, encrypted under the call's secret as the server does (chunked: with no length).
    /// </summary>
    static (HttpListener, Func<int>) Listen(int drops, bool chunked = false)
    {
        var socket = new TcpListener(IPAddress.Loopback, 0);
        socket.Start();
        int port = ((IPEndPoint)socket.LocalEndpoint).Port;
        socket.Stop();
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        int calls = 0;
        Task.Run(() =>
        {
            while (listener.IsListening)
            {
                var context = listener.GetContext();
                if (++calls <= drops)
                {
                    // Cut off one byte into a reply of ten.
                    context.Response.ContentLength64 = 10;
                    context.Response.OutputStream.Write(new byte[1], 0, 1);
                    context.Response.Abort();
                    continue;
                }
                string secret = context.Request.Url.AbsolutePath.Trim('/').Split('/').Last();
                var memory = new MemoryStream();
                context.Request.InputStream.CopyTo(memory);
                var reply = Crypt.Encrypt(Crypt.Decrypt(memory.ToArray(), secret), secret);
                if (chunked)
                    context.Response.SendChunked = true;
                else
                    context.Response.ContentLength64 = reply.Length;
                context.Response.OutputStream.Write(reply, 0, reply.Length);
                context.Response.Close();
            }
        });
        Redirect.Target = "http://127.0.0.1:" + port;
        return (listener, () => calls);
    }

    [Fact]
    public void NetCallIsRetriedOnStatusZeroUpToThreeTimes()
    {
        Game.Start();
        WebRequest.RegisterPrefix("http://127.0.0.1:5000/log/", new Redirect());
        try
        {
            // Dropped once: the retry is answered.
            var (listener, calls) = Listen(1);
            Response answer = null;
            Net.Post(GameServices.Log, "{\"logs\":[]}", r => answer = r);
            Assert.True(EngineLoop.WaitFor(() => answer != null, 10f));
            Assert.Equal(HttpStatusCode.OK, answer.StatusCode);
            Assert.Equal("{\"logs\":[]}", answer.GetDecodedResponse());
            Assert.Equal(2, calls());
            listener.Stop();

            // Dropped every time: three tries, then one answer of status 0.
            (listener, calls) = Listen(10);
            var answers = new List<Response>();
            Net.Post(GameServices.Log, "{}", answers.Add);
            Assert.True(EngineLoop.WaitFor(() => answers.Count > 0, 15f));
            Game.Run("wait 1");
            Assert.Equal((HttpStatusCode)0, answers.Single().StatusCode);
            Assert.Equal(3, calls());
            listener.Stop();

            // A reply without a length is read to its end.
            (listener, calls) = Listen(0, true);
            answer = null;
            Net.Post(GameServices.Log, "{\"logs\":[1]}", r => answer = r);
            Assert.True(EngineLoop.WaitFor(() => answer != null, 10f));
            Assert.Equal("{\"logs\":[1]}", answer.GetDecodedResponse());
            listener.Stop();
        }
        finally
        {
            Redirect.Target = null;
        }
    }

    [Fact]
    public void AnActionPostedFromTheNetworkThatThrowsRunsOnceAndLeavesTheOthersToRunOnce()
    {
        Game.Start();
        int runs = 0;
        UnityBroker.PostToUnity(() => runs++);
        UnityBroker.PostToUnity(() => throw new InvalidOperationException("posted"));
        Game.Run("wait 1");
        UnityBroker.PostToUnity(() => { });
        Game.Run("wait 1");
        Assert.Equal(1, runs);
    }

    [Fact]
    public void ASaveNodeComesBackThroughJsonAsItsClientReadsIt()
    {
        Game.Start();
        var special = Singleton<SpecialEventManager>.Instance;
        special.AddScoreEvent(7);
        var node = new Dictionary<string, object>();
        ((IDataClient)special).SaveData(ref node);

        special.EventScore = 0;
        ((IDataClient)special).LoadData(ProjectInfo.ApplicationVersion, node.ToJson(true).ToDictionary());
        Assert.Equal(7, special.EventScore);
    }
}
