/*
 * Sends encrypted POST requests to game services and retries failed ones. Each call gets a fresh
 * random key that encrypts the body, ends the URL and tags the request. The tag indexes the try
 * count and the caller's callback, which CheckCallExecution and CallCallback look up when Network
 * reports back. GetDecodedResponse decodes replies with that same key.
 */
using Dreams;
using System;
using System.Collections.Generic;
using System.Linq;

public static class Net
{
    const int DEFAULT_RETRY_COUNT = 3;

    static Dictionary<string, int> mTries = new Dictionary<string, int>();

    static Dictionary<string, Network.Callback> mCallbacks = new Dictionary<string, Network.Callback>();

    public static void Post(GameServices service, string postContent, Network.Callback callback)
    {
        Post(service, postContent, DEFAULT_RETRY_COUNT, callback);
    }

    /// <summary>
    /// Builds the same request but sends nothing. It resolves the response at once with status 0
    /// and an exception, and hands it straight to the callback.
    /// </summary>
    static void Reject(GameServices service, string postContent, Network.Callback callback)
    {
        string secret;
        byte[] body;
        string url;
        GenerateCall(service, postContent, out url, out secret, out body);
        var response = new Response(url, "Application/binary", body);
        response.Resolve(0, "Application/binary", null, new Exception("Net usage rejected"), 0, null);
        callback(response);
    }

    public static void Post(GameServices service, string postContent, int retryCount, Network.Callback callback)
    {
        string secret;
        byte[] body;
        string url;
        GenerateCall(service, postContent, out url, out secret, out body);
        mTries[secret] = 1;
        mCallbacks[secret] = callback;
        Network.Post(CheckCallExecution, url, body, "Application/binary", secret);
    }

    public static void GenerateCall(GameServices service, string contents, out string url, out string secret, out byte[] body)
    {
        secret = Crypt.GenerateKey();
        body = Crypt.Encrypt(contents, secret);
        // Produces server/path/version/key/, where the key is the one that encrypted the body.
        url = string.Format("{0}/{1}/{2}/{3}/",
            SharedData.GetServerAddress(),
            GameServiceUrls.GetURL(service),
            ProjectInfo.ApplicationVersion,
            secret);
    }

    private static void CheckCallExecution(Response response)
    {
        var secret = response.Tag as string;
        // Any positive status counts as an answer and is passed on; status 0 is treated as a
        // failed send. Tries go 1, 2, 3 across three sends and the third failure is passed on, so
        // a call is sent at most three times.
        if (response.StatusCode > 0)
        {
            CallCallback(secret, response);
        }
        else if (mTries[secret] == DEFAULT_RETRY_COUNT)
        {
            CallCallback(secret, response);
        }
        else
        {
            mTries[secret] = mTries[secret] + 1;
            Network.Post(CheckCallExecution, response.Url, response.RequestBody, response.RequestContentType, secret);
        }
    }

    private static void CallCallback(string secret, Response response)
    {
        // Both entries are removed before the callback runs, so a callback that posts again starts
        // with fresh state.
        if (mCallbacks.ContainsKey(secret))
        {
            var callback = mCallbacks[secret];
            mTries.Remove(secret);
            mCallbacks.Remove(secret);
            if (callback != null)
                callback(response);
        }
        else
        {
            Log.ef("[Net] Secret not found in callback cache ({0} pending)", mCallbacks.Count);
        }
    }

    public static string GetDecodedResponse(this Response self)
    {
        return Crypt.Decrypt(self.Body, self.Tag as string);
    }
}
