// Stand-in for the native in-app web view plugin (WebPlugin): no page is drawn or fetched; it keeps
// the address it was asked to show (with its back/forward history) and shows it on `screen`.
using System;
using System.Collections.Generic;
using UnityEngine;

public class WebPlugin : MonoBehaviour, IScreenInfo
{
    private readonly List<string> history = new List<string>();
    private int current = -1;
    private string home;
    private Action<string> command;

    public bool IsOpen { get; private set; }
    public string Url { get { return current >= 0 ? history[current] : null; } }
    public string Post { get; private set; }

    // Opens the view on url; the page sends its commands to callback; post is a form body.
    public void webTo(string url, Action<string> callback, string post = null)
    {
        history.Clear();
        current = -1;
        home = url;
        Post = post;
        command = callback;
        IsOpen = true;
        Go(url);
    }

    public void LoadURL(string url, Action<string> callback)
    {
        if (callback != null) command = callback;
        Post = null;
        Go(url);
    }

    public void GoHome()
    {
        if (home != null) Go(home);
    }

    public void GoBack()
    {
        if (current > 0) current--;
    }

    public void GoForward()
    {
        if (current < history.Count - 1) current++;
    }

    public void webClose()
    {
        IsOpen = false;
        command = null;
    }

    private void Go(string url)
    {
        history.RemoveRange(current + 1, history.Count - current - 1);
        history.Add(url);
        current = history.Count - 1;
    }

    public string ScreenInfo()
    {
        return IsOpen ? "webview=\"" + Url + "\"" + (Post != null ? " post" : "") : null;
    }
}
