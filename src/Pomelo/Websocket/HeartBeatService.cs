/*
 * Keeps a Pomelo connection alive and detects a silent server. A thread-pool timer fires every
 * interval; while the app is paused it sends a heartbeat package itself, otherwise it only sets a
 * flag. Update, called from the owner's frame loop, clears that flag and calls sendHeartBeat.
 * sendHeartBeat either sends a heartbeat or, when resetTimeout has not been called for longer than
 * timeout, closes the socket, stops the service and runs the timeout callback. stop clears the
 * enable flag and disposes the timer, ending all further ticks.
 */
using System;
using System.Threading;
using BestHTTP.WebSocket;
using UnityEngine;


namespace Pomelo.Websocket{


public class HeartBeatService 
	{
		private System.Threading.Timer heartBeatTimer;
		private bool sendingHeartBeat;
		private int interval;
		public float timeout;
		private DateTime lastPongDate;
		public BestHTTP.WebSocket.WebSocket websocket;
		private bool heartBeatEnable;
		private System.Action onHeartbeatTimeout;

		public DateTime pauseTime;
		public bool isPauseStatus ;  

		public HeartBeatService(int interval, BestHTTP.WebSocket.WebSocket websocket,System.Action timeoutCb)
		{
		    onHeartbeatTimeout = timeoutCb;
			// The interval arrives in seconds and both values are kept in milliseconds, the
			// timeout being twice the interval: 25 gives a 25000 ms period and a 50000 ms timeout.
			this.interval = interval * 1000;
			this.timeout = (interval * 2) * 1000;
			this.websocket = websocket;
			this.lastPongDate = DateTime.Now;
			this.start();
			heartBeatTimer = new Timer(new TimerCallback(OnHeartBeatTimer), null, this.interval, this.interval);
			
		}

		private void OnHeartBeatTimer(object obj) {
		  
         
		    Debug.Log("OnHeartBeatTimer " + heartBeatEnable + " " + websocket.IsOpen);
		    if (heartBeatEnable)
		    {
		        Debug.Log("OnHeartBeatTimer2 " +( DateTime.Now - pauseTime).TotalMilliseconds);
        
		        // After more than 90000 ms of pause the timer is disposed, and nothing here
		        // recreates it after resuming.
		        if (isPauseStatus && (DateTime.Now - pauseTime).TotalMilliseconds > 90000)
		        {
                    heartBeatTimer.Dispose();
		            return;
		        }

		        if (isPauseStatus)
		        {
                   // Sends made while paused skip the timeout check in sendHeartBeat.
                   websocket.Send(PackageProtocol.encode(PackageType.PKG_HEARTBEAT));
		            
		        }
		        else
		        {
		            // The send is handed to Update, so it runs on the thread that calls Update
		            // rather than on the timer thread.
		            sendingHeartBeat = true;
		        }


		      
		    }
		    
		}

        internal void resetTimeout()
        {
            lastPongDate = DateTime.Now;
        }

        public void sendHeartBeat()
		{
		    // More than timeout ms without a received packet (or since the start) closes the socket,
		    // stops the timer and reports the timeout. A server that asks for no heartbeat never times out.
		    if (timeout > 0 && (DateTime.Now - lastPongDate).TotalMilliseconds > timeout)
		    {
                websocket.Close();
                this.stop();
		        if (onHeartbeatTimeout != null) {
		            onHeartbeatTimeout();
		        }
		    }
		    else
		    {
                websocket.Send(PackageProtocol.encode(PackageType.PKG_HEARTBEAT));
            }
			
		}

		public void start()
		{
			this.heartBeatEnable = true;
		}

		public void stop()
		{
			this.heartBeatEnable = false;
		    if (heartBeatTimer != null)
		    {
		        heartBeatTimer.Dispose();
		    }
		}

		public void Update(){
			if (sendingHeartBeat) {
				sendingHeartBeat = false;
				sendHeartBeat();	
			}
		}
	}
	}
