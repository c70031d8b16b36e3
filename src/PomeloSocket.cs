/*
 * Runs a Pomelo client connection over a BestHTTP websocket. Connect opens a new socket; OnOpen
 * starts the handshake, the server's handshake package rebuilds the message protocol and the
 * heartbeat service, and the handshake callback reports the connection to the upper layer. Request
 * sends a data package under a new id and registers its callback, Notify sends without one, and
 * incoming data is routed through EventManager to id callbacks or route listeners. Close and error
 * events tear the services down and call Reconnect, which retries a limited number of times and
 * spaces attempts at least five seconds apart. Update drives the heartbeat sends.
 */
using System;
using System.Collections;
using BestHTTP;
using BestHTTP.WebSocket;
using Facebook.Unity;
using Pomelo.Websocket;
using SimpleJson;
using UnityEngine;

/// <summary>
///     Pomelo 서버 통신 소켓
/// </summary>
public class PomeloSocket : MonoBehaviour {
    /// <summary>
    /// Reconnect allows five attempts; the sixth call without a successful open in between reports
    /// failure instead.
    /// </summary>
    private const int RECONNECT_COUNT = 5;

    /// <summary>
    ///     웹소켓
    /// </summary>
    public WebSocket webSocket;

    /// <summary>
    ///     접속 url
    /// </summary>
    public Uri address;

    /// <summary>
    ///     상위 레이어에 연결을 알림
    /// </summary>
    public Action OnConnectionListener;

    /// <summary>
    ///     상위 레이어에 재연결 시도중임을 알림
    /// </summary>
    public Action OnReconnectionListener;

    /// <summary>
    ///     상위 레이어에 재연결 실패 의사를 알림
    /// </summary>
    public Action OnReconnectionFailListener;

    /// <summary>
    ///     재연결 시도 count
    /// </summary>
    private int reconnectAttemptCount = 0;

    /// <summary>
    ///     이벤트 처리 매니져
    /// </summary>
    private readonly EventManager eventManager = new EventManager();

    /// <summary>
    ///     처리 메시지 포맷 JSON
    /// </summary>
    private MessageProtocol mProtocol = new MessageProtocol(new JsonObject(), new JsonObject(), new JsonObject());

    /// <summary>
    ///     핸드쉐이크 서비스
    /// </summary>
    private HandShakeService handshakeService;

    /// <summary>
    ///     하트비트 서비스
    /// </summary>
    private HeartBeatService heartbeatService;

    /// <summary>
    ///     연결 상태
    /// </summary>
    public bool isConnecting = false;

    /// <summary>
    ///     마지막 연결 시도시간
    /// </summary>
    private DateTime lastConnectAttemptDate;

    /// <summary>
    ///     요청 아이디
    /// </summary>
    private uint reqId;

    public PomeloSocket() {
    }

    /// <summary>
    ///     싱글톤 인스턴스
    /// </summary>
    public static PomeloSocket checkInstance() {
        // The delegator object is found by name and, if absent, created once with a PomeloSocket
        // and kept across scene loads.
        GameObject DelegatorObj = GameObject.Find("Pomelo Update Delegator");
        Debug.Log("checkInstancec" + DelegatorObj);
        if (DelegatorObj == null) {
            DelegatorObj = new GameObject("Pomelo Update Delegator");
            DontDestroyOnLoad(DelegatorObj);
            DelegatorObj.AddComponent<PomeloSocket>();
        }

        return DelegatorObj.GetComponent<PomeloSocket>();
    }

    /// <summary>
    ///     이벤트 해제
    /// </summary>
    public void ClearEvent() {
        eventManager.Dispose();
    }

    /// <summary>
    ///     접속
    /// </summary>
    /// <param name="url">주소</param>
    public void Connect(string url) {
        // The returned instance is discarded; the connection is made on the component this method
        // was called on.
        PomeloSocket.checkInstance();
        address = new Uri(url);
        Connect(address);
    }

    /// <summary>
    ///     현재 연결 상태 확인
    /// </summary>
    public bool isConnected() {
        if (webSocket == null)
            return false;
        return webSocket.IsOpen;
    }

