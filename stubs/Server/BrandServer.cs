// Stand-in for the brand's server: answers the app's form posts to /front/?m=api from a small data folder.
using System.Collections.Concurrent;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.Extensions.FileProviders;

/// <summary>One form the app sent: its action (field "a") and all its fields.</summary>
public sealed record PostedForm(string Action, IReadOnlyDictionary<string, string> Fields, DateTime Time);

/// <summary>One SMS code request that passed the image code.</summary>
public sealed record SmsVerification(string Id, string CountryCode, string Phone, string UserName, string Code);

/// <summary>One scene opening recorded by openscenenum; its id is the one the app ties product clicks to.</summary>
public sealed record SceneOpening(string Id, string SceneId, string UserName, string BrandId);

/// <summary>One order of a designer (name) of a brand; State is its status, "0"…"8". Id and Number are given when it is added.</summary>
public sealed record BrandOrder(string Name, string BrandId, string State, string Total = "", string Pay = "", string Way = "", string Note = "",
    string MinImage = "", string BigImage = "", string CustomerName = "", string CustomerPhone = "", string CustomerAddress = "")
{
    public string Id { get; init; } = "";
    public string Number { get; init; } = "";
    public string Time { get; init; } = "";
}

/// <summary>The state of one server instance. Everything the app posts stays here, in memory.</summary>
public sealed class BrandServerState
{
    readonly object gate = new object();
    readonly List<PostedForm> posts = new List<PostedForm>();
    readonly List<SceneOpening> openings = new List<SceneOpening>();
    readonly ConcurrentDictionary<string, int> sceneUse = new ConcurrentDictionary<string, int>();
    readonly ConcurrentDictionary<string, SmsVerification> verifications = new ConcurrentDictionary<string, SmsVerification>();

    public BrandServerState(string dataDir) { DataDir = dataDir; }

    /// <summary>The users' own products deleted through delproduct (user name/product id).</summary>
    public ConcurrentDictionary<string, bool> DeletedProducts { get; } = new ConcurrentDictionary<string, bool>();

    /// <summary>The data folder (xieyi.txt, version.xml, scenes.xml; the brand's files in &lt;brand&gt;/, each user's own in user/&lt;name&gt;/, room scenes in scene/, help pages in help/; all served under /files/).</summary>
    public string DataDir { get; }

    /// <summary>When set, version_ncheck answers this version instead of the one in data/version.xml.</summary>
    public string Version { get; set; }

    /// <summary>Versions rlistxml answers for the files named by their path under Files/ (every other file is version "1").</summary>
    public ConcurrentDictionary<string, string> FileVersions { get; } = new ConcurrentDictionary<string, string>();

    /// <summary>The last image code issued by imgcode (null before the first one).</summary>
    public string ImageCode { get; set; }

    public IReadOnlyList<PostedForm> Posts { get { lock (gate) return posts.ToArray(); } }
    public IReadOnlyList<PostedForm> PostsOf(string action) { lock (gate) return posts.Where(p => p.Action == action).ToArray(); }
    public IReadOnlyList<SceneOpening> Openings { get { lock (gate) return openings.ToArray(); } }
    public IReadOnlyDictionary<string, SmsVerification> Verifications => verifications;

    /// <summary>The current use count of a scene (its usenum in scenes.xml until openscenenum raises it).</summary>
    public int UseCount(string sceneId)
    {
        var scene = BrandServer.ReadScenes(DataDir).FirstOrDefault(s => s.GetAttribute("id") == sceneId);
        return scene == null ? 0 : CountOf(scene);
    }

    internal int CountOf(XmlElement scene) =>
        sceneUse.GetOrAdd(scene.GetAttribute("id"), _ => int.TryParse(scene.GetAttribute("usenum"), out int n) ? n : 0);

    internal void Raise(XmlElement scene)
    {
        CountOf(scene);
        sceneUse.AddOrUpdate(scene.GetAttribute("id"), 1, (_, n) => n + 1);
    }

