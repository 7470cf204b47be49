/*
 * Calls the print-queue HTTP API and returns each reply as a status code plus the JSON body as a
 * dictionary. The base URL, bearer token and target endpoint live in static fields. Connect stores
 * the URL and token and registers the printer name, and GetPrintQueue later reuses them, so
 * Connect must run first. Each public call sets ApiMethod and hands off to SendRequest, which
 * encodes any form fields, sends the request and builds a JsonResult through JsonObject.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Web;

namespace VelraVio
{
    public class ServerRequest
    {
        private const String ApiVersion = "api/v1/";

        public static String _api_token = "";
        /// <summary>
        /// Must end with a slash, because ApiVersion and the endpoint name are appended directly:
        /// base + "api/v1/" + "printQueue".
        /// </summary>
        public static String _serverURL = "http://misaro.example/";

        /// <summary>
        /// Full address for the next SendRequest, set by each public call just before sending.
        /// </summary>
        private static String ApiMethod;

        public static void SetServerURL(String server_url)
        {
            _serverURL = server_url;
        }

        public enum METHOD { GET, POST, PUT }
        /// <summary>
        /// statusCode is 200 for any successful reply. An HTTP error reply keeps its code and has a
        /// null jsonObject.
        /// </summary>
        public class JsonResult
        {
            public Int32 statusCode { get; set; }
            public Dictionary<String, Object> jsonObject { get; set; }
        }

        public static JsonResult Connect(string url_base, String token, string printer_name)
        {
            _api_token = token;
            _serverURL = url_base;
            ApiMethod = _serverURL + ApiVersion + "printQueue/connect";

            var postData = new List<KeyValuePair<String, Object>>
            {
                new KeyValuePair<String, Object>("printer_name", printer_name)
            };

            return SendRequest(METHOD.POST, postData);
        }

        public static JsonResult GetPrintQueue()
        {
            
            ApiMethod = _serverURL + ApiVersion + "printQueue";

            return SendRequest(METHOD.GET);
        }
        
        /// <summary>
        /// Form fields are URL-encoded as key=value pairs joined by '&amp;'. A String[] value
        /// becomes one key[]=item pair per element, and any other value is cast to String.
        /// printer_name "Caixa 1" gives "printer_name=Caixa+1". GET requests send no body even when
        /// fields are given.
        /// </summary>
        private static JsonResult SendRequest(METHOD method, List<KeyValuePair<String, Object>> postData = null)
        {
            try
            {
                String post_data = "";
                if (method != METHOD.GET && postData != null)
                {
                    foreach (KeyValuePair<String, Object> line in postData)
                    {
                        if (line.Value.GetType() == typeof(String[]))
                        {
                            foreach (String line2 in (String[])line.Value)
                            {
                                post_data += line.Key + "[]=" + HttpUtility.UrlEncode(line2, Encoding.UTF8) + "&";
                            }
                        }
                        else
                        {
                            post_data += line.Key + "=" + HttpUtility.UrlEncode((String)line.Value, Encoding.UTF8) + "&";
                        }
                    }
                    post_data = post_data.TrimEnd('&');
                }

                String method_str = "GET";
                if (method == METHOD.POST)
                {
                    method_str = "POST";
                }
                else if (method == METHOD.PUT)
                {
                    method_str = "PUT";
                }

                var request = (HttpWebRequest)WebRequest.Create(ApiMethod);
                request.Method = method_str;

                if (method != METHOD.GET && postData != null)
                {
                    // ContentLength counts characters. That equals the bytes sent as long as the
                    // keys are ASCII, since URL-encoded values always are.
                    request.ContentLength = post_data.Length;
                }

                request.ContentType = "application/x-www-form-urlencoded";
                request.Accept = "application/json";
                // The header goes on every request, including before Connect has stored a token,
                // when the token is the empty default.
                request.Headers.Add("Authorization", "Bearer " + _api_token);

                if (method != METHOD.GET && postData != null)
                {
                    using (var requestWriter = new StreamWriter(request.GetRequestStream()))
                    {
                        requestWriter.Write(post_data);
                        requestWriter.Close();
                    }
                }

                String responseData = "";
                using (var response = (HttpWebResponse)request.GetResponse())
                using (var stream = response.GetResponseStream())
                using (var reader = new StreamReader(stream))
                {
                    responseData = reader.ReadToEnd();
                    reader.Close();
                    stream.Close();
                }

                // Any successful reply is reported as 200 whatever its real code. A body that is
                // not a JSON object makes JsonConvert throw, and that exception is not caught
                // here.
                return JsonObject(200, responseData);
            }
            catch (WebException we) when (we.Response != null)
            {
                // An HTTP error reply becomes a JsonResult with that status code and a null
                // jsonObject. A server that can't be reached gives no reply, and its WebException
                // goes on to the caller.
                return JsonObject((Int32)((HttpWebResponse)we.Response).StatusCode, null);
            }
        }
        /// <summary>
        /// A null body gives a null jsonObject instead of being deserialized. Nested JSON objects
        /// and arrays remain Newtonsoft token values inside the dictionary.
        /// </summary>
        private static JsonResult JsonObject(Int32 statusCode, String post_response)
        {
            return new JsonResult()
            {
                statusCode = statusCode,
                jsonObject = (post_response != null ? JsonConvert.DeserializeObject<Dictionary<String, Object>>(post_response) : null)
            };
        }
    }
}
