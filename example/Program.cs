// Does the host's part and no more: loads the plug-in, then asks it about the process on each input line: "name [id]".
using System;
using System.Linq;
using ManicTime.Client.Tracker.EventTracking.Publishers.ApplicationTracking;
using Microsoft.Extensions.DependencyInjection;
using Plugins.Socket;

// Registers the plug-in's services through its own configurator and resolves both query services.
// It then answers each line of standard input until input ends, sending the same name and id to
// both services and printing "none" when either gives null.
var services = new ServiceCollection();
new SocketPluginServiceConfigurator().ConfigureServices(services);
var provider = services.BuildServiceProvider();
var documents = provider.GetRequiredService<IDocumentRetreiver>();
var statuses = provider.GetRequiredService<IApplicationStatusProvider>();

string line;
while ((line = Console.ReadLine()) is not null)
{
    // Repeated spaces yield no empty words, so a blank or all-space line gives zero words and is
    // skipped.
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0)
        continue;
    // A missing or non-numeric second word gives a null id, so "chrome x" queries with no id.
    int? id = int.TryParse(words.ElementAtOrDefault(1), out var number) ? number : null;
    var document = documents.GetDocument(new ApplicationInfo { ProcessName = words[0], ProcessId = id });
    Console.WriteLine(document is null
        ? "document: none"
        : $"document: {document.DocumentName}, group: {document.DocumentGroupName}, type: {document.DocumentType}, title: {document.Title}");
    var status = statuses.GetApplicationStatus(new ActiveProcess { ProcessName = words[0], ProcessId = id }, 0);
    Console.WriteLine($"status: {status?.ToString() ?? "none"}");
}
