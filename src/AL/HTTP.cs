/*
 * Sends a JSON-typed POST with HttpWebRequest, writing the body synchronously and then waiting for
 * the answer asynchronously. Response reads the whole answer into memory, and every call to cb in
 * this file, on success or failure, is queued through Global.Inst.PushTask.
 */
using UnityEngine;
using System;
using System.Net;
using System.IO;
using System.Collections.Generic;
using System.Threading;

namespace AL
{
	public class HTTP
	{
		/// <summary>
		/// Posts body to url with the given headers. cb runs on the main thread (through Response)
		/// with the status and the answer's bytes, or with status 0 and "NETWORK_ERROR" when no
		/// answer came, also when none came within timeoutMiliSec.
		/// </summary>
		public static void Post(string url, byte[] body, IDictionary<string, string> headers, int timeoutMiliSec, Action<int, object> cb)
		{
			Global.Inst.EnsureRunner();
			HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
			req.Method = "POST";
			req.ContentType = "application/json; charset=utf-8";
			if (headers != null)
				foreach (var h in headers)
					req.Headers[h.Key] = h.Value;
			try
			{
				// The request stream is written and disposed before BeginGetResponse is called. A
				// null body throws here and is reported as NETWORK_ERROR.
				using (Stream stream = req.GetRequestStream())
					stream.Write(body, 0, body.Length);
				IAsyncResult ar = req.BeginGetResponse(r => Response(req, r, cb), null);
				// Fires once. On timeout it aborts the request, which makes EndGetResponse in
				// Response throw, so cb gets status 0.
				ThreadPool.RegisterWaitForSingleObject(ar.AsyncWaitHandle, (state, timedOut) => { if (timedOut) req.Abort(); }, null, timeoutMiliSec, true);
			}
			catch (Exception e)
			{
				Global.Inst.PushTask(() => {
					Debug.LogError(Logger.Write("error", "HTTP.Post", url, e.ToString()));
					cb(0, "NETWORK_ERROR");
				});
			}
		}

		private static void Response(HttpWebRequest req, IAsyncResult ar, Action<int, object> cb)
		{
			try
			{
			    // EndGetResponse throws WebException for error statuses, so those answers also
			    // reach cb as (0, "NETWORK_ERROR").
			    HttpWebResponse res = (HttpWebResponse)req.EndGetResponse(ar);
			    using (Stream stream = res.GetResponseStream())
			    {
			        byte[] buf = new byte[8192];
			        using (MemoryStream ms = new MemoryStream())
			        {
			            // Reads in 8 KB chunks until Read returns 0. For example, a 20,000-byte
			            // answer takes reads of 8192, 8192 and 3616 bytes, then a 0.
			            while(stream.CanRead)
			            {
			                int readed = stream.Read(buf, 0, buf.Length);
			                if(readed == 0)
			                    break;
			                ms.Write(buf, 0, readed);
			            }
			            
			            Global.Inst.PushTask(() => {
				            byte[] receivedData = ms.ToArray();
				            cb.Invoke((int)res.StatusCode, receivedData);
			            });
			            
			            ms.Close();
			        }
			        stream.Close();
			    }
			}
			catch(Exception e)
			{
				Global.Inst.PushTask (()=>{ 
					Debug.LogError(Logger.Write("error", "HTTP.Response", req.RequestUri, e.ToString()));
					cb(0, "NETWORK_ERROR");
				});
			}
		}
	}
}
