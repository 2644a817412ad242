/*
 * Raises one event per request: SetSource passes the URL through SourceChanging, while
 * StopViewLoading and MakeSnapShot raise their events with null arguments; each call does nothing
 * when no handler is attached.
 */
using System;

namespace melvoza.Controls
{
    public class CustomWebView : Microsoft.Maui.Controls.WebView
    {
        public EventHandler<string> CustomNavigating, CustomNavigated, SourceChanging;
        public EventHandler StopLoadingRequest, SnapShotRequested;
        public void SetSource(string url)
        {
            SourceChanging?.Invoke(this, url);
        }
        public void StopViewLoading()
        {
            StopLoadingRequest?.Invoke(this, null);
        }
        public void MakeSnapShot()
        {
            SnapShotRequested?.Invoke(this, null);
        }
    }
}