    internal void Record(PostedForm form) { lock (gate) posts.Add(form); }

    internal SceneOpening Open(string sceneId, string userName, string brandId)
    {
        lock (gate)
        {
            var opening = new SceneOpening((openings.Count + 1).ToString(), sceneId, userName, brandId);
            openings.Add(opening);
            return opening;
        }
    }

    internal void AddVerification(SmsVerification v) => verifications[v.Id] = v;

    readonly List<BrandOrder> orders = new List<BrandOrder>();
    readonly HashSet<string> deletedDemands = new HashSet<string>();

    /// <summary>The orders this instance keeps, in the order they were added.</summary>
    public IReadOnlyList<BrandOrder> Orders { get { lock (gate) return orders.ToArray(); } }

    /// <summary>Keeps a new order, giving it its id, number and time.</summary>
    public BrandOrder AddOrder(BrandOrder order)
    {
        lock (gate)
        {
            int id = orders.Count + 1;
            order = order with { Id = id.ToString(), Number = DateTime.Now.ToString("yyyyMMdd") + id.ToString("D4"), Time = DateTime.Now.ToString("yyyy-MM-dd HH:mm") };
            orders.Add(order);
            return order;
        }
    }

    /// <summary>Removes a demand of the designer (name) in data/demands.xml from this instance; false if it is unknown, another's or gone already.</summary>
    internal bool DeleteDemand(string id, string name)
    {
        lock (gate) return BrandServer.ReadDemands(DataDir).Any(d => d.GetAttribute("id") == id && d.GetAttribute("name") == name) && deletedDemands.Add(id);
    }

    internal bool DemandDeleted(string id) { lock (gate) return deletedDemands.Contains(id); }

    readonly List<Favourite> favourites = new List<Favourite>();

    /// <summary>The favourites the app added, each user's in the order added.</summary>
    public IReadOnlyList<Favourite> Favourites { get { lock (gate) return favourites.ToArray(); } }

    /// <summary>Keeps a favourite and gives its id; a product the user already keeps gives null.</summary>
    public string AddFavourite(string brandId, string userName, string productId)
    {
        lock (gate)
        {
            if (favourites.Any(f => f.BrandId == brandId && f.UserName == userName && f.ProductId == productId))
                return null;
            var favourite = new Favourite((favourites.Count + 1).ToString(), brandId, userName, productId);
            favourites.Add(favourite);
            return favourite.Id;
        }
    }
}

/// <summary>One product a user keeps among their favourites.</summary>
public sealed record Favourite(string Id, string BrandId, string UserName, string ProductId);

public static class BrandServer
{
    /// <summary>A blank 4x4 grey PNG: the image code picture (it carries no text).</summary>
    static readonly byte[] BlankPng = Convert.FromBase64String(
        "iVBORw0KGgoAAAANSUhEUgAAAAQAAAAECAAAAACMmsGiAAAADklEQVR4nGNoAAIGVAIAUBQIAXAlrj8AAAAASUVORK5CYII=");

    /// <summary>
    /// Builds and starts (without blocking) one server instance bound to url, e.g. "http://127.0.0.1:0".
    /// dataDir defaults to the data folder next to the assembly.
    /// </summary>
    public static WebApplication Start(string url, string dataDir = null)
    {
        dataDir = Path.GetFullPath(dataDir ?? Path.Combine(AppContext.BaseDirectory, "data"));
        var builder = WebApplication.CreateEmptyBuilder(new WebApplicationOptions { ContentRootPath = dataDir });
        builder.WebHost.UseKestrelCore().UseUrls(url);
        builder.Logging.AddConsole().SetMinimumLevel(LogLevel.Warning);
        builder.Services.AddSingleton(new BrandServerState(dataDir));

        var app = builder.Build();
        var state = app.Services.GetRequiredService<BrandServerState>();
        app.Use(async (context, next) =>
        {
            string path = context.Request.Path.Value ?? "";
            if (path == "/front" || path == "/front/")
                await HandleApi(context, state);
            else if (path.StartsWith("/files/") && path.EndsWith(".xml") && !path.Contains("..") && File.Exists(dataDir + path.Substring(6)))
                // The brand's XML files name this instance's own address as "{base}".
                await Xml(context, ReadData(dataDir, dataDir + path.Substring(6), context.Request.Scheme + "://" + context.Request.Host.Value));
            else
                await next(context);
        });
        app.UseStaticFiles(new StaticFileOptions
        {
            FileProvider = new PhysicalFileProvider(dataDir),
            RequestPath = "/files",
            ServeUnknownFileTypes = true,
            DefaultContentType = "application/octet-stream",
        });
        app.StartAsync().GetAwaiter().GetResult();
        return app;
    }

