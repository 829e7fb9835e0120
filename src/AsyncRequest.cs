/*
 * Wraps one request/response exchange in its own GameObject with callbacks for send, success,
 * error, timeout and destroy. CreateRequest builds the object and Setup stores the callbacks. Send
 * invokes the send callback and, when timeoutTime is positive, starts a real-time countdown.
 * Success, error or timeout each run their callback and then destroy the object. Destroying the
 * object fires the destroy callback and sets the destroyed flag, so later success or error
 * responses are ignored.
 */
using System;
using System.Collections;
using UnityEngine;

public class AsyncRequest : MonoBehaviour {
	
    /// <summary>
    /// Set in OnDestroy; once true, ReceiveError and ReceiveSuccess return without calling
    /// anything.
    /// </summary>
    bool destroyed;
    [Serializable]
    public class DebugAsyncData {
        public bool receiveError, receiveTimeout, sendRequest4Real;
    }
    public DebugAsyncData debug = new DebugAsyncData();
    public delegate void AsyncRequestResponseHandler(object aObj);
    public AsyncRequestResponseHandler onDestroyRequest;
    public AsyncRequestResponseHandler onError;
    public AsyncRequestResponseHandler onSend;
    public AsyncRequestResponseHandler onSuccess;
    public AsyncRequestResponseHandler onTimeout;
    
    /// <summary>
    /// Seconds before the timeout fires; zero or less means Send starts no countdown.
    /// </summary>
    [SerializeField] float timeoutTime = 1;


    bool DebugAsync {
        get {
            return false;
        }
    }

    /// <summary>
    /// Each request gets a new GameObject named aName, so its lifetime and coroutine belong to that
    /// object alone.
    /// </summary>
    public static AsyncRequest CreateRequest (AsyncRequestResponseHandler send, AsyncRequestResponseHandler success, AsyncRequestResponseHandler error, AsyncRequestResponseHandler timeout, AsyncRequestResponseHandler destroy, float aTimeout, string aName) {
        GameObject requestObject = new GameObject(aName);
        AsyncRequest req = requestObject.AddComponent<AsyncRequest>();
        req.Setup(send, success, error, timeout, destroy, aTimeout, aName);
        return req;
    }

    void OnDestroy () {
        destroyed = true;
        if (onDestroyRequest != null) onDestroyRequest(null);
    }

    public void ReceiveError (object o) {
        if (destroyed) return;
        if (onError != null) onError(o);
        Destroy(gameObject);
    }

    public void ReceiveSuccess (object o) {
        if (destroyed) return;
        if (onSuccess != null) onSuccess(o);
        Destroy(gameObject);
    }

    public void Send (AsyncRequestResponseHandler newOnSend) {
        onSend = newOnSend;
        Send();
    }

    public void Send (AsyncRequestResponseHandler newOnSend, AsyncRequestResponseHandler newOnDestroy) {
        onSend = newOnSend;
        onDestroyRequest = newOnDestroy;
        Send();
    }

    public void Setup (AsyncRequestResponseHandler send, AsyncRequestResponseHandler success, AsyncRequestResponseHandler error, AsyncRequestResponseHandler timeout, AsyncRequestResponseHandler destroy, float aTimeout, string aName) {
        timeoutTime = aTimeout;
        onError = error;
        onSend = send;
        onSuccess = success;
        onTimeout = timeout;
        onDestroyRequest = destroy;
        gameObject.name = aName;
    }

    IEnumerator CountDown () {
        // Uses unscaled real time, so changing Time.timeScale does not delay the timeout; with
        // timeoutTime 1 it fires about one second after Send.
        float timeWhenWeTimeout = Time.realtimeSinceStartup + timeoutTime;

        while (timeWhenWeTimeout > Time.realtimeSinceStartup) {
            yield return null;
        }

        OnTimeout(null);
    }

    void OnTimeout (object o) {
        if (onTimeout != null) onTimeout(o);

        // Guarded because Unity reports an already destroyed object as false here.
        if (gameObject) Destroy(gameObject);
    }

    void Send () {
        if (!DebugAsync) {
            // The timeout clock starts only after the send callback returns.
            onSend(null);

            if (timeoutTime > 0) StartCoroutine(CountDown());
        }
    }

    void Update () {
        if (DebugAsync) {
            if (debug.sendRequest4Real) {
                onSend(null);
                debug.sendRequest4Real = false;
            }

            if (debug.receiveTimeout) {
                debug.receiveTimeout = false;
                OnTimeout(null);
            }

            if (debug.receiveError) {
                debug.receiveError = false;
                ReceiveError(null);
            }
        }
    }
}
