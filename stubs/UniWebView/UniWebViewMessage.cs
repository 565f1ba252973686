// Stand-in for UniWebView 3: UniWebViewMessage, a uniwebview:// URL split into scheme, path and URL-decoded arguments.
using System;
using System.Collections.Generic;

public struct UniWebViewMessage
{
    public string RawMessage { get; private set; }
    public string Scheme { get; private set; }
    public string Path { get; private set; }
    public Dictionary<string, string> Args { get; private set; }

    // "scheme://path?key=value&key2=value2"; the path keeps its case (System.Uri would lower it as a host name).
    internal UniWebViewMessage(string rawMessage) : this()
    {
        RawMessage = rawMessage;
        Args = new Dictionary<string, string>();
        string rest = rawMessage;
        int schemeEnd = rest.IndexOf("://", StringComparison.Ordinal);
        if (schemeEnd >= 0)
        {
            Scheme = rest.Substring(0, schemeEnd);
            rest = rest.Substring(schemeEnd + 3);
        }
        else Scheme = "";
        string query = "";
        int q = rest.IndexOf('?');
        if (q >= 0)
        {
            query = rest.Substring(q + 1);
            rest = rest.Substring(0, q);
        }
        Path = Decode(rest.TrimEnd('/'));
        foreach (var pair in query.Split('&'))
        {
            if (pair.Length == 0) continue;
            int eq = pair.IndexOf('=');
            string key = Decode(eq >= 0 ? pair.Substring(0, eq) : pair);
            Args[key] = eq >= 0 ? Decode(pair.Substring(eq + 1)) : "";
        }
    }

    static string Decode(string s)
    {
        try
        {
            return Uri.UnescapeDataString(s);
        }
        catch (UriFormatException)
        {
            return s;
        }
    }
}
