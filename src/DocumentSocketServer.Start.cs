using System;
using WebSocketSharp.Server;

namespace Plugins.Socket
{
    public partial class DocumentSocketServer
    {
        // Starts the server for the browser extension, and again at each tick while it is not listening (a taken port).
        private void OnTimedEvent()
        {
            if (_wssv is not null && _wssv.IsListening)
                return;
            try
            {
                _wssv = new WebSocketServer($"ws://localhost:{_port}");
                _wssv.AddWebSocketService<DocumentExtension>(Constants.DocumentExtensionPath);
                _wssv.Start();
            }
            catch (Exception)
            {
            }
        }
    }
}
