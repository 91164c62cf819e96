/*
 * Wraps one UnityWebRequest built by chained calls: set form fields and content type first, then
 * Get or Post sends it. The OnCompleted handler runs on completion, or at once if the request has
 * already finished. The error and responseText reads require that Get or Post has been called.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Networking;

/// <summary>
/// One request to the game's web service, set up by chained calls; OnCompleted runs on the main thread.
/// </summary>
public class Http
{
    readonly Dictionary<string, string> _form = new Dictionary<string, string>();
    string _contentType;
    UnityWebRequest _request;
    Action<Http> _onCompleted;
    bool _isDone;

    public static Http Create()
    {
        return new Http();
    }

    public Http SetFormData(string key, object value)
    {
        // Values are stored as their ToString form. A repeated key keeps only the last value.
        _form[key] = value.ToString();
        return this;
    }

    public Http SetContentType(string contentType)
    {
        _contentType = contentType;
        return this;
    }

    public Http Get(string url)
    {
        return Send(UnityWebRequest.Get(url));
    }

    public Http Post(string url)
    {
        // Sends the fields set so far, so SetFormData calls must come before Post.
        return Send(UnityWebRequest.Post(url, _form));
    }

    Http Send(UnityWebRequest request)
    {
        _request = request;
        if (_contentType != null)
        {
            // The header is set before SendWebRequest, while it can still change.
            request.SetRequestHeader("Content-Type", _contentType);
        }
        request.SendWebRequest().completed += op =>
        {
            // _isDone is set before the handler runs, so an OnCompleted registered later is called
            // at once.
            _isDone = true;
            if (_onCompleted != null)
            {
                _onCompleted(this);
            }
        };
        return this;
    }

    public Http OnCompleted(Action<Http> onCompleted)
    {
        // Replaces any handler set earlier; only the last one runs.
        _onCompleted = onCompleted;
        if (_isDone)
        {
            onCompleted(this);
        }
        return this;
    }

    public bool hasError { get { return !string.IsNullOrEmpty(error); } }
    public string error { get { return _request.error; } }
    public string responseText { get { return _request.downloadHandler.text; } }
}