    /// <summary>The address the instance is really bound to, e.g. "http://127.0.0.1:41234" (no trailing slash).</summary>
    public static string Address(WebApplication app)
    {
        var addresses = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses;
        return addresses.First().TrimEnd('/');
    }

    /// <summary>The per-instance state of a started server.</summary>
    public static BrandServerState State(WebApplication app) => app.Services.GetRequiredService<BrandServerState>();

    static async Task HandleApi(HttpContext context, BrandServerState state)
    {
        var request = context.Request;
        // A scanned product QR (the product's page) asked for its image: the reply is the image's address.
        if (request.Query["a"] == "product" && request.Query["type"] == "peizhuanbao")
        {
            await Text(context, ProductImage(state, request.Query["brandid"], request.Query["id"], request.Scheme + "://" + request.Host.Value));
            return;
        }
        if (request.Query["m"] != "api")
        {
            context.Response.StatusCode = 404;
            return;
        }
        var fields = new Dictionary<string, string>();
        foreach (var q in request.Query)
            if (q.Key != "m")
                fields[q.Key] = q.Value.ToString();
        if (request.HasFormContentType)
            foreach (var f in await request.ReadFormAsync())
                fields[f.Key] = f.Value.ToString();
        string action = Field(fields, "a");
        state.Record(new PostedForm(action, fields, DateTime.Now));

        string baseUrl = request.Scheme + "://" + request.Host.Value;
        switch (action)
        {
            case "xieyi":
                await Text(context, File.ReadAllText(Path.Combine(state.DataDir, "xieyi.txt")).Trim());
                break;
            case "version_ncheck":
                await Xml(context, VersionNote(state, baseUrl));
                break;
            case "rlistxml":
                await Xml(context, FileList(state, fields, baseUrl));
                break;
            case "productclick":
                await Text(context, "1");
                break;
            case "sceneuse":
                await Xml(context, SceneUseNote(state));
                break;
            case "feedback":
                await Text(context, "1");
                break;
            case "getplan":
                await Xml(context, DemandNote(state, fields, baseUrl));
                break;
            case "delplan":
                await Text(context, state.DeleteDemand(Field(fields, "id"), Field(fields, "name")) ? "1" : "-1");
                break;
            case "addorder":
                // The order window's plan and customer: a new order, status "0".
                state.AddOrder(new BrandOrder(Field(fields, "name"), Field(fields, "brandid"), "0", Note: Field(fields, "note"),
                    CustomerName: Field(fields, "customername"), CustomerPhone: Field(fields, "customerphone"), CustomerAddress: Field(fields, "customeraddress")));
                await Text(context, "1");
                break;
            case "getorder":
                await Xml(context, OrderNote(state, fields));
                break;
            case "delproduct":
                await Text(context, DeleteProduct(state, fields));
                break;
            case "openscenenum":
                await Text(context, OpenScene(state, fields));
                break;
            case "showsceneimage":
                await SceneImage(context, state, Field(fields, "sceneid"));
                break;
            // Sign-in is not rebuilt and the account expiry is a licence check: every one is refused.
            case "m_login":
                await Text(context, "-2");          // 该用户不存在
                break;
            case "m_reg":
                await Text(context, "-3");          // 当前不允许注册用户，请联系软件管理员
                break;
            case "modify":
                await Text(context, "-2");          // 用户名不存在
                break;
            case "modifypassword":
                await Text(context, "-2");          // 用户名不存在
                break;
            // The device binding is a licence check: never bound. "-2" would keep the view polling.
            case "uPcYaoCodeT":
                await Text(context, "-1");
                break;
            case "imgcode":
                state.ImageCode = RandomNumberGenerator.GetInt32(0, 10000).ToString("D4");
                context.Response.Headers.CacheControl = "no-store";
                context.Response.ContentType = "image/png";
                await context.Response.Body.WriteAsync(BlankPng);
                break;
            case "smscode":
                await Text(context, SmsCode(state, fields));
                break;
            case "Get_Userfavorite":
                await Xml(context, FavouritesNote(state, fields));
                break;
            case "Add_Userfavorite":
                await Text(context, AddFavourite(state, fields));
                break;
            default:
                await Text(context, "");
                break;
        }
    }

