using System;
using System.Threading;
using ManicTime.Client.Tracker.EventTracking.Handlers.StatusTracking;
using ManicTime.Client.Tracker.EventTracking.Publishers.ApplicationTracking;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using Plugins.Socket;
using WebSocketSharp;
using Xunit;

// One class: its tests run one after another, as the caches are static and the port fixed.
public class PluginTests
{
#if DEBUG
    const int Port = Constants.DebugSocketServerPort;
#else
    const int Port = Constants.ReleaseSocketServerPort;
#endif
    readonly IDocumentRetreiver _documents;
    readonly IApplicationStatusProvider _statuses;

    // Joins the plug-in as the host does.
    public PluginTests()
    {
        var services = new ServiceCollection();
        new SocketPluginServiceConfigurator().ConfigureServices(services);
        var provider = services.BuildServiceProvider();
        _documents = provider.GetService<IDocumentRetreiver>();
        _statuses = provider.GetService<IApplicationStatusProvider>();
    }

    // Sends the messages as the browser extension does, and waits until the plug-in has them.
    static void Send(Func<bool> received, params object[] messages)
    {
        using var socket = new WebSocket($"ws://localhost:{Port}{Constants.DocumentExtensionPath}");
        socket.Connect();
        // Under .NET the library drops a connection whose first message comes while it still opens the session.
        Assert.True(socket.Ping());
        foreach (var message in messages)
            socket.Send(JsonConvert.SerializeObject(message));
        Assert.True(SpinWait.SpinUntil(received, 5000));
    }

    DocumentInfo Document(string processName, int? processId) =>
        _documents.GetDocument(new ApplicationInfo { ProcessName = processName, ProcessId = processId });

    ApplicationStatus? Status(string processName, int? processId) =>
        _statuses.GetApplicationStatus(new ActiveProcess { ProcessName = processName, ProcessId = processId }, 0);

    [Fact]
    public void HostResolvesBothServices()
    {
        Assert.IsType<SocketDocumentRetreiver>(_documents);
        Assert.IsType<SocketStatusProvider>(_statuses);
    }

    [Fact]
    public void PageSentOverSocketIsTheProcessDocument()
    {
        Send(() => Document("chrome", 4242) is not null,
            new { ProcessName = "chrome", ProcessId = 4242, Url = "https://example.org/a?b=1", Title = "A page" });

        var document = Document("chrome", 4242);
        Assert.Equal("https://example.org/a?b=1", document.DocumentName);
        Assert.Equal("example.org", document.DocumentGroupName);
        Assert.Equal(Constants.DocumentUrlType, document.DocumentType);
        Assert.Equal("A page", document.Title);
    }

    [Fact]
    public void StatusIsPrivatePublicOrNone()
    {
        Send(() => Status("firefox", 2) is not null,
            new { ProcessName = "firefox", ProcessId = 1, IsPrivate = true, Url = "https://a.org" },
            new { ProcessName = "firefox", ProcessId = 2, IsPrivate = false, Url = "https://b.org" });

        Assert.Equal(ApplicationStatus.Private, Status("firefox", 1));
        Assert.Equal(ApplicationStatus.Public, Status("firefox", 2));
        Assert.Null(Status("firefox", 3));
    }

    [Fact]
    public void DocumentRules()
    {
        Send(() => Document("code", 13) is not null,
            new { ProcessName = "Chrome", Url = "https://c.org/page" },
            new { ProcessName = "code", ProcessId = 11, Url = "not a url" },
            new { ProcessName = "code", ProcessId = 12, DocumentType = Constants.DocumentFileType, Document = "/home/me/notes.txt" },
            new { ProcessName = "code", ProcessId = 13, DocumentType = "project", Document = "x", DocumentName = "Name", DocumentGroup = "Group" });

        foreach (var browser in new[] { "chrome", "Vivaldi", "brave", "brave-browser", "microsoft-edge" })
            Assert.Equal("c.org", Document(browser, 100).DocumentGroupName);
        Assert.Null(Document("code", 11));
        Assert.Equal("/home/me/notes.txt", Document("code", 12).DocumentName);
        Assert.Equal("notes.txt", Document("code", 12).DocumentGroupName);
        Assert.Equal("Name", Document("code", 13).DocumentName);
        Assert.Equal("Group", Document("code", 13).DocumentGroupName);
    }
}