    /// <summary>
    ///     재접속 처리
    /// </summary>
    public void Reconnect() {
        // The count rises on every call and only OnOpen resets it: calls one to five reconnect,
        // the sixth calls OnReconnectionFailListener and stops.
        isConnecting = true;
        reconnectAttemptCount++;
        if (reconnectAttemptCount > RECONNECT_COUNT) {
            isConnecting = false;
            if (OnReconnectionFailListener != null) {
                OnReconnectionFailListener();
            }

            return;
        }

        if (OnReconnectionListener != null) {
            OnReconnectionListener();
        }

        Debug.Log((DateTime.Now - lastConnectAttemptDate).TotalMilliseconds);
        // If the last attempt began 2000 ms ago, the coroutine waits 5 s before connecting; after
        // 6000 ms it connects at once. isConnecting stays true during the wait.
        if ((DateTime.Now - lastConnectAttemptDate).TotalMilliseconds < 5000.0) {
            Debug.Log("reconnectDelay");
            // The coroutine is started by its name string, so the method must keep the name
            // ReconnectDelay.
            StartCoroutine("ReconnectDelay", address);
        }
        else {
            Connect(address);
        }
    }

    /// <summary>
    ///     재접속 처리 지연 Pomelo 서버 상에서 재접속 처리시 잦으면 접속끊는 경우가 존재하므로 지연처리 연결
    /// </summary>
    /// <returns></returns>
    private IEnumerator ReconnectDelay(Uri uri) {
        Debug.Log("ReconnectDelay  " + uri);
        // The wait is a fixed five seconds, not the remainder of the five-second gap.
        yield return new WaitForSeconds(5f);

        Debug.Log("ReconnectDelay...");
        Connect(uri);
    }

    /// <summary>
    ///     접속 처리
    /// </summary>
    /// <param name="uri"></param>
    public void Connect(Uri uri) {
        // This timestamp is what Reconnect compares against to throttle attempts.
        lastConnectAttemptDate = DateTime.Now;

        // These HTTPManager settings are global to BestHTTP and are reset before every attempt.
        HTTPManager.Clear();
        HTTPManager.MaxConnectionIdleTime = TimeSpan.FromSeconds(8);
        HTTPManager.ConnectTimeout = TimeSpan.FromSeconds(8);
        HTTPManager.RequestTimeout = TimeSpan.FromSeconds(8);
        HTTPManager.IsCookiesEnabled = false;
        HTTPManager.IsCachingDisabled = true;

        // While this is true, a socket close event does not start another reconnect (see
        // OnClosed).
        isConnecting = true;
        // Each attempt builds a new socket; its handlers are removed again in OnClosed, OnError or
        // Close.
        webSocket = new WebSocket(uri);

        webSocket.OnOpen += OnOpen;
        webSocket.OnMessage += OnMessageReceived;
        webSocket.OnBinary += OnBinaryReceived;
        webSocket.OnClosed += OnClosed;
        webSocket.OnError += OnError;

        webSocket.Open();

        Debug.Log("--------- Socket Connect...");
    }

    /// <summary>
    ///     핸들러 속성 제거하고 연결 제거
    /// </summary>
    public void Close() {
        isConnecting = false;
        webSocket.Close();
        // Setting the count to the limit makes the next Reconnect call exceed it and report
        // failure instead of connecting.
        reconnectAttemptCount = RECONNECT_COUNT; // stop reconnect
        eventManager.Dispose();
        handshakeService = null;
        if (heartbeatService != null) {
            heartbeatService.stop();
        }

        heartbeatService = null;
        webSocket.OnOpen -= OnOpen;
        webSocket.OnMessage -= OnMessageReceived;
        webSocket.OnBinary -= OnBinaryReceived;
        webSocket.OnClosed -= OnClosed;
        webSocket.OnError -= OnError;
        webSocket = null;
        HTTPManager.OnQuit();
        Debug.Log("Close");
    }