    /// <summary>"1*&lt;new version&gt;" for a product in the user's own products_content.xml, else "-1*&lt;message&gt;".</summary>
    static string DeleteProduct(BrandServerState state, Dictionary<string, string> fields)
    {
        string name = Field(fields, "name"), id = Field(fields, "id");
        string file = Path.Combine(state.DataDir, "user", name, "products_content.xml");
        if (name == "" || !File.Exists(file) || !File.ReadAllText(file).Contains("cid=\"" + id + "\"") || !state.DeletedProducts.TryAdd(name + "/" + id, true))
            return "-1*该产品不存在";
        int.TryParse(Field(fields, "version"), out int version);
        return "1*" + (version + 1);
    }

    /// <summary>The address of a brand product's laying image, or "" when there is none.</summary>
    static string ProductImage(BrandServerState state, string brandId, string id, string baseUrl)
    {
        string path = "uploadfile/product/" + id + ".png";
        return brandId != "" && !brandId.Contains("..") && !id.Contains("..") && File.Exists(Path.Combine(state.DataDir, brandId, path)) ? baseUrl + "/files/" + brandId + "/" + path : "";
    }

    static string Field(Dictionary<string, string> fields, params string[] names)
    {
        foreach (string name in names)
            if (fields.TryGetValue(name, out string value) && value != "")
                return value;
        return "";
    }

    static Task Text(HttpContext context, string body)
    {
        context.Response.ContentType = "text/plain; charset=utf-8";
        return context.Response.WriteAsync(body, new UTF8Encoding(false));
    }

    static Task Xml(HttpContext context, string body)
    {
        context.Response.ContentType = "text/xml; charset=utf-8";
        return context.Response.WriteAsync(body, new UTF8Encoding(false));
    }

    /// <summary>Reads a data file, pointing "{base}" at this instance's own address.</summary>
    static string ReadData(string dataDir, string name, string baseUrl)
    {
        string text = File.ReadAllText(Path.Combine(dataDir, name)).Trim();
        return baseUrl == null ? text : text.Replace("{base}", baseUrl);
    }

    /// <summary>The scene elements of data/scenes.xml, read afresh each time.</summary>
    internal static List<XmlElement> ReadScenes(string dataDir)
    {
        var doc = new XmlDocument();
        doc.LoadXml(ReadData(dataDir, "scenes.xml", null));
        return doc.SelectNodes("note/scene").Cast<XmlElement>().ToList();
    }

    /// <summary>&lt;note&gt;&lt;xml version="…" link="…"/&gt;&lt;/note&gt;, from data/version.xml unless State.Version is set.</summary>
    static string VersionNote(BrandServerState state, string baseUrl)
    {
        var doc = new XmlDocument();
        doc.LoadXml(ReadData(state.DataDir, "version.xml", baseUrl));
        if (state.Version != null)
            ((XmlElement)doc.SelectSingleNode("note/xml")).SetAttribute("version", state.Version);
        return doc.DocumentElement.OuterXml;
    }

