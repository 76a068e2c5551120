using System.Collections.Generic;
using System.Collections.Concurrent;
using ManicTime.Client.Tracker.EventTracking.Publishers.ApplicationTracking;
using Finkit.ManicTime.Shared;
using Newtonsoft.Json;
using WebSocketSharp;
using WebSocketSharp.Server;

using System.IO;
using System.Timers;
using System;
using Finkit.ManicTime.Shared.Helpers;
using Finkit.ManicTime.Shared.Logging;

namespace Plugins.Socket
{
    public class BrowserMessage
    {
        public string ProcessName { get; set; }
        public int? ProcessId { get; set; }
        public string Title { get; set; }
        public bool? IsPrivate { get; set; }
        public string Url { get; set; }
        public string DocumentType { get; set; }
        public string Document { get; set; }
        public string DocumentName { get; set; }
        public string DocumentGroup { get; set; }

    }
    public partial class DocumentSocketServer
    {
        // Needed because in ES module we can not detect GetWindowThreadProcessId of iframe. 
        // If we can not detect process ID then sometime we can not detect URL and this we can not match the document to show.
        // Chrome sometimes does not detect flash etc process as its child to be able to provide its Id.
        public static LruCache<int?, BrowserMessage> DocumentCacheById { get; private set; }
        public static LruCache<string, BrowserMessage> DocumentCacheByProcessName { get; private set; }
		
        public DocumentSocketServer()
        {
			#if (DEBUG)
				_port = Constants.DebugSocketServerPort;
			#else
				_port = Constants.ReleaseSocketServerPort;
			#endif
            
            var timer = new System.Timers.Timer
            {
                AutoReset = true,
                Interval = Constants.FlashPropertyCheckInterval,
            };
            timer.Elapsed += OnTimedEvent;
            timer.Start();
            TimeSpan timeSpan = TimeSpan.FromMinutes(Constants.CacheRemoveItemsWhichAreOlderThan);
            int? itemsCountLimit = null;
            DocumentCacheById = new(itemsCountLimit, timeSpan, enableExpiration: true);
            DocumentCacheByProcessName = new(itemsCountLimit, timeSpan, enableExpiration: true);
            OnTimedEvent();
        }

        public static DocumentInfo GetDocument(string processName, int? processId)
        {
            var message = FindMessage(processName, processId);
            if (message is null)
            {
                return null;
            }
            return GetDocument(message);
        }

        private static DocumentInfo GetDocument(BrowserMessage message)
        {
            if (message.DocumentType is null)
            {
                return GetUrlDocument(message);
            }
            string documentType = message.DocumentType;
            string documentName = message.DocumentName ?? GetUrlOrFile(message.Document, documentType);
            if (documentName is null)
            {
                return null;
            }
            
            string documentGroup = message.DocumentGroup ?? GetHost(documentName, documentType);

            return new DocumentInfo
            { 
                DocumentGroupName = documentGroup,
                DocumentName = documentName, 
                DocumentType = documentType, 
                Title = message.Title,
            };
        }

        private static DocumentInfo GetUrlDocument(BrowserMessage message)
        {
            message.DocumentType = Constants.DocumentUrlType;
            message.Document = message.Url;

            return GetDocument(message);
        }

        static string GetUrlOrFile(string name, string documentType)
        {
            bool isUrl = documentType == Constants.DocumentUrlType;
            if (isUrl)
            {
                var url = UrlHelper.ExtractUrl(name);
                if (url is null)
                    return null;
                return url.ToString();
            }

            return name;

        }
        static string GetHost(string name, string documentType)
        {
            bool isUrl = documentType == Constants.DocumentUrlType;
            if (isUrl)
            {
                var url = UrlHelper.ExtractUrl(name);
                if (url is null)
                    return null;
                return url.Host;
            }
            else if (documentType == Constants.DocumentFileType)
            {
                return Path.GetFileName(name);
            }

            return name;
        }

        public static bool? IsPrivate(string processName, int? processId)
        {
            var message = FindMessage(processName, processId);
            if (message is null)
                return null;

            return message.IsPrivate;
        }

        private static BrowserMessage FindMessage(string processName, int? processId)
        {
            var message = DocumentCacheById.GetValueOrDefault(processId);
            if (message is null)
            {
                var mappedProcessName = _mapProcessNames.GetValueOrDefault(processName.ToLower())?.ToLower() ?? processName.ToLower();
                message = DocumentCacheByProcessName.GetValueOrDefault(mappedProcessName);
            }

            return message;
        }

        private void OnTimedEvent(object source, ElapsedEventArgs e)
        {
            OnTimedEvent();
        }

    public static Dictionary<string, string> _mapProcessNames = new()
        {
            { "vivaldi"          , "chrome" },
            { "brave-browser"    , "chrome" },
            { "brave"            , "chrome" },
            { "microsoft-edge"   , "chrome" },
        };    

        private int _port;
        private WebSocketServer _wssv;
    }
    
    public class DocumentExtension : WebSocketBehavior
    {
        public DocumentExtension()
        {
            IgnoreExtensions = Constants.DocumentExtensionIgnoreExtensions;
        }

        protected override void OnMessage(MessageEventArgs e)
        {
            var message = JsonConvert.DeserializeObject<BrowserMessage>(e.Data);
            if (message.ProcessId == null)
            {
                DocumentSocketServer.DocumentCacheByProcessName[message.ProcessName.ToLower()] = message;
            }
            else
            {
                DocumentSocketServer.DocumentCacheById[message.ProcessId.Value] = message;
            }
        }
        protected override void OnOpen()
        {
        }

        protected override void OnClose(CloseEventArgs e)
        {
        }

        protected override void OnError(WebSocketSharp.ErrorEventArgs e)
        {
        }
    }
}