    /// <summary>
    ///     명령에 대한 처리 요청
    /// </summary>
    /// <param name="route">명령</param>
    /// <param name="msg">명령에 대한 파라메터</param>
    /// <param name="action">명령에 대한 처리</param>
    public void Request(string route, JsonObject msg, Action<string> action) {
        // Notify encodes id 0, so request ids start at 1 and increase by one per request.
        reqId++;
        if (msg == null)
            msg = new JsonObject();

        byte[] body = mProtocol.encode(route, reqId, msg);
        webSocket.Send(PackageProtocol.encode(PackageType.PKG_DATA, body));
        // The callback is keyed by reqId and runs when a MSG_RESPONSE with the same id arrives in
        // OnBinaryReceived.
        eventManager.AddCallBack(reqId, action);
    }

    /// <summary>
    ///     처리 응답이 필요 없는 명령 요청
    /// </summary>
    public void Notify(string route, JsonObject msg) {
        // Unlike Request, a null msg is passed to the encoder as it is.
        byte[] body = mProtocol.encode(route, 0, msg);
        webSocket.Send(PackageProtocol.encode(PackageType.PKG_DATA, body));
    }

    /// <summary>
    ///     이벤트 등록
    /// </summary>
    /// <param name="eventname"></param>
    /// <param name="action"></param>
    public void On(string eventname, Action<string> action) {
        eventManager.AddOnEvent(eventname, action);
    }

    /// <summary>
    ///     이벤트 해제 (주로 페이지 종료시 처리 용도)
    /// </summary>
    public void RemoveEvent(string eventName) {
        eventManager.RemoveEvent(eventName);
    }


    private void OnOpen(WebSocket ws) {
        Debug.Log("--------- Socket Open...");
        // A successful open restores the full reconnect budget.
        reconnectAttemptCount = 0;
        // OnClosed and Close null the service, so each new socket normally gets a handshake
        // service bound to it.
        if (handshakeService == null) {
            handshakeService = new HandShakeService(ws);
        }

        // OnDoneHandShake runs when processHandshakeData invokes the handshake callback after a
        // valid server handshake.
        handshakeService.request(null, OnDoneHandShake);
    }

    private void OnDoneHandShake(JsonObject obj) {
        // The connection counts as established only after the handshake; clearing the flag lets a
        // later close event start a reconnect.
        isConnecting = false;
        if (OnConnectionListener != null) {
            OnConnectionListener();
        }

        Debug.Log("Handshake Done");
    }

    private void OnBinaryReceived(WebSocket ws, byte[] data) {
        Package package = PackageProtocol.decode(data);
        switch (package.type) {
            case PackageType.PKG_DATA:
                Message msg = mProtocol.decode(package.body);
                // When decoding yields null, nothing is dispatched and the heartbeat timeout is
                // not reset.
                if (msg != null) {
                    if (msg.type.Equals(MessageType.MSG_RESPONSE)) {
                        eventManager.InvokeCallBack(msg.id, msg.data);
                    }
                    else if (msg.type.Equals(MessageType.MSG_PUSH)) {
                        eventManager.InvokeOnEvent(msg.route, msg.data);
                    }

                    // Any decoded data message counts as a sign of life, just like a heartbeat
                    // package.
                    heartbeatService.resetTimeout();
                }

                break;
            case PackageType.PKG_HANDSHAKE:
                // The handshake body is UTF-8 JSON.
                JsonObject handshakeMsg =
                    (JsonObject) SimpleJson.SimpleJson.DeserializeObject(
                        System.Text.Encoding.UTF8.GetString(package.body));
                processHandshakeData(handshakeMsg);
                break;
            case PackageType.PKG_HANDSHAKE_ACK:
                // Handshake acks and kicks change no state here.
                break;
            case PackageType.PKG_HEARTBEAT:
                heartbeatService.resetTimeout();
                break;
            case PackageType.PKG_KICK:
                Debug.Log("PKG_KICK");
                break;
        }
    }