    /// <summary>&lt;note&gt;&lt;scene id="…" usenum="…"/&gt;…&lt;/note&gt; with no whitespace: the callers read every child node.</summary>
    static string SceneUseNote(BrandServerState state)
    {
        var sb = new StringBuilder("<note>");
        foreach (var scene in ReadScenes(state.DataDir))
            sb.Append("<scene id=\"").Append(System.Security.SecurityElement.Escape(scene.GetAttribute("id")))
              .Append("\" usenum=\"").Append(state.CountOf(scene)).Append("\"/>");
        return sb.Append("</note>").ToString();
    }

    /// <summary>
    /// &lt;note size="…"&gt; with &lt;xml title="…" url="…" version="…"/&gt; for every file of the brand's folder and of the
    /// user's own folder and of the help pages (title: the path under Files/), then the brand's scenes with their current use counts.
    /// </summary>
    static string FileList(BrandServerState state, Dictionary<string, string> fields, string baseUrl)
    {
        var sb = new StringBuilder();
        long size = 0;
        foreach (string folder in new[] { Field(fields, "brandid"), "user/" + Field(fields, "username"), "help" })
        {
            string dir = Path.Combine(state.DataDir, folder);
            if (folder.EndsWith("/") || folder == "" || folder.Contains("..") || !Directory.Exists(dir))
                continue;
            foreach (string file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
            {
                string title = Path.GetRelativePath(state.DataDir, file).Replace('\\', '/');
                size += new FileInfo(file).Length;
                sb.Append("<xml title=\"").Append(System.Security.SecurityElement.Escape(title))
                  .Append("\" url=\"").Append(System.Security.SecurityElement.Escape(baseUrl + "/files/" + title))
                  .Append("\" version=\"").Append(state.FileVersions.TryGetValue(title, out string v) ? v : "1").Append("\"/>");
            }
        }
        foreach (var scene in ReadScenes(state.DataDir))
        {
            scene.SetAttribute("usenum", state.CountOf(scene).ToString());
            sb.Append(scene.OuterXml.Replace("{base}", baseUrl));
        }
        return "<note size=\"" + size + "\">" + sb + "</note>";
    }

    /// <summary>The demand elements of data/demands.xml, read afresh each time.</summary>
    internal static List<XmlElement> ReadDemands(string dataDir)
    {
        var doc = new XmlDocument();
        doc.LoadXml(ReadData(dataDir, "demands.xml", null));
        return doc.SelectNodes("note/plan").Cast<XmlElement>().ToList();
    }

    /// <summary>&lt;note&gt;&lt;plan id name brandid style thumb caseid location content status detail/&gt;…&lt;/note&gt;: the designer's (name) demands of the brand, not deleted, with no whitespace.</summary>
    static string DemandNote(BrandServerState state, Dictionary<string, string> fields, string baseUrl)
    {
        var sb = new StringBuilder("<note>");
        foreach (var demand in ReadDemands(state.DataDir))
            if (demand.GetAttribute("name") == Field(fields, "name") && demand.GetAttribute("brandid") == Field(fields, "brandid") && !state.DemandDeleted(demand.GetAttribute("id")))
                sb.Append(demand.OuterXml.Replace("{base}", baseUrl));
        return sb.Append("</note>").ToString();
    }

    /// <summary>&lt;note&gt;&lt;order …/&gt;…&lt;/note&gt;: the orders of the designer (name) and brand, of one status or "all".</summary>
    static string OrderNote(BrandServerState state, Dictionary<string, string> fields)
    {
        string status = Field(fields, "status");
        var note = new XElement("note");
        foreach (var o in state.Orders)
            if (o.Name == Field(fields, "name") && o.BrandId == Field(fields, "brandid") && (status == "all" || o.State == status))
                note.Add(new XElement("order", new XAttribute("id", o.Id), new XAttribute("number", o.Number), new XAttribute("time", o.Time),
                    new XAttribute("total", o.Total), new XAttribute("pay", o.Pay), new XAttribute("state", o.State), new XAttribute("way", o.Way),
                    new XAttribute("note", o.Note), new XAttribute("minimage", o.MinImage), new XAttribute("bigimage", o.BigImage),
                    new XAttribute("cname", o.CustomerName), new XAttribute("cphone", o.CustomerPhone), new XAttribute("caddress", o.CustomerAddress)));
        return note.ToString(SaveOptions.DisableFormatting);
    }

    /// <summary>Raises the scene's use count and answers "1*&lt;opening id&gt;", or "-1" for an unknown scene.</summary>
    static string OpenScene(BrandServerState state, Dictionary<string, string> fields)
    {
        string sceneId = Field(fields, "sceneid");
        var scene = ReadScenes(state.DataDir).FirstOrDefault(s => s.GetAttribute("id") == sceneId);
        if (scene == null)
            return "-1";
        state.Raise(scene);
        return "1*" + state.Open(sceneId, Field(fields, "username"), Field(fields, "brandid")).Id;
    }

    /// <summary>The scene's big image, data/sceneimage/&lt;sceneid&gt;.jpg, as bytes; the text "null" for a scene that has none.</summary>
    static async Task SceneImage(HttpContext context, BrandServerState state, string sceneId)
    {
        string path = Path.Combine(state.DataDir, "sceneimage", Path.GetFileName(sceneId) + ".jpg");
        if (sceneId == "" || !File.Exists(path))
        {
            await Text(context, "null");
            return;
        }
        context.Response.ContentType = "image/jpeg";
        await context.Response.Body.WriteAsync(await File.ReadAllBytesAsync(path));
    }

    /// <summary>&lt;note&gt;&lt;favorite id="…" proid="…"/&gt;…&lt;/note&gt;: the user's favourites, no whitespace.</summary>
    static string FavouritesNote(BrandServerState state, Dictionary<string, string> fields)
    {
        var sb = new StringBuilder("<note>");
        foreach (var f in state.Favourites.Where(f => f.BrandId == Field(fields, "brandid") && f.UserName == Field(fields, "username")))
            sb.Append("<favorite id=\"").Append(f.Id).Append("\" proid=\"")
              .Append(System.Security.SecurityElement.Escape(f.ProductId)).Append("\"/>");
        return sb.Append("</note>").ToString();
    }

    /// <summary>"1*&lt;favourite id&gt;", or "-1*已经收藏过了" for a product the user already keeps.</summary>
    static string AddFavourite(BrandServerState state, Dictionary<string, string> fields)
    {
        string id = state.AddFavourite(Field(fields, "brandid"), Field(fields, "username"), Field(fields, "proid"));
        return id == null ? "-1*已经收藏过了" : "1*" + id;
    }

    /// <summary>"1*&lt;verification id&gt;" when imgcode matches the last image code, else "-1*图形验证码错误".</summary>
    static string SmsCode(BrandServerState state, Dictionary<string, string> fields)
    {
        string phone = Field(fields, "phone", "tel");
        string userName = Field(fields, "username", "name");
        if (phone == "" && userName == "")
            return "-3*请填写手机号码或用户名";
        string code = Field(fields, "imgcode");
        if (state.ImageCode == null || code != state.ImageCode)
            return "-1*图形验证码错误";
        var v = new SmsVerification(Guid.NewGuid().ToString("N"), Field(fields, "coutrycode", "countrycode"),
            phone, userName, RandomNumberGenerator.GetInt32(0, 1000000).ToString("D6"));
        state.AddVerification(v);
        return "1*" + v.Id;
    }
}

static class Program
{
    static void Main(string[] args)
    {
        string url = "http://127.0.0.1:5080";
        string data = null;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i].StartsWith("--urls=")) url = args[i].Substring(7);
            else if (args[i].StartsWith("--data=")) data = args[i].Substring(7);
            else if (args[i] == "--urls" && i + 1 < args.Length) url = args[++i];
            else if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
        }
        var app = BrandServer.Start(url, data);
        Console.WriteLine("Brand server stand-in listening on " + BrandServer.Address(app));
        app.WaitForShutdownAsync().GetAwaiter().GetResult();
    }
}
