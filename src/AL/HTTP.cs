using UnityEngine;
using System;
using System.Net;
using System.IO;

namespace AL
{
	public class HTTP
	{
		private static void Response(HttpWebRequest req, IAsyncResult ar, Action<int, object> cb)
		{
			try
			{
			    HttpWebResponse res = (HttpWebResponse)req.EndGetResponse(ar);
			    using (Stream stream = res.GetResponseStream())
			    {
			        byte[] buf = new byte[8192];
			        using (MemoryStream ms = new MemoryStream())
			        {
			            // Reads until a zero-byte read marks the end of the body.
			            while(stream.CanRead)
			            {
			                int readed = stream.Read(buf, 0, buf.Length);
			                if(readed == 0)
			                    break;
			                ms.Write(buf, 0, readed);
			            }
			            
			            // The callback runs later on the main thread through the task queue, not
			            // on this response thread.
			            Global.Inst.PushTask(() => {
				            // ToArray still works after the stream is closed below.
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
					// Failures, including ones while reading, pass status 0 with a string rather
					// than a byte array.
					cb(0, "NETWORK_ERROR");
				});
			}
		}
	}
}