    private void processHandshakeData(JsonObject msg) {
        // A handshake without code 200 or without a sys object throws here.
        if (!msg.ContainsKey("code") || !msg.ContainsKey("sys") || Convert.ToInt32(msg["code"]) != 200) {
            throw new Exception("Handshake error! Please check your handshake config.");
        }

        JsonObject data = (JsonObject) msg["sys"];

        // A missing dict or protos leaves empty objects; when protos is present, both server and
        // client entries are read from it.
        JsonObject dict = new JsonObject();
        if (data.ContainsKey("dict")) {
            dict = (JsonObject) data["dict"];
        }

        JsonObject protos = new JsonObject();
        JsonObject serverProtos = new JsonObject();
        JsonObject clientProtos = new JsonObject();
        if (data.ContainsKey("protos")) {
            protos = (JsonObject) data["protos"];
            serverProtos = (JsonObject) protos["server"];
            clientProtos = (JsonObject) protos["client"];
        }

        mProtocol = new MessageProtocol(dict, serverProtos, clientProtos);

        // The heartbeat value is in seconds; when absent it stays 0, which gives HeartBeatService
        // a timeout of 0 and so no timeout check.
        int heartbeat = 0;
        if (data.ContainsKey("heartbeat")) {
            heartbeat = Convert.ToInt32(data["heartbeat"]);
        }

        heartbeatService = new HeartBeatService(heartbeat, webSocket, OnHeartbeatTimeout);
        // The server is acknowledged first; the callback then runs OnDoneHandShake.
        handshakeService.ack();
        Debug.Log("--------- Handshake Done...");
        handshakeService.invokeCallback(null);
        Debug.Log(heartbeatService);
        Debug.Log("processHandshakeData");
    }

    /// <summary>
    /// Text frames are only logged; the protocol runs over binary frames.
    /// </summary>
    private void OnMessageReceived(WebSocket ws, string message) {
        Debug.Log("OnMessageReceived");
    }

    private void OnClosed(WebSocket ws, UInt16 code, string message) {
        Debug.Log("PomeloSocket OnClosed ");
        // Handlers are removed from this socket so it raises no more callbacks here; the next
        // Connect attaches them to a new socket.
        ws.OnOpen -= OnOpen;
        ws.OnMessage -= OnMessageReceived;
        ws.OnBinary -= OnBinaryReceived;
        ws.OnClosed -= OnClosed;
        ws.OnError -= OnError;

        // A close that happens during a connect attempt does not start another reconnect from
        // here.
        if (!isConnecting) {
            OnClosed(false);
        }
    }

    private void OnError(WebSocket ws, Exception ex) {
        Debug.Log("PomeloSocket OnError ");
        ws.OnOpen -= OnOpen;
        ws.OnMessage -= OnMessageReceived;
        ws.OnBinary -= OnBinaryReceived;
        ws.OnClosed -= OnClosed;
        ws.OnError -= OnError;

        // Because the flag is cleared first, an error always takes the reconnect path, even during
        // a connect attempt.
        isConnecting = false;
        if (!isConnecting) {
            OnClosed(false);
        }
    }

    /// <summary>
    /// force is true only for a heartbeat timeout and reconnects even if the socket still reports
    /// open; otherwise it reconnects only when the socket is closed.
    /// </summary>
    private void OnClosed(bool force) {
        webSocket.Close();
        handshakeService = null;
        if (heartbeatService != null) {
            heartbeatService.stop();
        }

        Debug.Log("Pomelo socket OnClosed " + force + "  " + webSocket.IsOpen);
        if (force || !webSocket.IsOpen) {
            Reconnect();
        }
    }

    /// <summary>
    ///     하트 비트 처리시간 초과 처리
    /// </summary>
    private void OnHeartbeatTimeout() {
        Debug.Log("PomeloSocket OnHeartbeatTimeout ");
        // sendHeartBeat has already closed the socket and stopped the service before this callback
        // forces a reconnect.
        OnClosed(true);
    }

    /// <summary>
    /// Unity calls this every frame, turning the flag set on the timer thread into an actual
    /// heartbeat send or timeout check.
    /// </summary>
    private void Update() {
        if (heartbeatService != null) {
            heartbeatService.Update();
        }
    }

    /// <summary>
    ///     앱 상태 변경시 처리 OFF 상태 절전모드 타임 아웃 처리시 Pomelo 서버에서 재접속 처리하도록 수정
    /// </summary>
    /// <param name="isPause"></param>
    private void OnApplicationPause(bool isPause) {
        // Pause state and start time drive the heartbeat timer: direct sends while paused, and
        // timer disposal after 90 s of pause.
        if (heartbeatService != null) {
            heartbeatService.isPauseStatus = isPause;
        }

        if (isPause && heartbeatService != null) {
            heartbeatService.pauseTime = DateTime.Now;
        }
    }
}
